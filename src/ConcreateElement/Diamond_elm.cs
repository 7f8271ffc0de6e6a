/*
 * Wraps a four-point WPF Polygon as a diamond element. It keeps a centre and half-width and
 * half-height in pixels alongside the polygon. The constructor derives these values and a bounds
 * box padded by 2.5 px. move_shape shifts the vertices and the centre. Change_Scale lets the base
 * adjust the bounds and then rebuilds the diamond inside them. is_contain tests every edge,
 * including the closing edge, and get_bplot_str writes a single diamond command.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateElement
{
    class Diamond_elm : Element
    {
        /// <summary>
        /// Centre in canvas pixels; move_shape and Change_Scale keep it in step with the vertices.
        /// </summary>
        double xcenter;
        double ycenter;
        /// <summary>
        /// wide and height are half the horizontal and vertical extents.
        /// </summary>
        double wide;
        double height;

        int dsize;
        double psize;

        Polygon polygon;

        //----constructor---------------

        public Diamond_elm(Polygon poly, double x, double y, int dotsize, double pitch, Canvas canvas) : base(canvas, dotsize)
        {
            add_shape(poly);
            xcenter = x;
            ycenter = y;

            dsize = dotsize;
            psize = pitch;

            polygon = poly;

            double left = polygon.Points.ToList().Select(p => p.X).Min();
            double right = polygon.Points.ToList().Select(p => p.X).Max();
            double top = polygon.Points.ToList().Select(p => p.Y).Min();
            double bottom = polygon.Points.ToList().Select(p => p.Y).Max();

            // For vertices spanning X from 100 to 160, wide is 30, Width is 65 and Left is 97.5.
            wide = (right - left) / 2;
            height = (bottom - top) / 2;

            bounds.Width = right - left + 5;
            bounds.Height = bottom - top + 5;
            Canvas.SetLeft(bounds, left - 2.5);
            Canvas.SetTop(bounds, top - 2.5);

        }

        //---- public---------------

        public override void move_shape(int x, int y)
        {
            for (int i = 0; i < polygon.Points.Count(); i++)
            {
                polygon.Points[i] = new Point(polygon.Points[i].X + x, polygon.Points[i].Y + y);
            }

            xcenter += x;
            ycenter += y;
        }

        /// <summary>
        /// Returns -1 and changes nothing when no shape is registered. Otherwise the vertices are
        /// rebuilt from whatever bounds the base call leaves.
        /// </summary>
        public override int Change_Scale(int corner, Point p)
        {
            if (shapes.Count == 0)
            {
                return -1;
            }
            int ret = base.Change_Scale(corner, p);

            // This removes the 2.5 px padding. For bounds 65x45 at (97.5,47.5), the corner is
            // (100,50), width 60 and height 40. The vertices become top (130,50), left (100,70),
            // bottom (130,90) and right (160,70), with centre (130,70).
            double width = bounds.Width - 5;
            double height = bounds.Height - 5;

            Point bound_cornel = new Point(Canvas.GetLeft(bounds) + 2.5, Canvas.GetTop(bounds) + 2.5);

            // Writes indices 0 to 3 in the order top, left, bottom, right, so the polygon must
            // have at least four points.
            Polygon polyWork = shapes[0] as Polygon;
            polyWork.Points[0] = new Point(bound_cornel.X + width / 2, bound_cornel.Y);
            polyWork.Points[1] = new Point(bound_cornel.X, bound_cornel.Y + height / 2);
            polyWork.Points[2] = new Point(bound_cornel.X + width / 2, bound_cornel.Y + height);
            polyWork.Points[3] = new Point(bound_cornel.X + width, bound_cornel.Y + height / 2);

            xcenter = (bound_cornel.X + bound_cornel.X + width) / 2;
            ycenter = (bound_cornel.Y + bound_cornel.Y + height) / 2;

            wide = width / 2;
            // The local height shadows the field, so this names the field.
            this.height = height / 2;

            // When either padded side is 10 px or less, every vertex is set to (0,0), which
            // collapses the drawing. The centre and half extents keep the values computed above.
            if (bounds.Width <= 10 || bounds.Height <= 10)
            {
                for (int i = 0; i < polygon.Points.Count(); i++)
                {
                    polygon.Points[i] = new Point(0, 0);
                }
            }


            return ret;
        }

        public override bool is_contain(double x, double y)
        {

            double x1, y1, x2, y2;

            if (x <= Canvas.GetLeft(bounds) || x >= Canvas.GetLeft(bounds) + bounds.Width || y <= Canvas.GetTop(bounds) || y >= Canvas.GetTop(bounds) + bounds.Height)
            {
                return false;
            }
            // The last pass pairs the final vertex with the first one, closing the outline.
            for (int i = 0; i < polygon.Points.Count; i++)     // お先真っ暗な式
            {
                if (i == polygon.Points.Count - 1)
                {
                    if (polygon.Points[i].X < polygon.Points[0].X)
                    {
                        x1 = polygon.Points[i].X; y1 = polygon.Points[i].Y;
                        x2 = polygon.Points[0].X; y2 = polygon.Points[0].Y;
                    }
                    else
                    {
                        x1 = polygon.Points[0].X; y1 = polygon.Points[0].Y;
                        x2 = polygon.Points[i].X; y2 = polygon.Points[i].Y;
                    }
                }
                else if (polygon.Points[i].X < polygon.Points[i + 1].X)
                {
                    x1 = polygon.Points[i].X; y1 = polygon.Points[i].Y;
                    x2 = polygon.Points[i + 1].X; y2 = polygon.Points[i + 1].Y;
                }

                else
                {
                    x1 = polygon.Points[i + 1].X; y1 = polygon.Points[i + 1].Y;
                    x2 = polygon.Points[i].X; y2 = polygon.Points[i].Y;
                }

                // The slope logic is the same as in the polyline test. With no per-edge extent
                // check here, a point inside the bounds passes when it lies within 10 px of any
                // edge's line extended in both directions.
                double tilte = (y1 - y2) / (x1 - x2);
                double intercept = tilte * -x2 + y2;

                if (Math.Abs(tilte * x + intercept - y) < 10)
                {
                    return true;
                }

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

            double cx = PixcelToCmX(xcenter) - 10.35;
            double cy = PixcelToCmY(ycenter) - 12.53;

            double cwide = PixcelToCmX(wide);
            // The half height is raised by a tenth before conversion: 20 px becomes 22.
            double cheight = PixcelToCmH(height + height / 10);

            // One command line, with no trailing line break.
            str += string.Format("diamond {0:f2} {1:f2} {2:f2} {3:f2} {4:f1}", cx, cy, cwide, cheight, psize);

            return str;
        }
    }
}
