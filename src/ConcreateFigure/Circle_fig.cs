/*
 * Parses a circle or ellipse record into a pixel center and radii, draws it as a single WPF
 * Ellipse inside a bounding rectangle, and writes it back in the same text form. The constructor
 * only stores numbers. set_bounds creates the Ellipse once, after the base class has sized bounds,
 * and Change_Scale, move and is_contain then read that first shape together with bounds. Resizing
 * recomputes the center and radii from the scaled bounds, so get_bplot_str writes the latest
 * geometry and picks the circle or ellipse form from whether the two radii are equal.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateFigure
{
    class Circle_fig:Figure
    {
        /// <summary>
        /// Center and radii are held in canvas pixels: record values go through CmToPixcel* on
        /// parse and back through PixcelToCm* on output.
        /// </summary>
        double xcenter;
        double ycenter;
        double wradius;
        double hradius;
        /// <summary>
        /// Start and end angles are truncated toward zero when parsed (45.9 becomes 45) and are
        /// written back as they are.
        /// </summary>
        int theta0;
        int theta1;
        int dsize;
        double psize;
        Canvas can;

        public Circle_fig(string[] lines, int start, int end, int dotsize, Canvas canvas)
            : base(canvas, lines, start, end, dotsize)
        {
            // Splitting on spaces with empty entries dropped means repeated spaces are accepted.
            // args[0] is the keyword that decides where the angles and size sit.
            string[] args = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            dsize = dotsize;
            can = canvas;
            xcenter = CmToPixcelX(ToRoundDown(double.Parse(args[1]) + 10.35, 2));
            ycenter = CmToPixcelY(ToRoundDown(double.Parse(args[2]) + 12.53, 2));
            wradius = CmToPixcelX(ToRoundDown(double.Parse(args[3]), 2));
            // For "cir" the layout is keyword, x, y, radius, angle0, angle1, size, and the height
            // radius copies the width radius. A keyword matching neither prefix leaves the angles,
            // hradius and psize at zero.
            if (args[0].StartsWith("cir"))
            {
                theta0 = (int)double.Parse(args[4]);
                theta1 = (int)double.Parse(args[5]);
                hradius = wradius;
                psize = ToRoundDown(double.Parse(args[6]), 2);
            }
            else if (args[0].StartsWith("ell"))
            {
                // For "ell" an extra height radius sits at args[4], which shifts the angles to
                // args[5] and args[6] and the size to args[7].
                theta0 = (int)double.Parse(args[5]);
                theta1 = (int)double.Parse(args[6]);
                hradius = CmToPixcelH(ToRoundDown(double.Parse(args[4]), 2));
                psize = ToRoundDown(double.Parse(args[7]), 2);
            }
            canChangeSize = true;
            canMove = true;
        }
        public override string get_bplot_str()
        {
            string ret = "";
            // Subtracts the same 10.35 and 12.53 offsets that the constructor added before
            // converting to pixels.
            double x = PixcelToCmX(xcenter) - 10.35;
            double y = PixcelToCmY(ycenter) - 12.53;
            double w = PixcelToCmX(wradius);
            double h = wradius == hradius ? w : PixcelToCmH(hradius);
            // Radii are compared exactly. A circle scaled to a 100x60 ellipse gets wradius 50 and
            // hradius 30 and is written as an ellipse, while an ellipse resized to equal sides is
            // written as a circle.
            if (wradius == hradius)
            {
                ret += String.Format("circle {0:f2} {1:f2} {2:f2} {3} {4} {5:0.0#}", x, y, w, theta0, theta1, psize);
                return ret;
            }
            ret += String.Format("ellipse {0:f2} {1:f2} {2:f2} {3:f2} {4} {5} {6:0.0#}", x, y, w, h, theta0, theta1, psize);
            return ret;
        }

        public override void move(int x, int y)
        {
            // If the shifted bounds would pass the 5 px side margins or the 68 px top and bottom
            // margins, the step on that axis is dropped rather than shortened. With bounds left at
            // 7 and x = -5 the start becomes 2, so x is set to 0.
            double bounds_xstart = x + Canvas.GetLeft(bounds);
            double bounds_xend = x + Canvas.GetLeft(bounds) + bounds.Width;
            double bounds_ystart = y + Canvas.GetTop(bounds);
            double bounds_yend = y + Canvas.GetTop(bounds) + bounds.Height;
            if (bounds_xstart < 5)
            {
                x = 0;
            }
            if (bounds_xend > canvas.Width - 5)
            {
                x = 0;
            }
            if (bounds_ystart < 68)
            {
                y = 0;
            }
            if (bounds_yend > canvas.Height - 68)
            {
                y = 0;
            }
            shapes.ForEach(s =>
            {
                Ellipse e = (Ellipse)s;
                Canvas.SetLeft(e, Canvas.GetLeft(e) + x);
                Canvas.SetTop(e, Canvas.GetTop(e) + y);
            });
            // The center follows the shift so that is_contain and get_bplot_str stay aligned with
            // the drawn ellipse.
            xcenter += x;
            ycenter += y;
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
        }
        public override int Change_Scale(int corner, Point p)
        {
            // Returns -1 without touching bounds when set_bounds has not yet created the ellipse.
            if (shapes.Count == 0)
            {
                return -1;
            }

            int ret = base.Change_Scale(corner, p);
            Ellipse temp = shapes[0] as Ellipse;
            // The ellipse is inset 2.5 px on each side of bounds, with its size clamped at 0.
            // Bounds of 105x65 give a 100x60 ellipse, radii 50 and 30, and a center 52.5 and 32.5
            // px from the bounds corner.
            temp.Width = bounds.Width - 5 > 0 ? bounds.Width - 5 : 0;
            temp.Height = bounds.Height - 5 > 0 ? bounds.Height - 5 : 0;
            Canvas.SetLeft(temp, Canvas.GetLeft(bounds) + 2.5);
            Canvas.SetTop(temp, Canvas.GetTop(bounds) + 2.5);
            wradius = temp.Width / 2;
            hradius = temp.Height / 2;
            xcenter = Canvas.GetLeft(temp) + wradius;
            ycenter = Canvas.GetTop(temp) + hradius;
            return ret;
        }
        public override bool is_contain(double x, double y)
        {
            // The hit test is a ring. The point must lie outside an ellipse 10 px smaller in each
            // radius and inside one 10 px larger, so clicks near the outline count but the
            // interior does not.
            if (x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height)
            {
                // The inner radii fall back to 1 when 10 or less, which keeps the divisor nonzero.
                // With both radii 50, a point 45 px right of center gives 45²/40² ≥ 1 and 45²/60²
                // ≤ 1, so true. The center gives 0 and fails.
                double inner_w = wradius - 10 > 0 ? wradius - 10 : 1;
                double inner_h = hradius - 10 > 0 ? hradius - 10 : 1;
                double outer_w = wradius + 10;
                double outer_h = hradius + 10;
                double dx = x - xcenter;
                double dy = y - ycenter;
                if (Math.Pow(dx, 2) / Math.Pow(inner_w, 2) + Math.Pow(dy, 2) / Math.Pow(inner_h, 2) >= 1
                    && Math.Pow(dx, 2) / Math.Pow(outer_w, 2) + Math.Pow(dy, 2) / Math.Pow(outer_h, 2) <= 1)
                {
                    return true;
                }
            }
            return false;
        }
        public override void set_bounds()
        {
            base.set_bounds();
            line.Clear();
            // The ellipse is created only on the first call, with a stroke of dsize + 0.5. Later
            // calls keep the existing shape, which Change_Scale resizes.
            if (shapes.Count == 0)
            {
                Ellipse e = new Ellipse();
                e.Stroke = Brushes.Black;
                e.StrokeThickness = dsize + 0.5;
                e.Width = bounds.Width - 5;
                e.Height = bounds.Height - 5;
                Canvas.SetLeft(e, Canvas.GetLeft(bounds) + 2.5);
                Canvas.SetTop(e, Canvas.GetTop(bounds) + 2.5);
                can.Children.Add(e);
                add_shape(e);
            }
        }
    }
}
