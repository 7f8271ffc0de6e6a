/*
 * Wraps a WPF Polyline as a canvas element that can be moved, hit-tested and written out, but not
 * resized. The constructor registers the polyline with the base Element, builds a selection
 * rectangle padded 5 px around all points, and turns resizing off. move_shape shifts the points
 * themselves. is_contain tests the click against each segment in turn. get_bplot_str writes the
 * dot size, pitch and every point in centimetres, then a fixed closing line.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateElement
{
    class Cline_elm : Element
    {
        /// <summary>
        /// The same Polyline given to add_shape, so rewriting its Points changes what is drawn.
        /// </summary>
        Polyline polyline;

        int dsize;
        double psize;


        //----constructor---------------

        public Cline_elm(Polyline pline, int dotsize, double pitch, Canvas canvas) : base(canvas, dotsize)
        {
            add_shape(pline);
            polyline = pline;

            dsize = dotsize;
            psize = pitch;

            // Min and Max throw on an empty sequence, so the polyline needs at least one point.
            double left = polyline.Points.ToList().Select(p => p.X).Min();
            double right = polyline.Points.ToList().Select(p => p.X).Max();
            double top = polyline.Points.ToList().Select(p => p.Y).Min();
            double bottom = polyline.Points.ToList().Select(p => p.Y).Max();

            // The box adds 5 px on every side: points with X from 100 to 200 give Width 110 and
            // Left 95.
            bounds.Width = right - left + 10;
            bounds.Height = bottom - top + 10;
            Canvas.SetLeft(bounds, left - 5);
            Canvas.SetTop(bounds, top - 5);
            canChangeSize = false;
        }

        //----public---------------

        public override void move_shape(int x, int y)
        {
            for (int i = 0; i < polyline.Points.Count(); i++)
            {
                // Point is a struct, so each entry is replaced with a new Point; the coordinates
                // of an indexer result cannot be assigned.
                polyline.Points[i] = new Point(polyline.Points[i].X + x, polyline.Points[i].Y + y);
            }

        }
        /// <summary>
        /// Hit test: first reject anything outside the padded bounds, then accept if the point is
        /// near a segment and within 10 px of its line, measured vertically or horizontally.
        /// </summary>
        public override bool is_contain(double x, double y)
        {
            double x1, y1, x2, y2;

            if (x <= Canvas.GetLeft(bounds) || x >= Canvas.GetLeft(bounds) + bounds.Width || y <= Canvas.GetTop(bounds) || y >= Canvas.GetTop(bounds) + bounds.Height)
            {
                return false;
            }
            for (int i = 0; i < polyline.Points.Count - 1; i++)     // お先真っ暗な式
            {
                // The endpoints are ordered so that x1 <= x2, which the extent check below relies
                // on.
                if (polyline.Points[i].X < polyline.Points[i + 1].X)
                {
                    x1 = polyline.Points[i].X; y1 = polyline.Points[i].Y;
                    x2 = polyline.Points[i + 1].X; y2 = polyline.Points[i + 1].Y;
                }
                else
                {
                    x1 = polyline.Points[i + 1].X; y1 = polyline.Points[i + 1].Y;
                    x2 = polyline.Points[i].X; y2 = polyline.Points[i].Y;
                }
                // Only points within 10 px of the segment's extent count, not its extension.
                if (x < x1 - 10 || x > x2 + 10 || y < Math.Min(y1, y2) - 10 || y > Math.Max(y1, y2) + 10)
                {
                    continue;
                }

                // A vertical segment makes this slope infinite, so the first test below gets NaN
                // and fails, and the inverse-slope test catches it. For (0,0)-(100,50), the slope
                // is 0.5 and the intercept is 0; the point (40,25) gives |20-25| = 5, which is
                // under 10, so it hits.
                double tilte = (y1 - y2) / (x1 - x2);
                double intercept = tilte * -x2 + y2;

                if (Math.Abs(tilte * x + intercept - y) < 10)
                {
                    return true;
                }

                // This measures horizontal distance, which covers steep and vertical segments. It
                // is infinite for horizontal ones, but the vertical-distance test above already
                // handles those.
                double tilte2 = (x1 - x2) / (y1 - y2);
                intercept = tilte2 * -y2 + x2;
                if (Math.Abs(tilte2 * y + intercept - x) < 10)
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
            str += string.Format("cline {0:f1}\r\n", psize);
            foreach (Point p in polyline.Points)
            {
                // Each point goes through the base pixel-to-centimetre conversions and is then
                // shifted by the same fixed offsets the other elements use.
                str += String.Format("{0:f2} {1:f2}\r\n", PixcelToCmX(p.X) - 10.35, PixcelToCmY(p.Y) - 12.53);
            }
            // A fixed final line follows the point list, with no trailing line break.
            str += string.Format("9999 0");
            return str;
        }
    }
}
