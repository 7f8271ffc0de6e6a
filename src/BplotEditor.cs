/*
 * Sets up a WPF canvas as the page for a PostScript file: it clears the canvas and, when a path is
 * given, sizes it from the file's header comments, drawing a fixed black border rectangle for each
 * A4 paper size comment.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp2
{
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
        /// <summary>
        /// With a null path the canvas is only cleared and keeps its earlier size.
        /// </summary>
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
            // The page starts as A4 points (596 by 842); a BoundingBox or A4 paper size comment
            // sets it, the later one winning.
            Editor.Width = 596;
            Editor.Height = 842;
            // The file is read with Encoding.Default, unlike the shift-jis script files, and
            // scanned to the end, so later header comments override earlier ones.
            using (StreamReader sr = new StreamReader(Ps_path, Encoding.Default))
            {
                while (sr.Peek() >= 0)
                {
                    string[] splited = sr.ReadLine().Split(delimiters);
                    // A BoundingBox comment sets the canvas to its upper-right x and y values; one
                    // without its four numbers, such as "%%BoundingBox: (atend)", is passed over.
                    if (string.Compare(splited[0], "%%BoundingBox:", true) == 0 && splited.Length >= 5 && int.TryParse(splited[3], out int right) && int.TryParse(splited[4], out int top))
                    {
                        Editor.Width = right;
                        Editor.Height = top;
                    }
                    else if ((string.Compare(splited[0], "%%DocumentPaperSize:", true) == 0 && string.Compare(splited[1], "a4", true) == 0))
                    {
                        Editor.Width = 596;
                        Editor.Height = 842;
                        System.Windows.Shapes.Rectangle rect = new Rectangle();
                        rect.Height = 706;
                        rect.Width = 586;
                        rect.Stroke = System.Windows.Media.Brushes.Black;
                        rect.StrokeThickness = 2;
                        Canvas.SetTop(rect, 68);
                        Canvas.SetLeft(rect, 5);
                        editor.Children.Add(rect);
                    }
                }
            }
        }
    }
}
