using System;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp2
{
    /// <summary>
    /// Sizes the page canvas from a PostScript file's header comments and clears whatever it showed
    /// before. A null path leaves it empty.
    /// </summary>
    class BplotEditor
    {
        private Canvas editor;
        private string ps_path;

        public Canvas Editor
        {
            get
            {
                return editor;
            }
            set
            {
                editor = value;
            }
        }


        public string Ps_path
        {
            get
            {
                return ps_path;
            }
            set
            {
                ps_path = value;
            }
        }
        public BplotEditor(Canvas canvas, string path)
        {
            Editor = canvas;
            Ps_path = path;
            Editor.Children.Clear();

            if (Ps_path == null)
            {
                return;
            }
            char[] delimiters = new char[] { ' ', '\t' };
            // This reads with the system default code page, while the bplot files use Shift-JIS.
            using (StreamReader sr = new StreamReader(Ps_path, Encoding.Default))
            {
                while (sr.Peek() >= 0)
                {
                    string[] splited = sr.ReadLine().Split(delimiters);
                    // A BoundingBox comment sets the canvas to its upper-right x and y values. Any
                    // line that is not recognised resets the size to A4 points (596 by 842), so
                    // the result depends on which line comes last.
                    if (string.Compare(splited[0], "%%BoundingBox:", true) == 0)
                    {
                        Editor.Width = int.Parse(splited[3]);
                        Editor.Height = int.Parse(splited[4]);
                    }
                    else if ((string.Compare(splited[0], "%%DocumentPaperSize:", true) == 0 && string.Compare(splited[1], "a4", true) == 0))
                    {
                        Editor.Width = 596;
                        Editor.Height = 842;
                        // On an A4 page it draws a border whose top-left corner is at (5, 68).
                        System.Windows.Shapes.Rectangle rect = new Rectangle();
                        rect.Height = 706;
                        rect.Width = 586;
                        rect.Stroke = System.Windows.Media.Brushes.Black;
                        rect.StrokeThickness = 2;
                        Canvas.SetTop(rect, 68);
                        Canvas.SetLeft(rect, 5);
                        editor.Children.Add(rect);
                    }
                    else
                    {
                        Editor.Width = 596;
                        Editor.Height = 842;
                    }
                }
            }
        }
    }
}
