/*
 * Reads a straight line from one text line of keyword, x1, y1, x2, y2 and thickness, converts the
 * endpoints to canvas pixels and keeps them in start and end. move and Change_Scale update those
 * endpoints, the drawn Line objects and the bounds rectangle together, so is_contain and
 * get_bplot_str work from the current position. get_bplot_str reverses the constructor's
 * conversion, subtracting the same offsets that were added on read.
 */
using WpfApp2;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateFigure
{
    class Line_fig:Figure
    {
        /// <summary>
        /// Endpoints in canvas pixels; is_contain and get_bplot_str read them, so every edit of the
        /// drawn line must update them too.
        /// </summary>
        private Point start;
        private Point end;

        private int dsize;
        private double psize;
        public Line_fig(string[]lines, int start, int end,int dotsize, Canvas canvas) : base(canvas, lines, start, end, dotsize)
        {
            string[] strs = lines[0].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            dsize = dotsize;
            // Each coordinate is shifted by a fixed offset, rounded down to two decimals, then
            // converted to pixels; get_bplot_str undoes these steps in reverse order.
            this.start.X = CmToPixcelX(ToRoundDown(double.Parse(strs[1]) + 10.35, 2));
            this.start.Y = CmToPixcelY(ToRoundDown(double.Parse(strs[2]) + 12.53, 2));
            this.end.X = CmToPixcelX(ToRoundDown(double.Parse(strs[3]) + 10.35, 2));
            this.end.Y = CmToPixcelY(ToRoundDown(double.Parse(strs[4]) + 12.53, 2));
            // Thickness is kept in file units, not pixels, and is written back with one or two
            // decimals.
            psize = ToRoundDown(double.Parse(strs[5]), 2);
            canChangeSize = true;
            canMove = true;
        }

        public override void move(int x, int y)
        {
            double l = x + Canvas.GetLeft(bounds);
            double r = x + Canvas.GetLeft(bounds) + bounds.Width;
            double u = y + Canvas.GetTop(bounds);
            double d = y + Canvas.GetTop(bounds) + bounds.Height;

            // A step that would bring the bounds within 5 px of the left or right edge, or within
            // 68 px of the top or bottom, is dropped for that axis entirely rather than shortened:
            // with the left edge at 8 and x = -5, l is 3 and x becomes 0.
            if (l < 5)
                x = 0;
            if (r > canvas.Width - 5)
                x = 0;
            if (u < 68)
                y = 0;
            if (d > canvas.Height - 68)
                y = 0;

            // The Line shapes, the stored endpoints and the bounds all get the same offset, so hit
            // testing and export follow the drawing.
            line.ForEach(ln =>
            {
                ln.X1 += x;
                ln.Y1 += y;
                ln.X2 += x;
                ln.Y2 += y;
            }  );
            start.X += x;
            start.Y += y;
            end.X += x;
            end.Y += y;
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
            
        }

        public override int Change_Scale(int corner, Point p)
        {
            // The base call runs first; the code below reads the bounds after it and fits the line
            // to them.
            int result = base.Change_Scale(corner, p);

            Line l = line[0];


            Point small;
            Point big;
            // Endpoints are ordered by X so the test below can tell whether the line rises or
            // falls from left to right.
            if (l.X1 <= l.X2)
            {
                small = new Point(l.X1, l.Y1);
                big = new Point(l.X2, l.Y2);
            }
            else
            {
                big = new Point(l.X1, l.Y1);
                small = new Point(l.X2, l.Y2);
            }

            // Screen Y grows downward, so a left end at or below the right end means the line
            // rises; it is then redrawn from bottom-left to top-right of the bounds, otherwise
            // from top-left to bottom-right, both inset 2.5 px.
            if(small.Y >= big.Y)
            {
                l.X1 = Canvas.GetLeft(bounds) + 2.5;
                l.Y1 = Canvas.GetTop(bounds) + bounds.Height - 2.5;
                l.X2 = Canvas.GetLeft(bounds) + bounds.Width - 2.5;
                l.Y2 = Canvas.GetTop(bounds) + 2.5;
            }
            else
            {
                l.X1 = Canvas.GetLeft(bounds) + 2.5;
                l.Y1 = Canvas.GetTop(bounds) + 2.5;
                l.X2 = Canvas.GetLeft(bounds) + bounds.Width - 2.5;
                l.Y2 = Canvas.GetTop(bounds) + bounds.Height - 2.5;
            }
            
            // Bounds of 5 px or less in either direction collapse the line to the origin.
            if (bounds.Width <= 5 || bounds.Height <= 5)
            {
                l.X1 = 0;
                l.Y1 = 0;
                l.X2 = 0;
                l.Y2 = 0;
            }

            // start and end are rebuilt from the Line so later hit tests and export see the
            // resized line.
            start = new Point(l.X1, l.Y1);
            end = new Point(l.X2, l.Y2);
            return result;
        }

        /// <summary>
        /// Hit test by vertical distance to the line through the endpoints, within 10 px, and only
        /// near the segment itself.
        /// </summary>
        public override bool is_contain(double x, double y)
        {
            double sx, sy, ex, ey;
            if(start.X < end.X)
            {
                sx = start.X;
                sy = start.Y;
                ex = end.X;
                ey = end.Y;
            }
            else
            {
                sx = end.X;
                sy = end.Y;
                ex = start.X;
                ey = start.Y;
            }
            // Only points within 10 px of the segment's extent count, not its extension.
            if (x < sx - 10 || x > ex + 10 || y < System.Math.Min(sy, ey) - 10 || y > System.Math.Max(sy, ey) + 10)
                return false;
            // For a vertical segment the slope is not finite, so this test fails and the sx == ex
            // branch checks horizontal distance instead. Example: from (0,0) to (100,50), a = 0.5
            // and b = 0; the point (40,26) is 6 px from 20, so it hits.
            double a = (sy - ey) / (sx - ex);
            double b = a * -ex + ey;

            if (System.Math.Abs((a * x + b) - y) < 10)
                return true;

            if(sx == ex)
            {
                if (System.Math.Abs(x - sx) < 10 || System.Math.Abs(x - ex) < 10)
                    return true;
            }

            return false;
        }

        public override string get_bplot_str()
        {
            string res = "";
            double x_pos = PixcelToCmX(start.X) - 10.35;
            double y_pos = PixcelToCmY(start.Y) - 12.53;
            double x_pos_ex = PixcelToCmX(end.X) - 10.35;
            double y_pos_ex = PixcelToCmY(end.Y) - 12.53;
            // Coordinates are written with two decimals, and the keyword is always "line" whatever
            // token 0 was.
            res += string.Format("line {0:f2} {1:f2} {2:f2} {3:f2} {4:0.0#}", x_pos, y_pos, x_pos_ex, y_pos_ex, psize);

            return res;
        }
    }
}
