/*
 * Keeps a rectangle shape with a padded bounds box, its start and end corners, a dot size and a
 * pitch. The constructor makes the box 5 larger than the rectangle and centers it on it. Resizing
 * goes through the base class and then refits the rectangle 2.5 inside the box, while moving
 * shifts the rectangle and both corners. is_contain hits only a 15-unit band inside the box edges,
 * and get_bplot_str writes the corners and pitch as a two-line text command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateElement {
    // 長方形のクラス
    class Rectangle_elm : Element {
        /// <summary>
        /// These corners are what get_bplot_str writes, and Change_Scale resets them to the
        /// rectangle's top-left and bottom-right.
        /// </summary>
        Point start;
        Point end;
        int dsize;
        double psize;
        public Rectangle_elm(Rectangle r, Point st, Point en, int dotsize, double pitch, Canvas canvas) : base(canvas, dotsize) {
            base.add_shape(r);
            this.start = st;
            this.end = en;
            this.dsize = dotsize;
            this.psize = pitch;

            this.bounds.Width = r.Width + 5;
            this.bounds.Height = r.Height + 5;
            Canvas.SetLeft(bounds, Canvas.GetLeft(r) - 2.5);
            Canvas.SetTop(bounds, Canvas.GetTop(r) - 2.5);
        }
        //長方形の移動
        public override void move_shape(int x, int y) {
            // Every registered shape and both corners shift by the same offset, which keeps the
            // plot text in step with the drawing.
            base.shapes.ForEach(delegate (Shape s) {
                Rectangle temp = (Rectangle)s;
                Canvas.SetLeft(temp, Canvas.GetLeft(temp) + x);
                Canvas.SetTop(temp, Canvas.GetTop(temp) + y);
            });
            this.start.X += x;
            this.start.Y += y;
            this.end.X += x;
            this.end.Y += y;

        }

        // 長方形のサイズ変更
        public override int Change_Scale(int corner, Point p){
            if (shapes.Count == 0) return -1;

            // The base class resizes bounds, and its return value is passed back unchanged. The
            // rectangle then follows the box, inset 2.5 per side, with its size clamped at 0 when
            // the box is under 5 wide or tall.
            int ret = base.Change_Scale(corner, p);

            Rectangle temp = shapes[0] as Rectangle;

            temp.Width = bounds.Width - 5 < 0 ? 0 : bounds.Width - 5;
            temp.Height= bounds.Height - 5 < 0? 0 : bounds.Height - 5;
            Canvas.SetLeft(temp, Canvas.GetLeft(bounds) + 2.5);
            Canvas.SetTop(temp, Canvas.GetTop(bounds) + 2.5);
            this.start = new Point(Canvas.GetLeft(temp), Canvas.GetTop(temp));
            this.end = new Point(Canvas.GetLeft(temp) + temp.Width, Canvas.GetTop(temp) + temp.Height);
            return ret;
        }


        /// <summary>
        /// Hits only inside a 15-unit band along each box edge, with strict bounds, so the interior
        /// is a miss. For a box with Left 0 and Width 100, x 10 hits, while x 50 hits only near the
        /// top or bottom.
        /// </summary>
        public override bool is_contain(double x, double y)
        {
            if (Canvas.GetTop(bounds) < y && Canvas.GetTop(bounds) + bounds.Height > y)
            {
                if (Canvas.GetLeft(bounds) < x && Canvas.GetLeft(bounds) + 15 > x)
                {
                    return true;
                }
                if (Canvas.GetLeft(bounds) + bounds.Width - 15 < x && Canvas.GetLeft(bounds) + bounds.Width > x)
                {
                    return true;
                }
            }
            if (Canvas.GetLeft(bounds) < x && Canvas.GetLeft(bounds) + bounds.Width > x)
            {
                if (Canvas.GetTop(bounds) < y && Canvas.GetTop(bounds) + 15 > y)
                {
                    return true;
                }
                if (Canvas.GetTop(bounds) + bounds.Height - 15 < y && Canvas.GetTop(bounds) + bounds.Height > y)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes a dot line, then "rectangle x1 y1 x2 y2 pitch", with the corners converted by
        /// PixcelToCmX/Y minus the same offsets the polygon uses.
        /// </summary>
        public override string get_bplot_str()
        {
            string retstr = "";
            retstr += "dot " + dsize + "\r\n";
            double x1 = PixcelToCmX(start.X) - 10.35;
            double y1 = PixcelToCmY(start.Y) - 12.53;
            double x2 = PixcelToCmX(end.X) - 10.35;
            double y2 = PixcelToCmY(end.Y) - 12.53;

            retstr += string.Format("rectangle {0:f2} {1:f2} {2:f2} {3:f2} {4:f1}", x1, y1, x2, y2, psize);

            return retstr;
        }

    }
}
