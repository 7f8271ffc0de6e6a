/*
 * Holds a tan command as a figure that can be moved and hit-tested but is otherwise written back
 * unchanged. The constructor converts the origin and the x and y ranges to pixels and keeps a, b,
 * px, py and pitch as plain numbers. move shifts the inherited line segments, the stored positions
 * and bounds together, under the same margin rule as the other figures. get_bplot_str converts the
 * positions back to command units, and is_contain tests the pointer against each segment.
 */
using System;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Interop;

using WpfApp2.ConcreateFigure;

namespace WpfApp2.ConcreateFigure
{
    class Tan_fig : Figure
    {
        double ox;
        double oy;

        double range_x1;
        double range_x2;
        double range_y1;
        double range_y2;
        double a;
        double b;
        double px;
        double py;

        int dsize;
        double psize;

        Canvas can;
        public Tan_fig(string[] lines, int start, int end, int dotsize, Canvas canvas)
                : base(canvas, lines, start, end, dotsize)
        {

            // A tan line needs twelve fields, args[0] through args[11]; fewer throws
            // IndexOutOfRangeException.
            string[] args = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            this.dsize = dotsize;
            this.can = canvas;

            ox = CmToPixcelX(ToRoundDown(Double.Parse(args[1]) + 10.35, 2));
            oy = CmToPixcelY(ToRoundDown(Double.Parse(args[2]) + 12.53, 2));

            range_x1 = CmToPixcelX(ToRoundDown(Double.Parse(args[3]) + 10.35, 2));
            range_x2 = CmToPixcelX(ToRoundDown(Double.Parse(args[4]) + 10.35, 2));
            range_y1 = CmToPixcelY(ToRoundDown(Double.Parse(args[5]) + 12.53, 2));
            range_y2 = CmToPixcelY(ToRoundDown(Double.Parse(args[6]) + 12.53, 2));

            // These values stay in command units, so a move changes only the positional fields of
            // the output.
            a = ToRoundDown(Double.Parse(args[7]), 2);
            b = ToRoundDown(Double.Parse(args[8]), 2);
            px = ToRoundDown(Double.Parse(args[9]), 2);
            py = ToRoundDown(Double.Parse(args[10]), 2);
            psize = ToRoundDown(Double.Parse(args[11]), 2);

            this.canMove = true;
        }

        public override string get_bplot_str()
        {
            string str = "";

            double ox = PixcelToCmX(this.ox) - 10.35;
            double oy = PixcelToCmY(this.oy) - 12.53;
            double xr1 = PixcelToCmX(this.range_x1) - 10.35;
            double xr2 = PixcelToCmX(this.range_x2) - 10.35;
            double yr1 = PixcelToCmY(this.range_y1) - 12.53;
            double yr2 = PixcelToCmY(this.range_y2) - 12.53;

            // Every value, pitch included, is written with two decimals.
            str += String.Format("tan {0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} {6:f2} {7:f2} {8:f2} {9:f2} {10:f2}", ox, oy, xr1, xr2, yr1, yr2, this.a, this.b, this.px, this.py, this.psize);

            return str;
        }

        public override void move(int x, int y)
        {

            double left = x + Canvas.GetLeft(bounds);
            double right = x + Canvas.GetLeft(bounds) + bounds.Width;
            double top = y + Canvas.GetTop(bounds);
            double bottom = y + Canvas.GetTop(bounds) + bounds.Height;

            // Crossing a 5 px side margin or the 68 px top or bottom margin cancels movement on
            // that axis only.
            if (left < 5) x = 0;
            if (right > canvas.Width - 5) x = 0;
            if (top < 68) y = 0;
            if (bottom > canvas.Height - 68) y = 0;

            // Each segment moves through both of its endpoints, since a Line's position is given
            // by X1, Y1, X2 and Y2.
            line.ForEach((l) =>
            {
                l.X1 += x;
                l.Y1 += y;
                l.X2 += x;
                l.Y2 += y;

            });
            this.ox += x;
            this.oy += y;
            this.range_x1 += x;
            this.range_y1 += y;
            this.range_x2 += x;
            this.range_y2 += y;

            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
        }

        public override bool is_contain(double x, double y)
        {
            double x1, y1, x2, y2;
            bool is_on_line = false;

            if (x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height)
            {
                // The lambda cannot return from is_contain, so a hit is recorded in is_on_line;
                // return inside it only skips to the next segment.
                line.ForEach((l) =>
                {
                    // Endpoints are ordered so that x1 is never greater than x2, which the extent
                    // check below relies on.
                    if (l.X1 < l.X2)
                    {
                        x1 = l.X1;
                        y1 = l.Y1;
                        x2 = l.X2;
                        y2 = l.Y2;
                    }
                    else
                    {
                        x1 = l.X2;
                        y1 = l.Y2;
                        x2 = l.X1;
                        y2 = l.Y1;
                    }
                    // Only points within 10 px of the segment's extent count, not its extension.
                    if (x < x1 - 10 || x > x2 + 10 || y < Math.Min(y1, y2) - 10 || y > Math.Max(y1, y2) + 10) return;
                    // gain is the slope and bias the intercept through (x2, y2), so this test
                    // measures vertical distance to the line. For (0, 0) to (10, 20), the point
                    // (5, 15) is 5 px from 10 and hits.
                    double gain = (y1 - y2) / (x1 - x2);
                    double bias = gain * -x2 + y2;

                    if (Math.Abs(gain * x + bias - y) < 10) is_on_line = true;

                    // The inverse slope measures horizontal distance, which catches steep
                    // segments. For (0, 0) to (1, 100) and the point (5, 50), the first test gives
                    // 450, a miss, while here |0.5 − 5| = 4.5, a hit.
                    gain = (x1 - x2) / (y1 - y2);
                    bias = gain * -y2 + x2;

                    if (Math.Abs(gain * y + bias - x) < 10) is_on_line = true;
                });

                if (is_on_line) return true;
            }


            return false;
        }
    }
}
