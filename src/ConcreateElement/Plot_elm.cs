/*
 * Wraps an Ellipse as a single dot element that cannot be resized. Its bounds sit 5 px beyond the
 * ellipse on each side. A separately stored point, shifted by move_shape, is what get_bplot_str
 * writes out.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateElement
{
    class Plot_elm : Element
    {
        /// <summary>
        /// The point given to the constructor; it is independent of the ellipse's Left and Top.
        /// </summary>
        double x;
        double y;

        int dsize;

        public Plot_elm(Ellipse el, double x1, double y1, int dotsize, Canvas canvas) : base(canvas, dotsize)
        {
            add_shape(el);
            x = x1;
            y = y1;
            dsize = dotsize;
            canChangeSize = false;

            bounds.Width = el.Width + 10;
            bounds.Height = el.Height + 10;
            Canvas.SetLeft(bounds, Canvas.GetLeft(el) - 5);
            Canvas.SetTop(bounds, Canvas.GetTop(el) - 5);
        }

        public override void move_shape(int x, int y)
        {
            shapes.ForEach(s =>
            {
                Ellipse el = s as Ellipse;
                Canvas.SetLeft(el, Canvas.GetLeft(el) + x);
                Canvas.SetTop(el, Canvas.GetTop(el) + y);
                // This runs inside the loop, so the stored point shifts once for each registered
                // shape.
                this.x += x;
                this.y += y;
            });
        }

        public override string get_bplot_str()
        {
            string str = "";
            str += "dot " + dsize + "\r\n";
            double cx = PixcelToCmX(x) - 10.35;
            double cy = PixcelToCmY(y) - 12.53;

            // A single plot command with a fixed trailing value and no trailing line break.
            str += string.Format("plot {0:f2} {1:f2} 4", cx, cy);

            return str;
        }
    }
}
