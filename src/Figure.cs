/*
 * Represents one figure parsed from a group of text command lines and drawn on a WPF canvas either
 * as black Line segments or as black dot ellipses, with an aqua selection rectangle around them.
 * GetInstance picks a subclass from the keyword and argument layout of the first line, falling
 * back to a plain Figure. Callers fill the figure with add_line or add_point, then call draw,
 * which adds the shapes to the canvas and recomputes the outline through set_bounds. Later moves,
 * corner resizes and removal act on whichever shape list dotline_flag selects, and helpers convert
 * between pixels and centimetres below a 66-pixel top band.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using System.Text.RegularExpressions;

namespace WpfApp2 {
    class Figure {
        /// <summary>
        /// Pixel offset of the drawing area's top; the y conversions treat screen y = 66 as the top
        /// of the centimetre range.
        /// </summary>
        private const double titleHeight = 66;

        public Canvas canvas;

        public int dotsize
        {
            get;
            set;
        }
        public int startline
        {
            get;
            set;
        }
        public int endline
        {
            get;
            set;
        }
        /// <summary>
        /// Kept as passed to the constructor; get_bplot_str joins all of these, independent of
        /// startline and endline.
        /// </summary>
        public string[] bplot_lines
        {
            get;
            set;
        }
        public bool deleted
        {
            get;
            set;
        }

        /// <summary>
        /// Selection is the visibility of bounds; set_bounds hides it, so recomputing the outline
        /// also deselects the figure.
        /// </summary>
        public bool selected {
            get
            {
                return bounds.Visibility == Visibility.Visible;
            }

            set
            {
                if(value)
                {
                    bounds.Visibility = Visibility.Visible;
                }
                else
                {
                    bounds.Visibility = Visibility.Hidden;
                }
            }
        }

        public bool canChangeSize { get; set; }
        public bool canMove { get; set; }



        /// <summary>
        /// Tests lines[0] against one pattern per keyword in turn and returns the first match; only
        /// the first line is inspected, so lines must have at least one entry. Each pattern needs
        /// the keyword after optional leading whitespace, followed by a given number of repeated
        /// whitespace-led groups of printable ASCII (braille, brl and kana also allow halfwidth
        /// kana and punctuation), while cline needs only its keyword. A line matching nothing, such
        /// as an unknown keyword, yields a base Figure.
        /// </summary>
        public static Figure GetInstance(Canvas canvas, string[] lines, int start, int end, int dotsize)
        {
            string line = lines[0];

            if (Regex.IsMatch(line, "^(\\s*(line))(\\s+[\\x20-\\x7F]+){5}$\\s*")) {
                return new ConcreateFigure.Line_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(plot))(\\s+[\\x20-\\x7F]+){3}$\\s*"))
            {
                return new ConcreateFigure.Plot_fig(lines, start, end, dotsize, canvas);
            }
            // circle and ellipse share one figure type but need different group counts, 6 and 7.
            if (Regex.IsMatch(line, "^(\\s*(circle))(\\s+[\\x20-\\x7F]+){6}$\\s*")
                || Regex.IsMatch(line, "^(\\s*(ellipse))(\\s+[\\x20-\\x7F]+){7}$\\s*"))
            {
                return new ConcreateFigure.Circle_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(rectangle))(\\s+[\\x20-\\x7F]+){5}$\\s*"))
            {
                return new ConcreateFigure.Rectangle_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(box))(\\s+[\\x20-\\x7F]+){5}$\\s*"))
            {
                return new ConcreateFigure.Box_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(polygon))(\\s+[\\x20-\\x7F]+){5}$\\s*"))
            {
                return new ConcreateFigure.Polygon_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(diamond))(\\s+[\\x20-\\x7F]+){5}$\\s*"))
            {
                return new ConcreateFigure.Diamond_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(cline))"))
            {
                return new ConcreateFigure.Cline_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(braille|brl|kana))(\\s+([\\x20-\\x7F]|[ｦ-ﾟ]|[､｡])+){3}$\\s*"))
            {
                return new ConcreateFigure.Braille_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(sin))(\\s+[\\x20-\\x7F]+){11}$\\s*"))
            {
                return new ConcreateFigure.Sin_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(cos))(\\s+[\\x20-\\x7F]+){11}$\\s*"))
            {
                return new ConcreateFigure.Cos_fig(lines, start, end, dotsize, canvas);
            }
            if (Regex.IsMatch(line, "^(\\s*(tan))(\\s+[\\x20-\\x7F]+){11}$\\s*"))
            {
                return new ConcreateFigure.Tan_fig(lines, start, end, dotsize, canvas);
            }

            
            return new Figure(canvas, lines, start, end, dotsize);
        }

        /// <summary>
        /// True means the figure is built from line, false from ellipses; add_line and add_point
        /// set it, so the latest of those calls decides which list draw, move, set_bounds and
        /// removeShapes use.
        /// </summary>
        public bool dotline_flag { get; set; } = true;
        public List<Shape> shapes { get; private set; } = new List<Shape>();
        public List<Ellipse> ellipses { get; private set; } = new List<Ellipse>() ;

        public List<Line> line { get; private set; } = new List<Line>();

        /// <summary>
        /// bounds is the live selection outline; prevBounds receives a copy of its size and
        /// position each time set_bounds runs, and move and Change_Scale leave it unchanged.
        /// </summary>
        public Rectangle bounds { get; private set; } = new Rectangle();
        public Rectangle prevBounds { get; private set; } = new Rectangle();
       
        /// <summary>
        /// Protected, so instances come from GetInstance or subclasses; nothing is placed on the
        /// canvas until draw runs.
        /// </summary>
        protected Figure(Canvas canvas, string[] lines, int start, int end, int dotsize) {
            this.canvas = canvas;
            this.startline = start;
            this.endline = end;
            this.bplot_lines = lines;
            this.dotsize = dotsize;
            hide_bounds();
        }

        public void draw_bounds()
        {
            bounds.Visibility = Visibility.Visible;
        }

        public void hide_bounds()
        {
            bounds.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Joins every entry of bplot_lines with no separator, so the lines "a" and "b" give "ab".
        /// </summary>
        public virtual string get_bplot_str() {
            string bplot = "";
            foreach (string str in bplot_lines) {
                bplot += str;
            }
            return bplot;
        }

        public void add_shape(Shape s) {
            if (shapes == null) {
                shapes = new List<Shape>();
            }
            shapes.Add(s);
        }

        /// <summary>
        /// Corner numbering matches the resize code: 1 top-left, 2 top-right, 3 bottom-right, 4
        /// bottom-left, each needing the point within 5 pixels on both axes; otherwise, or when
        /// unselected, the result is -1.
        /// </summary>
        public int get_in_corner(double x, double y)
        {
            if (!selected)
            {
                return -1;
            }
            if (Math.Abs(x - Canvas.GetLeft(bounds)) < 5 && Math.Abs(y - Canvas.GetTop(bounds)) < 5)
            {
                return 1;
            }
            else if (Math.Abs(x - (Canvas.GetLeft(bounds) + bounds.Width)) < 5 && Math.Abs(y - Canvas.GetTop(bounds)) < 5)
            {
                return 2;
            }
            else if (Math.Abs(x - (Canvas.GetLeft(bounds) + bounds.Width)) < 5 && Math.Abs(y - (Canvas.GetTop(bounds) + bounds.Height)) < 5)
            {
                return 3;
            }
            else if (Math.Abs(x - Canvas.GetLeft(bounds)) < 5 && Math.Abs(y - (Canvas.GetTop(bounds) + bounds.Height)) < 5)
            {
                return 4;
            }
            return -1;
        }

        /// <summary>
        /// Strict comparisons, so a point exactly on the outline counts as outside.
        /// </summary>
        public virtual bool is_contain(double x, double y)
        {
            return x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height;
        }
        /// <summary>
        /// An axis offset becomes 0 when the moved outline would come within 5 pixels of the left
        /// or right canvas edge, or within 68 of the top or bottom. On a canvas 800 high, an
        /// outline whose bottom is at 730 cannot move down by 5, since 735 &gt; 732.
        /// </summary>
        public virtual void move(int x, int y)
        {
            double xl = x + Canvas.GetLeft(bounds);
            double xr = x + Canvas.GetLeft(bounds) + bounds.Width;
            double yu = y + Canvas.GetTop(bounds);
            double yl = y + Canvas.GetTop(bounds) + bounds.Height;

            if (xl < 5) {
                x = 0;
            }
            if (xr > canvas.Width - 5){
                x = 0;
            }
            if (yu < 68) {
                y = 0;
            }
            if(yl > canvas.Height - 68) {
                y = 0;
            }
            if (dotline_flag)
            {
                // Lines carry their own endpoint coordinates, so they are moved by editing X1, Y1,
                // X2 and Y2.
                line.ForEach(delegate (Line l)
                {
                    l.X1 += x;
                    l.Y1 += y;
                    l.X2 += x;
                    l.Y2 += y;
                });
            }
            else
            {
                // Dots are positioned through Canvas.Left/Top, so those attached values are
                // shifted instead.
                ellipses.ForEach(delegate (Ellipse e)
                {
                    Canvas.SetLeft(e, Canvas.GetLeft(e) + x);
                    Canvas.SetTop(e, Canvas.GetTop(e) + y);
                });
            }
            // The outline moves by the same, possibly zeroed, offset so it stays around the
            // shapes.
            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x );
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y );
        }
        /// <summary>
        /// Moves only the outline: the dragged corner goes to p and the opposite corner stays
        /// fixed, and crossing that corner switches by recursion to the mirrored corner, whose
        /// number is returned. Dragging corner 3 of an outline at (100,100) sized 100x50 to
        /// (90,170) passes the fixed x of 100, so it becomes corner 4 with fixed corner (200,100),
        /// giving left 90, top 100, width 110, height 70. Lines and dots are not rescaled here.
        /// </summary>
        public virtual int Change_Scale(int corner, Point p)
        {
            Point point = new Point();
            switch (corner)
            {
                case 1:
                    point.X = Canvas.GetLeft(bounds) + bounds.Width;
                    point.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 2:
                    point.X = Canvas.GetLeft(bounds);
                    point.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 3:
                    point.X = Canvas.GetLeft(bounds);
                    point.Y = Canvas.GetTop(bounds);
                    break;
                case 4:
                    point.X = Canvas.GetLeft(bounds) + bounds.Width;
                    point.Y = Canvas.GetTop(bounds);
                    break;
            }
            if (corner == 1)
            {
                if (p.Y >= point.Y)
                {
                    return Change_Scale(4, p);
                }
                if (p.X >= point.X)
                {
                    return Change_Scale(2, p);
                }
            }
            if (corner == 2){
                if (p.Y >= point.Y)
                {
                    return Change_Scale(3, p);
                }
                if (p.X <= point.X)
                {
                    return Change_Scale(1, p);
                }
            }
            if (corner == 3){
                if (p.Y <= point.Y)
                {
                    return Change_Scale(2, p);
                }
                if (p.X <= point.X)
                {
                    return Change_Scale(4, p);
                }
            }
            if (corner == 4){
                if (p.Y <= point.Y)
                {
                    return Change_Scale(1, p);
                }
                if (p.X >= point.X)
                {
                    return Change_Scale(3, p);
                }
            }
            double left = point.X < p.X ? point.X : p.X;
            double top = point.Y > p.Y ? p.Y : point.Y;
            double width = Math.Abs(point.X - p.X);
            double height = Math.Abs(point.Y - p.Y);
            // A zero height is raised to 1; width is kept as computed.
            height = height == 0 ? 1 : height;
            Canvas.SetLeft(bounds, left);
            Canvas.SetTop(bounds, top);
            bounds.Width = width;
            bounds.Height = height;
            bounds.StrokeThickness = 2;
            return corner;
        }

        /// <summary>
        /// Switches the figure to dot mode and queues a black dot centred on (x,y): size 4 at
        /// (10,10) is placed at left 8, top 8. The dot reaches the canvas only when draw runs, and
        /// the figure's dotsize is overwritten with dotSize.
        /// </summary>
        public void add_point(double x, double y, int dotSize)
        {
            dotline_flag = false;

            Ellipse ellipse = new Ellipse();
            Canvas.SetLeft(ellipse, x - (dotSize / 2.0));
            Canvas.SetTop(ellipse, y - (dotSize / 2.0));
            ellipse.Width = dotSize;
            ellipse.Height = dotSize;
            ellipse.Fill = Brushes.Black;
            dotsize = dotSize;
            ellipses.Add(ellipse);
        }

        /// <summary>
        /// Switches to line mode and queues a black segment of thickness dotsize + 0.5; the
        /// parameter shadows the property, so the stored dotsize stays unchanged.
        /// </summary>
        public void add_line(Point spoint, Point epoint, int dotsize)
        {
            dotline_flag = true;
            Line line = new Line();
            line.X1 = spoint.X;
            line.Y1 = spoint.Y;
            line.X2 = epoint.X;
            line.Y2 = epoint.Y;
            line.Stroke = Brushes.Black;
            line.StrokeThickness = dotsize + 0.5;
            this.line.Add(line);
        }
        /// <summary>
        /// Recomputes the outline as the box around the active list plus 2.5 pixels on each side.
        /// With no lines and no dots it only hides the outline, keeping its previous geometry.
        /// </summary>
        public virtual void set_bounds()
        {
            double left = 0, right = 0, top = 0, bottom = 0;
            if (ellipses.Count() == 0 && line.Count() == 0)
            {
                bounds.Visibility = Visibility.Hidden;
                return;
            }
            if (dotline_flag)
            {
                // Both endpoints of each line are checked because either one may hold the smaller
                // coordinate.
                double left1 = line.Min(l => l.X1);
                double left2 = line.Min(l => l.X2);
                double top1 = line.Min(l => l.Y1);
                double top2 = line.Min(l => l.Y2);
                left = (left1 < left2 )? left1 : left2;
                top = (top1 < top2) ? top1 : top2;

                double right1 = line.Max(l => l.X1);
                double right2 = line.Max(l => l.X2);
                double bottom1 = line.Max(l => l.Y1);
                double bottom2 = line.Max(l => l.Y2);

                right = (right1 > right2) ? right1 : right2;
                bottom = (bottom1 > bottom2) ? bottom1 : bottom2;
            }
            else
            {
                // Dot extents use each ellipse's top-left plus its width and height.
                left = ellipses.Min(e => Canvas.GetLeft(e));
                top = ellipses.Min(e => Canvas.GetTop(e));
                right = ellipses.Max(e => Canvas.GetLeft(e) + e.Width);
                bottom = ellipses.Max(e => Canvas.GetTop(e) + e.Height);
            }

            // Lines spanning (100,200) to (300,250) give width 205, height 55 and top-left
            // (97.5,197.5).
            bounds.Width = right - left + 5;
            bounds.Height = bottom - top + 5;
            Canvas.SetLeft(bounds, left - 2.5);
            Canvas.SetTop(bounds, top - 2.5);
            bounds.StrokeThickness = 2;
            bounds.Stroke = Brushes.Aqua;
            // The outline is hidden after every recomputation, then prevBounds copies the new
            // geometry.
            hide_bounds();
            prevBounds.Width = bounds.Width;
            prevBounds.Height = bounds.Height;
            Canvas.SetLeft(prevBounds, Canvas.GetLeft(bounds));
            Canvas.SetTop(prevBounds, Canvas.GetTop(bounds));
        }

        /// <summary>
        /// Adds only active shapes not yet among the canvas children, so calling draw again does
        /// not add them twice; set_bounds runs before the outline is added so it appears with
        /// current geometry.
        /// </summary>
        public void draw()
        {
            if (dotline_flag)
            {
                line.Where(l => !canvas.Children.Contains(l)).ToList().ForEach(delegate (Line l)
                {
                    canvas.Children.Add(l);
                });
            }
            else
            {
                ellipses.Where(e => !canvas.Children.Contains(e)).ToList().ForEach(delegate (Ellipse e)
                {
                    canvas.Children.Add(e);
                });
            }
            set_bounds();
            if (!canvas.Children.Contains(bounds))
            {
                canvas.Children.Add(bounds);
            }
        }
        /// <summary>
        /// Removes the outline and only the shapes of the list selected by dotline_flag.
        /// </summary>
        public virtual void removeShapes()
        {
            canvas.Children.Remove(bounds);
            if (dotline_flag)
            {
                line.ForEach(delegate (Line l)
                {
                    canvas.Children.Remove(l);
                });
            }
            else
            {
                ellipses.ForEach(delegate (Ellipse e)
                {
                    canvas.Children.Remove(e);
                });
            }

        }
        /// <summary>
        /// The full canvas width corresponds to 20.7 centimetres; on a 690-pixel-wide canvas, x =
        /// 345 gives 10.35.
        /// </summary>
        protected double PixcelToCmX(double pixcel)
        {
            return pixcel / canvas.Width * 20.7;
        }

        /// <summary>
        /// Screen y 66 (titleHeight) maps to 25.06 and 776 maps to 0, so the centimetre axis grows
        /// upward.
        /// </summary>
        protected double PixcelToCmY(double pixcel)
        {
            return (710 - (pixcel - titleHeight)) / 710 * 25.06;
        }
        /// <summary>
        /// Converts a vertical length rather than a position, at 762 pixels per 25.06 centimetres.
        /// </summary>
        protected double PixcelToCmH(double pixcel)
        {
            return pixcel / 762 * 25.06;
        }
        /// <summary>
        /// Inverse of PixcelToCmX: 20.7 centimetres gives the full canvas width.
        /// </summary>
        protected double CmToPixcelX(double cm)
        {
            return cm * canvas.Width / 20.7;
        }
        /// <summary>
        /// Inverse of PixcelToCmY: 0 centimetres gives pixel 776 and 25.06 gives pixel 66.
        /// </summary>
        protected double CmToPixcelY(double cm)
        {
            return -(cm * 710 / 25.06 - 710 - titleHeight);
        }
        /// <summary>
        /// Inverse of PixcelToCmH: 25.06 centimetres gives 762 pixels.
        /// </summary>
        protected double CmToPixcelH(double cm)
        {
            return cm * 762 / 25.06;
        }
        /// <summary>
        /// Truncates toward zero to iDigits decimals: 2.789 with 1 gives 2.7, and -2.789 gives
        /// -2.7.
        /// </summary>
        public static double ToRoundDown(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                                System.Math.Ceiling(dValue * dCoef) / dCoef;
        }

    }
}
