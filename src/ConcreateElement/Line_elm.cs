/*
 * Wraps a WPF Line as a resizable segment element. It keeps its own start and end copies in
 * pixels, and hit testing and output read those copies. The constructor fixes a bounds box padded
 * by 2.5 px. move_shape shifts both the Line and the copies. Change_Scale redraws the line corner
 * to corner inside the new bounds while keeping its direction. get_bplot_str writes one line
 * command in centimetres.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateElement
{
    class Line_elm : Element
    {
        /// <summary>
        /// These must follow every change to the Line, because is_contain and get_bplot_str never
        /// read the Line itself.
        /// </summary>
        Point start;
        Point end;

        int dsize;
        double psize;

        public Line_elm(Line l, int X1, int Y1, int X2, int Y2, int dotsize, double pitch, Canvas canvas) : base(canvas, dotsize)
        {
            add_shape(l);
            start.X = X1;
            start.Y = Y1;
            end.X = X2;
            end.Y = Y2;

            dsize = dotsize;
            psize = pitch;

            // For (50,80)-(10,20), left is 10, top 20, width 40 and height 60, giving bounds of
            // 45x65 at (7.5,17.5).
            int left = X1 < X2 ? X1 : X2;
            int top = Y1 < Y2 ? Y1 : Y2;
            int width = Math.Abs(X1 - X2);
            int height = Math.Abs(Y1 - Y2);
            bounds.Width = width + 5;
            bounds.Height = height + 5;
            Canvas.SetLeft(bounds, left - 2.5);
            Canvas.SetTop(bounds, top - 2.5);
        }

        //----public-------
        public override void move_shape(int x, int y)
        {
            shapes.ForEach(s => {
                // Each registered shape is cast to Line and shifted.
                Line line = s as Line;
                line.X1 += x;
                line.X2 += x;
                line.Y1 += y;
                line.Y2 += y;
            });
            start.X += x;
            start.Y += y;
            end.X += x;
            end.Y += y;
        }

        public override int Change_Scale(int corner, Point p)
        {
            if (shapes.Count == 0)
            {
                return -1;
            }
            int result = base.Change_Scale(corner, p);
            Line line = shapes[0] as Line;
            Point leftDown, rightUp;
            // The endpoints are named by X order, so the next test can tell which way the line
            // slopes.
            if (line.X1 <= line.X2)
            {
                leftDown = new Point(line.X1, line.Y1);
                rightUp = new Point(line.X2, line.Y2);
            }
            else
            {
                rightUp = new Point(line.X1, line.Y1);
                leftDown = new Point(line.X2, line.Y2);
            }

            // Canvas Y grows downward, so a left end that is lower or level means the line rises
            // to the right. It is then redrawn from the bottom-left to the top-right corner;
            // otherwise it runs from the top-left to the bottom-right corner.
            if (leftDown.Y >= rightUp.Y)
            {
                line.X1 = Canvas.GetLeft(bounds) + 2.5;
                line.Y1 = Canvas.GetTop(bounds) + bounds.Height - 2.5;
                line.X2 = Canvas.GetLeft(bounds) + bounds.Width - 2.5;
                line.Y2 = Canvas.GetTop(bounds) + 2.5;
            }
            else
            {
                line.X1 = Canvas.GetLeft(bounds) + 2.5;
                line.Y1 = Canvas.GetTop(bounds) + 2.5;
                line.X2 = Canvas.GetLeft(bounds) + bounds.Width - 2.5;
                line.Y2 = Canvas.GetTop(bounds) + bounds.Height - 2.5;
            }

            // If either side is 5 px or less, the inner size is zero or negative, so the line is
            // collapsed to the origin.
            if (bounds.Width <= 5 || bounds.Height <= 5)
            {
                line.X1 = line.Y1 = line.X2 = line.Y2 = 0;
            }
            // The copies are resynced after the rebuild.
            start = new Point(line.X1, line.Y1);
            end = new Point(line.X2, line.Y2);


            return result;
        }


        public override bool is_contain(double x, double y)
        {
            double x1, y1, x2, y2;

            if (start.X < end.X)
            {
                x1 = start.X; y1 = start.Y;
                x2 = end.X; y2 = end.Y;
            }
            else
            {
                x1 = end.X; y1 = end.Y;
                x2 = start.X; y2 = start.Y;
            }
            // Only points within 10 px of the segment's extent count, not its extension.
            if (x < x1 - 10 || x > x2 + 10 || y < Math.Min(y1, y2) - 10 || y > Math.Max(y1, y2) + 10)
            {
                return false;
            }
            // The test uses vertical distance only. For (0,0)-(100,50), the point (40,30) gives
            // |20-30| = 10, which is not under 10, so it misses. A vertical line yields NaN here,
            // and the branch below handles it.
            double tilte = (y1 - y2) / (x1 - x2);
            double intercept = tilte * -x2 + y2;

            if (Math.Abs(tilte * x + intercept - y) < 10)
            {
                return true;
            }
            if (x1 == x2)          // 垂直線の場合
            {
                if (Math.Abs(x - x1) < 10 || Math.Abs(x - x2) < 10)
                {
                    return true;
                }
            }
            return false;
        }
        public override string get_bplot_str()
        {
            string str = "";
            str += "dot " + dsize + "\r\n";
            // The same conversion and fixed offsets as the other elements.
            double cx1 = PixcelToCmX(start.X) - 10.35;
            double cy1 = PixcelToCmY(start.Y) - 12.53;
            double cx2 = PixcelToCmX(end.X) - 10.35;
            double cy2 = PixcelToCmY(end.Y) - 12.53;

            str += string.Format("line {0:f2} {1:f2} {2:f2} {3:f2} {4:f1}", cx1, cy1, cx2, cy2, psize);

            return str;
        }

    }
}
