/*
 * Reads a polyline record and draws it as one WPF Polyline. The record is a header line with a
 * size, then one coordinate pair per line, then a closing line. The constructor converts the
 * points to pixels and stores them in the polyline field. set_bounds later sizes bounds around
 * them, then styles the polyline, adds it to the canvas and registers it through add_shape. After
 * that, move shifts the points of the first entry in shapes, is_contain tests the field's points
 * segment by segment, and get_bplot_str writes them back. Resizing is disabled, so only moves
 * change the geometry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateFigure
{
    class Cline_fig:Figure
    {
        int dsize;
        double psize;
        Canvas can;
        /// <summary>
        /// Points are added in the constructor, before the polyline is styled or placed on the
        /// canvas.
        /// </summary>
        Polyline polyline = new Polyline();
        public Cline_fig(string[] lines, int start, int end, int dotsize, Canvas canvas)
            : base(canvas, lines, start, end, dotsize)
        {
            string[] args = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            dsize = dotsize;
            can = canvas;
            psize = ToRoundDown(double.Parse(args[1]), 2);

            // Starts at 1 to skip the header and stops before the last line, which is not read as
            // a point. get_bplot_str writes "9999 0" in that last position.
            for (int i = 1; i < lines.Count()-1; i++)
            {
                string[] args2 = lines[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Each point line holds x then y. The offsets added here are subtracted again in
                // get_bplot_str.
                double cline_x = CmToPixcelX(ToRoundDown(double.Parse(args2[0]) + 10.35, 2));
                double cline_y = CmToPixcelY(ToRoundDown(double.Parse(args2[1]) + 12.53, 2));
                polyline.Points.Add(new Point(cline_x, cline_y));           
            }
            canChangeSize = false;
            canMove = true;

            
        }
        public override string get_bplot_str()
        {
            // Output is the header with the size in "0.0#" form (2 gives 2.0, 1.25 gives 1.25),
            // then one CRLF-ended line per point with two decimals, then "9999 0" with no trailing
            // newline.
            string ret = String.Format("cline {0:0.0#}\r\n", psize);
            foreach (Point p in polyline.Points)
            {
                ret +=String.Format("{0:f2} {1:f2}\r\n", PixcelToCmX(p.X) - 10.35, PixcelToCmY(p.Y) - 12.53);
            }
            ret += String.Format("9999 0");
            return ret;
        }
        public override void move(int x, int y)
        {
            // Same margin rule as the other figures: an axis whose step would push bounds past the
            // edges is not moved at all.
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
            // Point is a struct, so each point is replaced by assigning a new Point back into the
            // collection, which is what updates the drawn line.
            Polyline p = (Polyline)shapes[0];
            for (int i = 0; i < p.Points.Count; i++)
            {
                p.Points[i] = new Point(p.Points[i].X + x, p.Points[i].Y + y);
            }          
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
        }

        public override bool is_contain(double x, double y)
        {
            if (x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height)
            {
                double x1, y1, x2, y2;
                // Endpoints are ordered so that x1 ≤ x2, which the extent test below relies on.
                for (int i = 0; i < polyline.Points.Count-1; i++)
                {
                    if (polyline.Points[i].X < polyline.Points[i + 1].X)
                    {
                        x1 = polyline.Points[i].X;
                        y1 = polyline.Points[i].Y;
                        x2 = polyline.Points[i + 1].X;
                        y2 = polyline.Points[i + 1].Y;
                    }
                    else
                    {
                        x1 = polyline.Points[i+1].X;
                        y1 = polyline.Points[i+1].Y;
                        x2 = polyline.Points[i].X;
                        y2 = polyline.Points[i].Y;
                    }
                    // Only points within 10 px of the segment's extent count, not its extension.
                    if (x < x1 - 10 || x > x2 + 10 || y < Math.Min(y1, y2) - 10 || y > Math.Max(y1, y2) + 10)
                    {
                        continue;
                    }
                    // Distance is measured along y here and along x in the second form below. For
                    // a vertical segment x1 == x2, so this slope is infinite, the expression is
                    // not finite and the check fails. The second form, with a = 0, catches it.
                    // Horizontal segments are caught here for the mirrored reason.
                    double a = (y1 - y2) / (x1 - x2);
                    double b = a * -x2 + y2;
                    if (Math.Abs(a * x + b - y) < 10)
                    {
                        return true;
                    }
                    a = (x1 - x2) / (y1 - y2);
                    b= a * -y2 + x2;
                    if (Math.Abs(a * y + b - x) < 10)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public override void set_bounds()
        {
            base.set_bounds();
            line.Clear();
            if (shapes.Count == 0)
            {
                polyline.Stroke = Brushes.Black;
                polyline.StrokeThickness = dsize + 0.5;
                // Bounds enclose all points with a 5 px margin per side. Points spanning x 20–120
                // and y 40–70 give bounds 110x40 at (15, 35). With no points, Min throws
                // InvalidOperationException.
                double minx = polyline.Points.ToList().Select(p => p.X).Min();
                double maxx = polyline.Points.ToList().Select(p => p.X).Max();
                double miny = polyline.Points.ToList().Select(p => p.Y).Min();
                double maxy = polyline.Points.ToList().Select(p => p.Y).Max();
                bounds.Width = maxx - minx + 10;
                bounds.Height = maxy - miny + 10;
                Canvas.SetLeft(bounds, minx - 5);
                Canvas.SetTop(bounds, miny - 5);
                can.Children.Add(polyline);
                add_shape(polyline);
            }
        }
    }
}
