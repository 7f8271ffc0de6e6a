/*
 * Reads a single point from a text line of keyword, x and y, converts it to canvas pixels, and
 * sets canMove but not canChangeSize. move shifts the ellipses and bounds under the same edge rule
 * as the line figure, set_bounds wraps the ellipse in a 5 px margin, and get_bplot_str writes the
 * point back with a fixed trailing 4.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfApp2;


namespace WpfApp2.ConcreateFigure
{
    class Plot_fig : Figure
    {
        /// <summary>
        /// Point position in canvas pixels, converted back to file units by get_bplot_str.
        /// </summary>
        private double x;
        private double y;
        private int dsize;

        public Plot_fig(string[] lines, int start, int end, int dotsize, Canvas canvas) : base(canvas, lines, start, end, dotsize)
        {
            string[] strs = lines[0].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            dsize = dotsize;
            this.x = CmToPixcelX(ToRoundDown(double.Parse(strs[1]) + 10.35, 2));
            this.y = CmToPixcelY(ToRoundDown(double.Parse(strs[2]) + 12.53, 2));

            canMove = true;
        }



        public override void move(int x, int y)
        {
            double l = x + Canvas.GetLeft(bounds);
            double r = x + Canvas.GetLeft(bounds) + bounds.Width;
            double u = y + Canvas.GetTop(bounds);
            double d = y + Canvas.GetTop(bounds) + bounds.Height;

            // An axis whose step would bring the bounds within 5 px of a side edge or 68 px of the
            // top or bottom edge is not moved at all.
            if (l < 5)
                x = 0;
            if (r > canvas.Width - 5)
                x = 0;
            if (u < 68)
                y = 0;
            if (d > canvas.Height - 68)
                y = 0;

            ellipses.ForEach(e =>
            {
                Canvas.SetLeft(e, Canvas.GetLeft(e) + x);
                Canvas.SetTop(e, Canvas.GetTop(e) + y);
                this.x += x;
                this.y += y;
            });
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
        }

        

        public override void set_bounds()
        {
            base.set_bounds();
            // Each ellipse overwrites the bounds, so with more than one the last decides; the
            // result is 10 px larger than that ellipse in each direction, offset 5 px up and left.
            ellipses.ForEach(e =>
            {
                bounds.Width = e.Width + 10;
                bounds.Height = e.Height + 10;
                Canvas.SetLeft(bounds, Canvas.GetLeft(e) - 5);
                Canvas.SetTop(bounds, Canvas.GetTop(e) - 5);
            });
        }
        public override string get_bplot_str()
        {
            string res = "";
            double x_pos = PixcelToCmX(x) - 10.35;
            double y_pos = PixcelToCmY(y) - 12.53;
            // The trailing 4 is written as a constant, not taken from the input line.
            res += string.Format("plot {0:f2} {1:f2} 4", x_pos , y_pos);

            return res;
        }

    }
}
