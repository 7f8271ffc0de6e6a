/*
 * Reads a regular polygon from a text line of keyword, side count, center x, center y, radius and
 * thickness, and draws it as a WPF Polygon. set_bounds must run before the other methods: it
 * builds the Polygon for 3, 5 or 6 sides only, adds it to the canvas and to the figure, and sets
 * the polygon field that is_contain reads. move shifts vertices, center and bounds together;
 * Change_Scale refits the shape to a dragged corner at the fixed width-to-height ratio of its side
 * count. get_bplot_str converts the center and a radius measured from the vertices back to file
 * units.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfApp2;

namespace WpfApp2.ConcreateFigure
{
    class Polygon_fig : Figure
    {
        /// <summary>
        /// Center in canvas pixels; move and Change_Scale keep it in step with the vertices, and
        /// get_bplot_str writes it back.
        /// </summary>
        private double xcenter;
        private double ycenter;
        /// <summary>
        /// Radius in pixels, used only when set_bounds builds a pentagon or hexagon.
        /// </summary>
        private double radius;
        private int dsize;
        private double psize;
        private Canvas can;
        /// <summary>
        /// Side count as read; it picks the shape in set_bounds and is written back unchanged.
        /// </summary>
        private int n;
        /// <summary>
        /// Created by set_bounds and read by is_contain.
        /// </summary>
        private Polygon polygon;
        public Polygon_fig(string[] lines, int start, int end, int dotsize,  Canvas canvas) : base( canvas, lines, start, end, dotsize)
        {
            // Token 1 is parsed as an integer and tokens 2 to 5 as decimals; the radius goes
            // through CmToPixcelH without the position offsets added to the center.
            string[] strs = lines[0].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            dsize = dotsize;
            can = canvas;
            n = int.Parse(strs[1]);
            xcenter = CmToPixcelX(ToRoundDown(double.Parse(strs[2]) + 10.35, 2));
            ycenter = CmToPixcelY(ToRoundDown(double.Parse(strs[3]) + 12.53, 2));
            radius = CmToPixcelH(ToRoundDown(double.Parse(strs[4]), 2));
            psize = ToRoundDown(double.Parse(strs[5]), 2);
            canChangeSize = true;
            canMove = true;
        }

        public override string get_bplot_str()
        {
            string res = "";
            // A side count that set_bounds does not draw leaves no polygon, so the line is kept as
            // it was read.
            if (shapes.Count == 0)
            {
                return base.get_bplot_str();
            }
            Polygon p = (Polygon)shapes[0];
            
            double x_pos = PixcelToCmX(xcenter) - 10.35;
            double y_pos = PixcelToCmY(ycenter) - 12.53;
            // The radius is the vertical gap between the topmost vertex and ycenter, plus one
            // two-hundredth of ycenter, turned back into file units.
            double r = PixcelToCmH(Math.Abs(p.Points.ToList().Select(po => po.Y).Min() - ycenter - ycenter/200));
            // n is written as read, not counted from the vertices.
            res += string.Format("polygon {0} {1:f2} {2:f2} {3:f2} {4:0.0#}", n, x_pos, y_pos, r, psize);

            return res;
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

            shapes.ForEach(s =>
            {
                Polygon p = (Polygon)s;
                for (int i = 0; i < p.Points.Count(); i++)
                {
                    // Point is a value type, so each vertex is replaced with a shifted copy
                    // instead of being edited in place.
                    p.Points[i] = new Point(p.Points[i].X + x, p.Points[i].Y + y);
                }
            });
            this.xcenter += x;
            this.ycenter += y;
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);

        }

        public override int Change_Scale(int corner, Point p)
        {
            // With no polygon built there is nothing to resize, and -1 is returned.
            if (shapes.Count == 0)
                return -1;
            
            Polygon po = (Polygon)shapes[0];
            Point start;
            start = new Point();
            // The anchor is the corner opposite the dragged one: 1 drags the top-left against
            // bottom-right, 2 top-right against bottom-left, 3 bottom-right against top-left, 4
            // bottom-left against top-right. Any other value leaves the anchor at (0, 0).
            switch (corner)
            {
                case 1:
                    start.X = Canvas.GetLeft(bounds) + bounds.Width;
                    start.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 2:
                    start.X = Canvas.GetLeft(bounds);
                    start.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 3:
                    start.X = Canvas.GetLeft(bounds);
                    start.Y = Canvas.GetTop(bounds);
                    break;
                case 4:
                    start.X = Canvas.GetLeft(bounds) + bounds.Width;
                    start.Y = Canvas.GetTop(bounds);
                    break;
            }
            // When the pointer crosses the anchor on an axis, the call restarts as the handle on
            // that side, so dragging handle 1 below the bottom edge continues as handle 4; the
            // handle finally used is what gets returned.
            if(corner == 1)
            {
                if (p.Y >= start.Y)
                    return Change_Scale(4, p);
                else if (p.X >= start.X)
                    return Change_Scale(2, p);
            }
            else if(corner == 2)
            {
                if (p.Y >= start.Y)
                    return Change_Scale(3, p);
                else if (p.X <= start.X)
                    return Change_Scale(1, p);
            }
            else if (corner == 3)
            {
                if (p.Y <= start.Y)
                    return Change_Scale(2, p);
                else if (p.X <= start.X)
                    return Change_Scale(4, p);
            }
            else if (corner == 4)
            {
                if (p.Y <= start.Y)
                    return Change_Scale(1, p);
                else if (p.X >= start.X)
                    return Change_Scale(3, p);
            }

            // Drag distances from the anchor; the step below recomputes one from the other so the
            // box has the fixed ratio of a regular shape with this many vertices.
            double x_change = Math.Abs(start.X - p.X);
            double y_change = Math.Abs(start.Y - p.Y);


            switch(po.Points.Count())
            {
                // Equilateral triangle: height is width times √3/2. A drag of 100 by 200 keeps
                // width 100 and sets height to about 86.6; when the width is the larger, it is
                // derived from the height instead.
                case 3:

                    if (x_change < y_change)
                        y_change = x_change / 2 * Math.Tan(Math.PI / 3);
                    else
                        x_change = y_change * Math.Tan(Math.PI / 6) * 2;
                    break;
                // Pentagon: the ratio built from these cosines and roots turns a width of 100 into
                // a height of about 95.1.
                case 5:
                    if (x_change < y_change)
                        y_change = x_change / 2 / Math.Cos(Math.PI / 5) / 2 * Math.Sqrt(5 + 2 * Math.Sqrt(5));
                    else
                        x_change = y_change * 2 / Math.Sqrt(5 + 2 * Math.Sqrt(5)) * Math.Cos(Math.PI / 5) * 2;
                break;
                // Hexagon: height is 2/√3 of the width, so a width of 100 gives about 115.5.
                case 6:
                    if (x_change < y_change)
                        y_change = 2 / Math.Sqrt(3) * x_change;
                    else
                        x_change = Math.Sqrt(3) * y_change / 2;
                    break;
                default:
                    return -1;
            }
            // A zero height is raised to 1 px.
            y_change = y_change == 0 ? 1 : y_change;
            // The box is placed on whichever side of the anchor the pointer is. Canvas lays out by
            // Left and Top when both pairs are set, so Right and Bottom serve as stored edges that
            // the vertex code below reads back.
            Canvas.SetLeft(bounds, start.X <= p.X ? start.X : start.X - x_change);
            Canvas.SetTop(bounds, start.Y <= p.Y ? start.Y : start.Y - y_change);
            Canvas.SetBottom(bounds, start.Y <= p.Y ? start.Y + y_change : start.Y);
            Canvas.SetRight(bounds, start.X <= p.X ? start.X + x_change : start.X);
            bounds.Width = x_change;
            bounds.Height = y_change;
            bounds.StrokeThickness = 2;

            switch (po.Points.Count())
            {
                case 3:

                    // The triangle sits 5 px inside the box: base along the bottom edge, apex
                    // centered on the top edge.
                    double base_left = Canvas.GetLeft(bounds) + 5;
                    double base_y = Canvas.GetBottom(bounds) - 5;
                    double base_right = Canvas.GetRight(bounds) - 5;
                    double apex_y = Canvas.GetTop(bounds) + 5;
                    po.Points[0] = new Point(base_left, base_y);
                    po.Points[1] = new Point(base_left + base_right - base_left, base_y);
                    po.Points[2] = new Point(base_left + (base_right - base_left) / 2, Canvas.GetTop(bounds) + 5);
                    // A box of 10 px or less on either side collapses every vertex to the origin;
                    // the pentagon and hexagon follow the same rule.
                    if (bounds.Width <= 10 || bounds.Height <= 10)
                    {
                        for (int i = 0; i < po.Points.Count(); i++)
                        {
                            po.Points[i] = new Point(0, 0);
                        }
                    }
                    // The center is the centroid, the mean of the three vertices.
                    xcenter = (base_left + (base_left + (base_right - base_left) / 2) + base_right) / 3;
                    ycenter = (base_y + base_y + apex_y) / 3;
                    break;
                case 5:
                    int sides = 5;

                    // width5 is the inner width; radius_b is derived from it, and the first vertex
                    // goes at the inner left edge, lowered from the inner top by width5 / 2 times
                    // tan(π/5).
                    double width5 = x_change - 10;
                    double radius_b = width5 / 2 / Math.Cos(Math.PI / sides);
                    double left = Canvas.GetLeft(bounds) + 5;
                    double top = Canvas.GetTop(bounds) + 5 + width5 / 2 * Math.Tan(Math.PI / sides);
                    double bottom = Canvas.GetBottom(bounds) - 5;
                    double half_radius = radius_b / 2 * Math.Tan(Math.PI * 3 / 10);

                    // The center is centered across the inner width and placed half_radius above
                    // the inner bottom edge.
                    double center_bx = left + width5 / 2;
                    double center_by = bottom - half_radius;

                    double angle = 2 * Math.PI / sides;
                    po.Points[0] = new Point(left, top);

                    // The other four vertices come from rotating the first about the center by 72
                    // degrees per step with the 2D rotation formula.
                    for (int i = 1; i < sides; i += 1)
                    {
                        double xa = (left - center_bx) * Math.Cos(angle * i) - (top - center_by) * Math.Sin(angle * i) + center_bx;
                        double ya = ((left - center_bx) * Math.Sin(angle * i) + (top - center_by) * Math.Cos(angle * i)) + center_by;
                        po.Points[i] = new Point(xa, ya);
                    }
                    if (bounds.Width <= 10 || bounds.Height <= 10)
                    {
                        for (int i = 0; i < po.Points.Count(); i++)
                        {
                            po.Points[i] = new Point(0, 0);
                        }
                    }
                    xcenter = center_bx;
                    ycenter = center_by;
                    break;
                case 6:
                    sides = 6;
                    // The hexagon starts at the top middle of the inner box with the center half
                    // the inner height below it; the loop rotates that vertex by 60 degrees per
                    // step.
                    double width = x_change - 10;
                    double height = y_change - 10;
                    left = Canvas.GetLeft(bounds) + 5 + width / 2;
                    top = Canvas.GetTop(bounds) + 5;
                    center_bx = left;
                    center_by = top + height/2;

                    po.Points[0] = new Point(left, top);

                    angle = 2 * Math.PI / sides;
                    for (int i = 1; i < sides; i += 1)
                    {
                        double xa = (left - center_bx) * Math.Cos(angle * i) - (top - center_by) * Math.Sin(angle * i) + center_bx;
                        double ya = (left - center_bx) * Math.Sin(angle * i) + (top - center_by) * Math.Cos(angle * i) + center_by;
                        po.Points[i] = new Point(xa, ya);
                    }
                    if (bounds.Width <= 10 || bounds.Height <= 10)
                    {
                        for (int i = 0; i < po.Points.Count(); i++)
                        {
                            po.Points[i] = new Point(0, 0);
                        }
                    }
                    xcenter = center_bx;
                    ycenter = center_by;
                    break;
                default:
                    return -1;
            }
            

            

            // Returns the handle that produced this fit, which may differ from the one passed in.
            return corner;
        }
        public override bool is_contain(double x, double y)
        {
            double sx, sy, ex, ey;
            // Points outside the bounds are rejected first, since the edge tests below measure
            // distance to each edge's whole line, not just the segment.
            if (!(x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height))
                return false;
            
            // Each edge is visited once, the last closing back to vertex 0, with its ends ordered
            // by X.
            for (int i = 0;i < polygon.Points.Count;i++)
            {
                if (i == polygon.Points.Count - 1)
                {
                    if (polygon.Points[i].X < polygon.Points[0].X)
                    {
                        sx = polygon.Points[i].X;
                        sy = polygon.Points[i].Y;
                        ex = polygon.Points[0].X;
                        ey = polygon.Points[0].Y;
                    }
                    else
                    {
                        sx = polygon.Points[0].X;
                        sy = polygon.Points[0].Y;
                        ex = polygon.Points[i].X;
                        ey = polygon.Points[i].Y;
                    }
                }
                else
                {
                    if (polygon.Points[i].X < polygon.Points[i + 1].X)
                    {
                        sx = polygon.Points[i].X;
                        sy = polygon.Points[i].Y;
                        ex = polygon.Points[i + 1].X;
                        ey = polygon.Points[i + 1].Y;
                    }
                    else
                    {
                        sx = polygon.Points[i + 1].X;
                        sy = polygon.Points[i + 1].Y;
                        ex = polygon.Points[i].X;
                        ey = polygon.Points[i].Y;
                    }
                }
                // Two tests per edge: vertical distance to y = a·x + b, then horizontal distance
                // to x = a·y + b, each within 10 px. A vertical edge has no finite slope in the
                // first, so only the second can catch it; a horizontal edge can be caught only by
                // the first.
                double a = (sy - ey) / (sx - ex);
                double b = a * -ex + ey;

                if (System.Math.Abs((a * x + b) - y) < 10)
                    return true;

                a = (sx - ex) / (sy - ey);
                b = a * -ey + ex;
                if (System.Math.Abs((a * y + b) - x) < 10)
                    return true;
            }
            

            return false;
        }
        public override void set_bounds()
        {
            base.set_bounds();
            // The polygon is built only while shapes is empty.
            line.Clear();

            if (shapes.Count == 0)
            {
                polygon = new Polygon();
                polygon.Stroke = Brushes.Black;
                // The stroke is half a pixel wider than the dot size.
                polygon.StrokeThickness = dsize+0.5;
                int sides;
                double left;
                double top;
                double right;
                double bottom;

                // Inner size of the existing bounds with 2.5 px kept on each side; only the
                // triangle uses it.
                double width = bounds.Width - 5;
                double height = bounds.Height - 5;

                double center_bx;
                double center_by;
                double center_ax;
                double center_ay;
                double angle;

                switch (n)
                {
                    case 3:

                        // The triangle is fitted to the bounds as they are: base on the inner
                        // bottom edge, apex at the inner top center.
                        sides = 3;
                        left = Canvas.GetLeft(bounds) + 2.5;
                        top = Canvas.GetTop(bounds) + 2.5 + height;

                        polygon.Points.Add(new Point(left, top));
                        polygon.Points.Add(new Point(left + width, top));
                        polygon.Points.Add(new Point(left + width / 2, Canvas.GetTop(bounds) + 2.5));

                        break;
                    case 5:
                        
                        sides = 5;

                        // The first vertex sits straight above the center at 3 px less than the
                        // radius; the loop rotates it about the center by 72 degrees per vertex.
                        center_ax = xcenter;
                        center_ay = ycenter;
                        center_bx = xcenter;
                        center_by = ycenter - radius+3;

                        polygon.Points.Add(new Point(center_bx, center_by));
                        angle = 2 * Math.PI / sides;
                        for (int i = 1; i < sides; i += 1)
                        {
                            double xa = (center_bx - center_ax) * Math.Cos(angle * i) - (center_by - center_ay) * Math.Sin(angle * i) + center_ax;
                            double ya = ((center_bx - center_ax) * Math.Sin(angle * i) + (center_by - center_ay) * Math.Cos(angle * i)) + center_ay;
                            polygon.Points.Add(new Point(xa, ya));
                        }

                        // The bounds are then refit to the vertices' extent plus 5 px on each
                        // side: vertices spanning x 100 to 200 give a left of 95 and a width of
                        // 110.
                        left = polygon.Points.ToList().Select(po => po.X).Min();
                        right = polygon.Points.ToList().Select(po => po.X).Max();
                        top = polygon.Points.ToList().Select(po => po.Y).Min();
                        bottom = polygon.Points.ToList().Select(po => po.Y).Max();

                        bounds.Width = right - left + 10;
                        bounds.Height = bottom - top + 10;
                        Canvas.SetLeft(bounds, left - 5);
                        Canvas.SetTop(bounds, top - 5);

                        break;
                    case 6:

                        sides = 6;

                        // Built like the pentagon with 60-degree steps, and the bounds refit the
                        // same way.
                        center_ax = xcenter;
                        center_ay = ycenter;
                        center_bx = xcenter;
                        center_by = ycenter - radius+3;

                        polygon.Points.Add(new Point(center_bx, center_by));
                        angle = 2 * Math.PI / sides;
                        for (int i = 1; i < sides; i += 1)
                        {
                            double xa = (center_bx - center_ax) * Math.Cos(angle * i) - (center_by - center_ay) * Math.Sin(angle * i) + center_ax;
                            double ya = ((center_bx - center_ax) * Math.Sin(angle * i) + (center_by - center_ay) * Math.Cos(angle * i)) + center_ay;
                            polygon.Points.Add(new Point(xa, ya));
                        }

                        left = polygon.Points.ToList().Select(po => po.X).Min();
                        right = polygon.Points.ToList().Select(po => po.X).Max();
                        top = polygon.Points.ToList().Select(po => po.Y).Min();
                        bottom = polygon.Points.ToList().Select(po => po.Y).Max();

                        bounds.Width = right - left + 10;
                        bounds.Height = bottom - top + 10;
                        Canvas.SetLeft(bounds, left - 5);
                        Canvas.SetTop(bounds, top - 5);

                        break;
                    default:
                        // Any other side count leaves without building or adding a polygon.
                        return;
                }
                

                // The polygon is put on the canvas first and then registered with add_shape.
                can.Children.Add(polygon);
                add_shape(polygon);
            }
        }
    }
}
