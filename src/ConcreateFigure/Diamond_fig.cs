/*
 * Parses a diamond record into a pixel center, width and height, and draws it as a four-point WPF
 * Polygon inside a bounding rectangle. set_bounds builds the polygon once from the base class's
 * bounds. Change_Scale rebuilds the four vertices from the rescaled bounds and refreshes the
 * center and size. move shifts vertices, center and bounds together. is_contain measures distance
 * to each edge of the polygon field, and get_bplot_str writes the current values back. Vertices
 * are stored in the order top, left, bottom, right, and Change_Scale overwrites indices 0 to 3 in
 * that order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateFigure
{
    class Diamond_fig:Figure
    {
        double xcenter;
        double ycenter;
        double wide;
        double height;
        int dsize;
        double psize;
        Canvas can;
        Polygon polygon;

        public Diamond_fig(string[] lines, int start, int end, int dotsize, Canvas canvas)
            : base(canvas, lines, start, end, dotsize)
        {
            string[] args = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            dsize = dotsize;
            can = canvas;
            // The record layout is keyword, center x, center y, width, height, size. Width goes
            // through CmToPixcelX and height through CmToPixcelH, and only the center gets the
            // fixed offsets.
            xcenter = CmToPixcelX(ToRoundDown(double.Parse(args[1]) + 10.35, 2));
            ycenter = CmToPixcelY(ToRoundDown(double.Parse(args[2]) + 12.53, 2));
            wide = CmToPixcelX(ToRoundDown(double.Parse(args[3]),2));
            height = CmToPixcelH(ToRoundDown(double.Parse(args[4]), 2));
            psize = ToRoundDown(double.Parse(args[5]), 2);
            canChangeSize = true;
            canMove = true;
        }
        public override string get_bplot_str()
        {
            string ret = "";
            double x = PixcelToCmX(xcenter) - 10.35;
            double y = PixcelToCmY(ycenter) - 12.53;
            double w = PixcelToCmX(wide);
            double h = PixcelToCmH(height);
            // The center has the constructor's offsets subtracted, while width and height are
            // converted without them. The size uses "0.0#", so 1.5 prints as 1.5 and 2 as 2.0.
            ret += String.Format("diamond {0:f2} {1:f2} {2:f2} {3:f2} {4:0.0#}",x,y,w,h,psize);
            return ret;
        }

        public override void move(int x, int y)
        {
            // An axis whose step would push bounds past the 5 px side margins or the 68 px top and
            // bottom margins is not moved at all.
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
            // Points holds Point structs, so each vertex is replaced rather than edited in place.
            Polygon p = (Polygon)shapes[0];
            for (int i = 0; i < p.Points.Count; i++)
            {
                p.Points[i] = new Point(p.Points[i].X + x, p.Points[i].Y + y);
            }
            xcenter += x;
            ycenter += y;
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
        }
        public override int Change_Scale(int corner, Point p)
        {
            if (shapes.Count == 0)
            {
                return -1;
            }

            // The base call rescales bounds first, and the vertices are then derived from the new
            // bounds.
            int ret = base.Change_Scale(corner, p);
            Polygon temp = (Polygon)shapes[0];
            // Vertices sit at the edge midpoints of a box inset 2.5 px from bounds. Bounds of
            // 105x65 at (0, 0) give (52.5, 2.5), (2.5, 35), (52.5, 67.5) and (102.5, 35), a center
            // of (52.5, 35), wide 50 and height 30.
            double w = bounds.Width - 5;
            double h = bounds.Height - 5;
            Point c = new Point(Canvas.GetLeft(bounds) + 2.5, Canvas.GetTop(bounds) + 2.5);
            temp.Points[0] = new Point(c.X + w / 2, c.Y);
            temp.Points[1] = new Point(c.X, c.Y + h / 2);
            temp.Points[2] = new Point(c.X + w / 2, c.Y + h);
            temp.Points[3] = new Point(c.X + w, c.Y + h / 2);
            xcenter = (c.X + c.X + w) / 2;
            ycenter = (c.Y + c.Y + h) / 2;
            wide = w / 2;
            height = h / 2;
            // When either side of bounds is 10 px or less, all four vertices collapse to (0, 0),
            // so the polygon becomes a single point at the canvas origin. Center and size keep the
            // values just computed.
            if (bounds.Width <= 10 || bounds.Height <= 10)
            {
                for (int i = 0; i < temp.Points.Count; i++)
                {
                    temp.Points[i] = new Point(0, 0);
                }
            }
            return ret;
        }
            public override bool is_contain(double x, double y)
        {
            double x1, y1, x2, y2;
            // polygon is the field set in set_bounds; it is null until set_bounds has run.
            if (x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height)
            {
                // Each edge is tested, and the last one wraps from the final vertex back to vertex
                // 0 so the closing edge counts too. There is no per-edge extent check, so a point
                // anywhere inside the bounds counts if it is within 10 px, along y or along x, of
                // the line through an edge.
                for (int i = 0; i < polygon.Points.Count; i++)
                {
                    if (i == polygon.Points.Count - 1)
                    {
                        if (polygon.Points[i].X < polygon.Points[0].X)
                        {
                            x1 = polygon.Points[i].X;
                            y1 = polygon.Points[i].Y;
                            x2 = polygon.Points[0].X;
                            y2 = polygon.Points[0].Y;
                        }
                        else
                        {
                            x1 = polygon.Points[0].X;
                            y1 = polygon.Points[0].Y;
                            x2 = polygon.Points[i].X;
                            y2 = polygon.Points[i].Y;
                        }
                    }else if (polygon.Points[i].X < polygon.Points[i + 1].X)
                    {
                        x1 = polygon.Points[i].X;
                        y1 = polygon.Points[i].Y;
                        x2 = polygon.Points[i+1].X;
                        y2 = polygon.Points[i+1].Y;
                    }
                    else
                    {
                        x1 = polygon.Points[i + 1].X;
                        y1 = polygon.Points[i + 1].Y;
                        x2 = polygon.Points[i].X;
                        y2 = polygon.Points[i].Y;
                    }
                    // As with the polyline, a vertical edge makes this slope infinite and fails
                    // the test, and the x-on-y form below handles it.
                    double a = (y1 - y2) / (x1 - x2);
                    double b = a * -x2 + y2;
                    if (Math.Abs(a * x + b - y) < 10)
                    {
                        return true;
                    }
                    a = (x1 - x2) / (y1 - y2);
                    b = a * -y2 + x2;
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
            // The polygon is created and placed only on the first call, and is kept in the field
            // that is_contain reads.
            if (shapes.Count == 0)
            {
                polygon = new Polygon();
                polygon.Stroke = Brushes.Black;
                polygon.StrokeThickness = dsize + 0.5;
                double w = bounds.Width - 5;
                double h = bounds.Height - 5;
                Point c = new Point(Canvas.GetLeft(bounds) + 2.5, Canvas.GetTop(bounds) + 2.5);
                polygon.Points.Add(new Point(c.X + w / 2, c.Y));
                polygon.Points.Add(new Point(c.X, c.Y + h / 2));
                polygon.Points.Add(new Point(c.X + w / 2, c.Y + h));
                polygon.Points.Add(new Point(c.X + w, c.Y + h / 2));
                can.Children.Add(polygon);
                add_shape(polygon);
            }
        }
    }
}
