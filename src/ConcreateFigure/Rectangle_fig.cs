/*
 * Turns a parsed rectangle command into a rectangle figure on the canvas. It can be resized and
 * moved, and writes itself back out in the same command format. The constructor converts the two
 * corners from command units to pixels. get_bplot_str reverses that conversion, move shifts the
 * corners only when bounds stay within fixed margins, and Change_Scale refits the drawn rectangle
 * and re-derives the corners. set_bounds creates the drawn Rectangle the first time it runs, and
 * is_contain only accepts the edges.
 */
using System;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;

using WpfApp2.ConcreateFigure;

namespace WpfApp2.ConcreateFigure
{
    class Rectangle_fig : Figure
    {
        Point start;
        Point end;
        int dsize;
        double psize;

        Canvas can;
        public Rectangle_fig(string[] lines, int start, int end, int dotsize, Canvas canvas)
            : base(canvas, lines, start, end, dotsize)
        {

            // RemoveEmptyEntries keeps repeated spaces from shifting fields. args[0] holds the
            // command word and is not read; fewer than six fields throws IndexOutOfRangeException.
            string[] args = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            this.dsize = dotsize;
            this.can = canvas;

            // X values have 10.35 and Y values 12.53 added before ToRoundDown and pixel
            // conversion; get_bplot_str subtracts the same offsets after converting back.
            this.start.X = CmToPixcelX((ToRoundDown(Double.Parse(args[1]) + 10.35, 2)));
            this.start.Y = CmToPixcelY(ToRoundDown(Double.Parse(args[2]) + 12.53, 2));
            this.end.X = CmToPixcelX(ToRoundDown(Double.Parse(args[3]) + 10.35, 2));
            this.end.Y = CmToPixcelY(ToRoundDown(Double.Parse(args[4]) + 12.53, 2));

            this.psize = ToRoundDown(Double.Parse(args[5]), 2);

            this.canChangeSize = true;
            this.canMove = true;
        }

        public override string get_bplot_str()
        {
            string str = "";

            double startX = PixcelToCmX(this.start.X) - 10.35;
            double startY = PixcelToCmY(this.start.Y) - 12.53;
            double endX = PixcelToCmX(this.end.X) - 10.35;
            double endY = PixcelToCmY(this.end.Y) - 12.53;

            // Pitch is written with one or two decimals, so a value read as 1.25 comes back as 1.25.
            str += String.Format("rectangle {0:f2} {1:f2} {2:f2} {3:f2} {4:0.0#}", startX, startY, endX, endY, this.psize);

            return str;
        }

        public override void move(int x, int y)
        {
            double left = x + Canvas.GetLeft(bounds);
            double right = x + Canvas.GetLeft(bounds) + bounds.Width;
            double top = y + Canvas.GetTop(bounds);
            double bottom = y + Canvas.GetTop(bounds) + bounds.Height;

            // A move that would push bounds within 5 px of a side or 68 px of the top or bottom
            // cancels that whole axis rather than sliding part way. Example: left at 8 with x = -5
            // gives 3, so x becomes 0 while y still applies.
            if (left < 5) x = 0;
            if (right > canvas.Width - 5) x = 0;
            if (top < 68) y = 0;
            if (bottom > canvas.Height - 68) y = 0;

            shapes.ForEach((s) => {
                Rectangle r = (Rectangle)s;
                Canvas.SetLeft(r, Canvas.GetLeft(r) + x);
                Canvas.SetTop(r, Canvas.GetTop(r) + y);

            });
            // The corners and bounds shift by the same clamped offsets, so the written command
            // matches what is drawn.
            start.X += x;
            start.Y += y;
            end.X += x;
            end.Y += y;

            Canvas.SetLeft(bounds, Canvas.GetLeft(bounds) + x);
            Canvas.SetTop(bounds, Canvas.GetTop(bounds) + y);
        }

        public override int Change_Scale(int corner, Point p)
        {
            int res = base.Change_Scale(corner, p);

            Rectangle r = shapes[0] as Rectangle;

            r.Width = (bounds.Width - 5 > 0) ? bounds.Width - 5 : 0;
            r.Height = (bounds.Height - 5 > 0) ? bounds.Height - 5 : 0;
            Canvas.SetLeft(r, Canvas.GetLeft(bounds) + 2.5);
            Canvas.SetTop(r, Canvas.GetTop(bounds) + 2.5);

            // The corners are rebuilt as top-left and bottom-right of the refitted rectangle,
            // replacing whatever order the command gave them.
            this.start = new Point(Canvas.GetLeft(r), Canvas.GetTop(r));
            this.end = new Point(Canvas.GetLeft(r) + r.Width, Canvas.GetTop(r) + r.Height);

            return res;
        }

        /// <summary>
        /// Only a 15 px band inside each edge of bounds counts. With 100 x 80 bounds at (0, 0), the
        /// point (7, 40) hits but (50, 40) does not.
        /// </summary>
        public override bool is_contain(double x, double y)
        {
            if (Canvas.GetTop(bounds) < y && Canvas.GetTop(bounds) + bounds.Height > y)
            {
                if (Canvas.GetLeft(bounds) < x && Canvas.GetLeft(bounds) + 15 > x) return true;
                if (Canvas.GetLeft(bounds) + bounds.Width - 15 < x && Canvas.GetLeft(bounds) + bounds.Width > x) return true;
            }

            if (Canvas.GetLeft(bounds) < x && Canvas.GetLeft(bounds) + bounds.Width > x)
            {
                if (Canvas.GetTop(bounds) < y && Canvas.GetTop(bounds) + 15 > y) return true;
                if (Canvas.GetTop(bounds) + bounds.Height - 15 < y && Canvas.GetTop(bounds) + bounds.Height > y) return true;
            }

            return false;
        }

        public override void set_bounds()
        {
            base.set_bounds();
            this.line.Clear();
            // The Rectangle is created only when no shape exists yet, so repeated set_bounds calls
            // don't stack duplicates on the canvas.
            if (shapes.Count == 0)
            {
                Rectangle r = new Rectangle();
                r.Stroke = Brushes.Black;
                r.StrokeThickness = dsize + 0.5;
                r.Width = bounds.Width - 5;
                r.Height = bounds.Height - 5;
                Canvas.SetLeft(r, Canvas.GetLeft(bounds) + 2.5);
                Canvas.SetTop(r, Canvas.GetTop(bounds) + 2.5);
                can.Children.Add(r);
                add_shape(r);
            }
        }
    }
}
