/*
 * Wraps one ellipse on the canvas, keeping its centre, radii, dot size and pitch in step with
 * moves and resizes so they can be written as a dot line followed by a circle or ellipse command.
 * The inherited bounds rectangle is the ellipse plus a 2.5 px margin on each side. Change_Scale
 * lets the base resize bounds, then fits the ellipse back inside it and recomputes centre and
 * radii. is_contain only accepts points in a band around the outline.
 */
using System;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Interop;

using WpfApp2.ConcreateElement;

namespace WpfApp2.ConcreateElement
{
    class Circle_elm : Element
    {
        double xcenter;
        double ycenter;
        double wradius;
        double hradius;
        int dsize;
        double psize;
        public Circle_elm(Ellipse e, double x, double y, int dotsize, double pitch, Canvas canvas)
            : base(canvas, dotsize)
        {
            add_shape(e);
            this.xcenter = x;
            this.ycenter = y;
            this.wradius = e.Width / 2;
            this.hradius = e.Height / 2;
            this.dsize = dotsize;
            this.psize = pitch;

            // Example: a 100 x 60 ellipse at (40, 30) gets 105 x 65 bounds at (37.5, 27.5).
            bounds.Width = e.Width + 5;
            bounds.Height = e.Height + 5;
            Canvas.SetLeft(bounds, Canvas.GetLeft(e) - 2.5);
            Canvas.SetTop(bounds, Canvas.GetTop(e) - 2.5);
        }

        public override void move_shape(int x, int y)
        {
            shapes.ForEach((s) => {
                Ellipse e = (Ellipse)s;
                Canvas.SetLeft(e, Canvas.GetLeft(e) + x);
                Canvas.SetTop(e, Canvas.GetTop(e) + y);

            });
            xcenter += x;
            ycenter += y;

        }

        public override int Change_Scale(int corner, Point p)
        {
            // With no ellipse registered, the base resize is skipped and -1 is returned.
            if (shapes.Count == 0) return -1;

            int res = base.Change_Scale(corner, p);

            Ellipse e = shapes[0] as Ellipse;

            // Sizes are clamped to zero when the bounds are smaller than the two 2.5 px margins
            // together.
            e.Width = (bounds.Width - 5 > 0) ? bounds.Width - 5 : 0;
            e.Height = (bounds.Height - 5 > 0) ? bounds.Height - 5 : 0;
            Canvas.SetLeft(e, Canvas.GetLeft(bounds) + 2.5);
            Canvas.SetTop(e, Canvas.GetTop(bounds) + 2.5);

            wradius = e.Width / 2;
            hradius = e.Height / 2;
            // The centre follows from the new corner: left 40 and width 100 give xcenter 90.
            xcenter = Canvas.GetLeft(e) + wradius;
            ycenter = Canvas.GetTop(e) + hradius;

            return res;
        }

        public override bool is_contain(double x, double y)
        {
            if (x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height)
            {
                // The inner radii are 10 px smaller but never below 1, which keeps the divisors
                // non-zero; the outer radii are 10 px larger.
                double r1w = (wradius - 10 > 0) ? wradius - 10 : 1;
                double r1h = (hradius - 10 > 0) ? hradius - 10 : 1;
                double r2w = wradius + 10;
                double r2h = hradius + 10;
                double retx = x - xcenter;
                double rety = y - ycenter;

                // A hit lies outside the inner ellipse and inside the outer one. With both radii
                // 50, a point 45 px from the centre gives 45²/40² = 1.27 and 45²/60² = 0.56, so it
                // is a hit, while the centre itself gives 0 and is not.
                if ((Math.Pow(retx, 2) / Math.Pow(r1w, 2) + Math.Pow(rety, 2) / Math.Pow(r1h, 2) >= 1) &&
                    Math.Pow(retx, 2) / Math.Pow(r2w, 2) + Math.Pow(rety, 2) / Math.Pow(r2h, 2) <= 1) return true;
            }

            return false;
        }
        public override string get_bplot_str()
        {
            // The dot size line comes first and is separated from the shape line by CRLF.
            string str = "dot " + dsize + "\r\n";
            
            double x = PixcelToCmX(xcenter) - 10.35;
            double y = PixcelToCmY(ycenter) - 12.53;
            double w = PixcelToCmX(wradius);
            double h = PixcelToCmH(hradius);

            // Equal radii write a circle with one radius; otherwise an ellipse with both, each
            // followed by the fixed fields 0 and 360 and then the pitch.
            if (wradius == hradius)
            {
                str += String.Format("circle {0:f2} {1:f2} {2:f2} {3} {4} {5:f1}", x, y, w, 0, 360, psize);
            }
            else
            {
                str += String.Format("ellipse {0:f2} {1:f2} {2:f2} {3:f2} {4} {5} {6:f1}", x, y, w, h, 0, 360, psize);
            }

            return str;
        }

    }
}
