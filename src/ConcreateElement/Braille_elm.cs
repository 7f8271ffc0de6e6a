/*
 * Groups a grid of dot ellipses into one canvas element that can be moved but not resized, and
 * writes it out as a single text command. The constructor registers every dot with the base
 * through add_shape and sizes the inherited bounds rectangle around them. move_shape then shifts
 * the dots and the stored position by the same offset, and get_bplot_str reads that position to
 * build a brl or kana line.
 */
using System;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Interop;

using System.Linq;
using WpfApp2.ConcreateElement;

namespace WpfApp2.ConcreateElement
{
    class Braille_elm : Element
    {
        string str;
        Ellipse[][] brailles;
        Point position;
        int flag;
        public Braille_elm(string s, Ellipse[][] b, double x, double y, int f, int dotsize, Canvas canvas)
            : base(canvas, dotsize)
        {
            str = s;
            brailles = b;
            position = new Point(x, y);
            flag = f;

            brailles.ToList().ForEach((b1) => {
                b1.ToList().ForEach((b2) =>
                {
                    add_shape(b2);
                });
            });
            // Each row's minimum is taken first, then the minimum over all rows, so an empty row
            // or an empty grid makes Min throw.
            double Left = brailles.ToList().Select(b1 => b1.ToList().Select(b2 => Canvas.GetLeft(b2)).Min()).Min();
            double Top = brailles.ToList().Select(b1 => b1.ToList().Select(b2 => Canvas.GetTop(b2)).Min()).Min();
            double Right = brailles.ToList().Select(b1 => b1.ToList().Select(b2 => Canvas.GetLeft(b2) + b2.Width).Max()).Max();
            double Bottom = brailles.ToList().Select(b1 => b1.ToList().Select(b2 => Canvas.GetTop(b2) + b2.Height).Max()).Max();
            // Adding 10 leaves a 5 px margin on each side: dots spanning x from 20 to 50 give a
            // bounds width of 40.
            bounds.Width = Right - Left + 10;
            bounds.Height = Bottom - Top + 10;
            // The bounds corner comes from the given position, not from the measured Left and Top,
            // and sits 5 px up and left of it.
            Canvas.SetLeft(bounds, position.X - 5);
            Canvas.SetTop(bounds, position.Y - 5);

            this.canChangeSize = false;
        }

        public override void move_shape(int x, int y)
        {
            brailles.ToList().ForEach((b1) => {
                b1.ToList().ForEach((b2) =>
                {
                    Canvas.SetLeft(b2, Canvas.GetLeft(b2) + x);
                    Canvas.SetTop(b2, Canvas.GetTop(b2) + y);
                });
            });

            this.position = new Point(position.X +x, position.Y + y);
        }

        public override string get_bplot_str()
        {
            string res = "";

            double Left = PixcelToCmX(position.X) - 10.35;
            // Only Y has 5 px added before conversion; after conversion both coordinates have the
            // same fixed offsets subtracted as the other elements.
            double Top = PixcelToCmY(position.Y + 5) - 12.53;

            // A flag of 1 writes brl; any other value writes kana.
            if (this.flag == 1)
            {
                res += String.Format("brl {0:f2} {1:f2} {2}", Left, Top, str);
            }
            else
            {
                res += String.Format("kana {0:f2} {1:f2} {2}", Left, Top, str);
            }

            return res;
        }
    }
}
