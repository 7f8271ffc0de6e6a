/*
 * Holds a record with the keyword "cos": an origin, an x range and a y range, four further
 * numbers, and a size. Origin and ranges are converted to pixels. The class creates no shapes of
 * its own and does not override set_bounds. move and is_contain work on the base class's line
 * segments and bounds, and get_bplot_str writes the record back from the current pixel positions.
 * Moving is enabled; canChangeSize is not set here.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp2.ConcreateFigure
{
    class Cos_fig:Figure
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
        public Cos_fig(string[] lines, int start, int end, int dotsize, Canvas canvas)
            : base(canvas, lines, start, end, dotsize)
        {
            string[] args = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            dsize = dotsize;
            can = canvas;
            // Positions 1–6 are pixel positions: origin x and y, x range start and end, then y
            // range start and end. Positions 7–10 only pass through ToRoundDown(…, 2) and are
            // never converted, so a move leaves them unchanged.
            ox = CmToPixcelX(ToRoundDown(double.Parse(args[1]) + 10.35, 2));
            oy = CmToPixcelY(ToRoundDown(double.Parse(args[2]) + 12.53, 2));
            range_x1 = CmToPixcelX(ToRoundDown(double.Parse(args[3]) + 10.35, 2));
            range_x2 = CmToPixcelX(ToRoundDown(double.Parse(args[4]) + 10.35, 2));
            range_y1 = CmToPixcelY(ToRoundDown(double.Parse(args[5]) + 12.53, 2));
            range_y2 = CmToPixcelY(ToRoundDown(double.Parse(args[6]) + 12.53, 2));
            a = ToRoundDown(double.Parse(args[7]), 2);
            b = ToRoundDown(double.Parse(args[8]), 2);
            px = ToRoundDown(double.Parse(args[9]), 2);
            py = ToRoundDown(double.Parse(args[10]), 2);
            psize = ToRoundDown(double.Parse(args[11]), 2);
            
            canMove = true;
        }
        public override string get_bplot_str()
        {
            string ret = "";
            double x = PixcelToCmX(ox) - 10.35;
            double y = PixcelToCmY(oy) - 12.53;
            double x1 = PixcelToCmX(range_x1) - 10.35;
            double x2 = PixcelToCmX(range_x2) - 10.35;
            double y1 = PixcelToCmY(range_y1) - 12.53;
            double y2 = PixcelToCmY(range_y2) - 12.53;
            // Every value, psize included, is written with two fixed decimals, unlike the "0.0#"
            // size format used by the other figures.
            ret += String.Format("cos {0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} {6:f2} {7:f2} {8:f2} {9:f2} {10:f2}", x, y,
                x1, x2, y1, y2, a, b, px, py, psize);
            return ret;
        }
        public override void move(int x, int y)
        {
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
            // Shifts the segments in the base class's line list together with the stored
            // positions. If ox, oy and the ranges were not updated, get_bplot_str would write the
            // old location.
            line.ForEach(l =>
            {
                l.X1 += x;
                l.Y1 += y;
                l.X2 += x;
                l.Y2 += y;
            });
            ox += x;
            oy += y;
            range_x1 += x;
            range_y1 += y;
            range_x2 += x;
            range_y2 += y;
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
        }
        public override bool is_contain(double x, double y)
        {
            double x1, x2, y1, y2;
            bool is_on_line = false;
            if (x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height)
            {
                // ForEach takes a lambda, so return only skips one segment, and a hit is recorded
                // in is_on_line. Every segment is checked before the result is used. The a and b
                // declared inside are locals that hide the fields a and b, which stay unchanged.
                line.ForEach(l =>
               {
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
                   if (x < x1 - 10 || x > x2 + 10 || y < Math.Min(y1, y2) - 10 || y > Math.Max(y1, y2) + 10)
                   {
                       return;
                   }
                   // Same two-form test as the polyline: when a segment is vertical this slope is
                   // infinite and the check fails, and the x-on-y form below handles it.
                   double a = (y1 - y2) / (x1 - x2);
                   double b = a * -x2 + y2;
                   if (Math.Abs(a * x + b - y) < 10)
                   {
                       is_on_line = true;
                   }
                   a = (x1 - x2) / (y1 - y2);
                   b = a * -y2 + x2;
                   if (Math.Abs(a * y + b - x) < 10)
                   {
                       is_on_line = true;
                   }
               });
                if (is_on_line)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
