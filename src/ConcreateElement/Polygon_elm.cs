/*
 * Keeps a regular triangle, pentagon or hexagon on a canvas along with a padded bounding box, a
 * tracked center, a dot size and a pitch. The constructor builds the box from the vertices, adding
 * 5 units of padding on each side. move_shape shifts the vertices and the center. Change_Scale
 * reshapes the box from a dragged corner, locks its aspect ratio to the vertex count (3, 5 or 6
 * only), and then rebuilds the vertices and the center from the box. is_contain hit-tests the
 * edges inside the box, and get_bplot_str turns the center, a radius and the pitch into a two-line
 * text command.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateElement
{
    // 正多角形のクラス
    class Polygon_elm : Element
    {
        // 中心点
        double xcenter;
        double ycenter;
        /// <summary>
        /// dsize is echoed as the first line of the plot text, and psize is the pitch written as
        /// the last field of the polygon line.
        /// </summary>
        int dsize;
        double psize;
        /// <summary>
        /// This is the same object handed to add_shape, and the methods below edit its Points in
        /// place.
        /// </summary>
        Polygon polygon;
        public Polygon_elm(Polygon poly, double x, double y, int dotsize, double pitch, Canvas canvas) : base(canvas, dotsize) {
            base.add_shape(poly);
            this.xcenter = x;
            this.ycenter = y;
            this.dsize = dotsize;
            this.psize = pitch;
            this.polygon = poly;

            // The box spans the vertex extremes plus 5 on every side, so vertices spanning x
            // 100..200 give Left 95 and Width 110. Change_Scale relies on this 5-unit inset when
            // it rebuilds the vertices. With an empty point list, Min and Max throw.
            double min_x = polygon.Points.ToList().Select(p => p.X).Min();
            double max_x = polygon.Points.ToList().Select(p => p.X).Max();
            double min_y = polygon.Points.ToList().Select(p => p.Y).Min();
            double max_y = polygon.Points.ToList().Select(p => p.Y).Max();
            bounds.Width = (max_x - min_x + 10);
            bounds.Height = (max_y - min_y + 10);
            Canvas.SetLeft(bounds, min_x - 5);
            Canvas.SetTop(bounds, min_y - 5);
        }
        //正多角形の移動
        public override void move_shape(int x, int y) {
            // Each vertex is replaced with a new Point because Point is a struct and the indexer
            // returns a copy. The center moves too, so get_bplot_str stays in step.
            for(int i = 0; i < polygon.Points.Count(); i++) {
                polygon.Points[i] = new Point(polygon.Points[i].X + x, polygon.Points[i].Y + y);
            }
            this.xcenter += x;
            this.ycenter += y;
        }

        /// <summary>
        /// Drags corner 1 (top-left), 2 (top-right), 3 (bottom-right) or 4 (bottom-left) of the box
        /// to p while the opposite corner stays fixed. Returns the corner finally used, or -1 when
        /// there are no shapes or the vertex count is not 3, 5 or 6.
        /// </summary>
        public override int Change_Scale(int corner, Point p)
        {
            if (shapes.Count == 0) return -1;
            Point keep = new Point();
            // For a corner outside 1..4, keep stays at (0,0) and no redirect below applies.
            switch (corner)
            {
                //　対角の頂点の座標を取得
                case 1:// 左上
                    keep.X = Canvas.GetLeft(bounds) + bounds.Width;
                    keep.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 2://　右上
                    keep.X = Canvas.GetLeft(bounds);
                    keep.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 3:// 右下
                    keep.X = Canvas.GetLeft(bounds);
                    keep.Y = Canvas.GetTop(bounds);
                    break;
                case 4://左下
                    keep.X = Canvas.GetLeft(bounds) + bounds.Width;
                    keep.Y = Canvas.GetTop(bounds);
                    break;
            }

            // 対角線を超えて引っ張ったときは対角線で変形　バグの原因になるため
            if (corner == 1)
            {
                // If p crosses the fixed corner's row or column, the call restarts with the corner
                // on p's side, so the sizes below are measured from the right fixed corner. For
                // example, dragging top-left below the bottom edge continues as bottom-left, whose
                // fixed corner is top-right. The row is checked before the column.
                if (p.Y >= keep.Y)
                {
                    return this.Change_Scale(4, p);
                }
                else if (p.X >= keep.X)
                {
                    return this.Change_Scale(2, p);
                }
            }
            if (corner == 2)
            {
                if (p.Y >= keep.Y)
                {
                    return this.Change_Scale(3, p);
                }
                else if (p.X <= keep.X)
                {
                    return this.Change_Scale(1, p);
                }
            }
            if (corner == 3)
            {
                if (p.Y <= keep.Y)
                {
                    return this.Change_Scale(2, p);
                }
                else if (p.X <= keep.X)
                {
                    return this.Change_Scale(4, p);
                }
            }
            if (corner == 4)
            {
                if (p.Y <= keep.Y)
                {
                    return this.Change_Scale(1, p);
                }
                else if (p.X >= keep.X)
                {
                    return this.Change_Scale(3, p);
                }
            }
            // 外接四角形のサイズ変更
            double Width = Math.Abs(keep.X - p.X);
            double Height = Math.Abs(keep.Y - p.Y);

            // 辺の数に応じて概要
            switch (polygon.Points.Count()) {
                case 3:
                    if (Width < Height)
                    {
                        // For an equilateral triangle, height = width·√3/2, so Width 100 gives
                        // Height 86.6. The else branch is the inverse: Height 86.6 gives Width
                        // 100.
                        Height = Width / 2 * Math.Tan(Math.PI / 3);
                    }
                    else
                    {
                        Width = Height * Math.Tan(Math.PI / 6) * 2;
                    }
                    break;
                case 5:
                    if(Width < Height)
                    {
                        // Width/(2·cos36°) is the pentagon's side s, because its width is a
                        // diagonal, and its height is s/2·√(5+2√5). Width 100 gives s ≈ 61.8 and
                        // Height ≈ 95.1.
                        Height = Width / 2 / Math.Cos(2 * Math.PI / 10) / 2 * Math.Sqrt(5 + 2 * Math.Sqrt(5));
                    }
                    else
                    {
                        Width = Height * 2 / Math.Sqrt(5 + 2 * Math.Sqrt(5)) * Math.Cos(2 * Math.PI / 10) * 2;
                    }
                    break;
                case 6:
                    if (Width < Height)
                    {
                        // This is a hexagon with vertices at top and bottom, so height =
                        // 2/√3·width and Width 100 gives Height ≈ 115.5.
                        Height = 2 / Math.Sqrt(3) * Width;
                    }
                    else
                    {
                        Width = Math.Sqrt(3) * Height / 2;
                    }
                    break;
                default:
                    // Other vertex counts return here before the box is touched.
                    return -1;
            }
            Height = Height == 0 ? 1 : Height;
            // The box grows from the fixed corner toward p. Canvas gives Left and Top precedence
            // over Right and Bottom, so the Right and Bottom values only store the box's right and
            // bottom edge coordinates, which the triangle and pentagon code reads back.
            Canvas.SetLeft(bounds, keep.X <= p.X ? keep.X : keep.X - Width);
            Canvas.SetTop(bounds, keep.Y <= p.Y ? keep.Y : keep.Y - Height);
            Canvas.SetBottom(bounds, keep.Y <= p.Y ? keep.Y + Height : keep.Y);
            Canvas.SetRight(bounds, keep.X <= p.X ? keep.X + Width : keep.X);
            bounds.Width = Width;
            bounds.Height = Height;
            bounds.StrokeThickness = 2;

            // 四角形のサイズから運頂部の情報を更新
            double length;
            // This is the inner size without the 5-unit padding on each side, and the vertices are
            // fitted inside it.
            double width = Width - 10;
            double height = Height - 10;
            switch (polygon.Points.Count())
            {
                case 3:
                    double px;
                    double py;
                    
                    // The base runs along the inner bottom edge from the inner left to the inner
                    // right, with the apex at the middle of the inner top edge. The center becomes
                    // the centroid of the three vertices.
                    double x1 = Canvas.GetLeft(bounds) + 5;
                    double y1 = Canvas.GetBottom(bounds) - 5;
                    double x2 = (Canvas.GetRight(bounds) - 5 - (Canvas.GetLeft(bounds) + 5)) / 2 + x1;
                    double y2 = Canvas.GetTop(bounds) + 5;
                    double x3 = Canvas.GetRight(bounds) - 5;
                    double y3 = y1;
                    
                    px = (x1 + x2 + x3) / 3;
                    py = (y1 + y2 + y3) / 3;

                    polygon.Points[0] = new Point(x1, y1);
                    polygon.Points[1] = new Point(x1 + Canvas.GetRight(bounds) - 5 - (Canvas.GetLeft(bounds) + 5), y1);
                    polygon.Points[2] = new Point(x1 + (Canvas.GetRight(bounds) - 5 - (Canvas.GetLeft(bounds) + 5)) / 2, Canvas.GetTop(bounds) + 5);
                    
                    // A box of 10 or less in either dimension has no inner area, so the vertices
                    // collapse to (0,0), while the center is still updated.
                    if (bounds.Width <= 10 || bounds.Height <= 10)
                    {
                        for(int i = 0; i < polygon.Points.Count(); i++)
                        {
                            polygon.Points[i] = new Point(0, 0); 
                        }
                    }

                    xcenter = px;
                    ycenter = py;
                    break;
                case 5:
                    int egdenum = 5;
                    // length is the side length. The first vertex is the leftmost one, placed
                    // width/2·tan36° below the inner top, which is where the side sloping down
                    // from the apex reaches the left edge.
                    length = width / 2 / Math.Cos(2 * Math.PI / 10);
                    double startX = Canvas.GetLeft(bounds) + 5;
                    double startY = Canvas.GetTop(bounds) + 5 + width / 2 * Math.Tan(2 * Math.PI / 10);

                    double a1y = Canvas.GetBottom(bounds) - 5;

                    // height2 is the apothem s/2·tan54°, so the center sits that far above the
                    // inner bottom edge, at the inner horizontal middle.
                    double height2 = length / 2 * Math.Tan(3 * Math.PI / 10);
                    double x = startX + width / 2;
                    double y = a1y - height2;

                    // Each remaining vertex is the first one rotated about the center by 72°·i.
                    // Because y points down, the vertices are placed clockwise on screen.
                    double egdalg = 2 * Math.PI / egdenum;
                    polygon.Points[0] = new Point(startX, startY);
                    for (int i = 1; i < egdenum; i++)
                    {
                        double tx = (startX - x) * Math.Cos(egdalg * i) - (startY - y) * Math.Sin(egdalg * i) + x;
                        double ty = (startX - x) * Math.Sin(egdalg * i) + (startY - y) * Math.Cos(egdalg * i) + y;
                        polygon.Points[i] = new Point(tx, ty);
                    }
                    if (bounds.Width <= 10 || bounds.Height <= 10)
                    {
                        for (int i = 0; i < polygon.Points.Count(); i++)
                        {
                            polygon.Points[i] = new Point(0, 0);
                        }
                    }
                    xcenter = x;
                    ycenter = y;
                    break;
                case 6:
                    egdenum = 6;
                    // The first vertex is the top middle of the inner box and the center is the
                    // inner middle. Rotating that vertex by 60°·i gives the other five, with a
                    // circumradius of height/2.
                    double tempX = Canvas.GetLeft(bounds) + 5 + width / 2;
                    double tempY = Canvas.GetTop(bounds) + 5;
                    double centx = tempX;
                    double centy = tempY + height / 2;
                    polygon.Points[0] = new Point(tempX, tempY);
                    egdalg = 2 * Math.PI / egdenum;
                    for (int i = 1; i < egdenum; i++)
                    {
                        double tx = (tempX - centx) * Math.Cos(egdalg * i) - (tempY - centy) * Math.Sin(egdalg * i) + centx;
                        double ty = (tempX - centx) * Math.Sin(egdalg * i) + (tempY - centy) * Math.Cos(egdalg * i) + centy;
                        polygon.Points[i] = new Point(tx, ty);
                    }

                    if (bounds.Width <= 10 || bounds.Height <= 10)
                    {
                        for (int i = 0; i < polygon.Points.Count(); i++)
                        {
                            polygon.Points[i] = new Point(0, 0);
                        }
                    }

                    xcenter = centx;
                    ycenter = centy;
                    break;
                default:
                    return -1;
            }
            // This is reached only without a redirect; redirected calls return the inner call's
            // corner.
            return corner;
        }

        /// <summary>
        /// A point hits when it lies strictly inside the padded box and within 10 units, vertically
        /// or horizontally, of the line through some edge. The last vertex pairs with the first to
        /// close the outline, and each edge's endpoints are ordered by X first.
        /// </summary>
        public override bool is_contain(double x, double y)
        {
            double x1, x2, y1, y2;
            if (x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width &&
                y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height) {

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
                    }
                    else
                    {
                        if (polygon.Points[i].X < polygon.Points[i + 1].X)
                        {
                            x1 = polygon.Points[i].X;
                            y1 = polygon.Points[i].Y;
                            x2 = polygon.Points[i + 1].X;
                            y2 = polygon.Points[i + 1].Y;
                        }
                        else
                        {
                            x1 = polygon.Points[i + 1].X;
                            y1 = polygon.Points[i + 1].Y;
                            x2 = polygon.Points[i].X;
                            y2 = polygon.Points[i].Y;
                        }
                    }
                    // This tests the vertical distance to the whole line y = m·x + b, bounded only
                    // by the box check. For a vertical edge, m is infinite, b is infinite or NaN,
                    // and the comparison is false, so the horizontal test below catches it
                    // instead; horizontal edges work the other way round.
                    double m = (y1 - y2) / (x1 - x2);
                    double b = m * (-x2) + y2;
                    if (Math.Abs(m * x + b - y) < 10)
                    {
                        return true;
                    }
                    m = (x1 - x2) / (y1 - y2);
                    b = m * (-y2) + x2;
                    if (Math.Abs(m * y + b - x) < 10)
                    {
                        return true;
                    }
                }

            }
            else
            {
                return false;
            }

            return false; 
        }
        /// <summary>
        /// Emits a dot line with dsize, then a polygon line with the vertex count, the center x and
        /// y converted by PixcelToCmX/Y minus fixed offsets, a radius and the pitch.
        /// </summary>
        public override string get_bplot_str()
        {
            string retstr = "";
            retstr += "dot " + dsize + "\r\n";
            double x = PixcelToCmX(this.xcenter) - 10.35;
            double y = PixcelToCmY(this.ycenter) - 12.53;
            // The value inside Abs is minY − ycenter − ycenter/200, so with minY 100 and ycenter
            // 200 it is −101 and the pixel radius is 101. That value then goes through
            // PixcelToCmH.
            double radius = PixcelToCmH(Math.Abs(polygon.Points.ToList().Select(p => p.Y).ToList().Min() - this.ycenter - this.ycenter / 200.0f));
            retstr += string.Format("polygon {0} {1:f2} {2:f2} {3:f2} {4:f1}", polygon.Points.Count(), x, y, radius, psize);

            return retstr;
        }
    }
}
