using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;


namespace WpfApp2
{

    /// <summary>
    /// BplotPsクラス（シミュレーションビューワー用）
    /// </summary>
    internal class BplotPs
    {
        private Canvas viewer;
        private string ps_path;

        public Canvas Viewer
        {
            get
            {
                return viewer;
            }
            set
            {
                viewer = value;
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
        /// コンストラクタ
        /// </summary>
        /// <param name="canvas">画像表示領域</param>
        /// <param name="path">パス</param>
        public BplotPs(Canvas canvas, string path)
        {
            Viewer = canvas;
            Ps_path = path;
            // The canvas is cleared first, so each construction shows only the file at Ps_path.
            Viewer.Children.Clear();
            // A null path leaves the viewer empty.
            if (Ps_path == null)
            {
                return;
            }
            SetupPs();
            Plot();
            // Font runs after Plot so the text blocks are added later and are drawn over the dots.
            Font();
        }

        /// <summary>
        /// 点訳に合わせた用紙サイズを求める。
        /// </summary>
        public void SetupPs()
        {
            if (Ps_path == null)
            {
                return;
            }

            char[] sep = { ' ', '\t' };                       // delimiter of the psfile 


            // The size is 596 by 842 unless a BoundingBox or an A4 paper size line sets it; when
            // both are there, the later line wins.
            Viewer.Width = 596;
            Viewer.Height = 842;
            using (StreamReader sr_ps = new StreamReader(Ps_path, Encoding.Default))
            {
                while (sr_ps.Peek() >= 0)
                {
                    string[] block = sr_ps.ReadLine().Split(sep);
                    // The match ignores case. A BoundingBox line without its four numbers, such as
                    // the deferred "%%BoundingBox: (atend)", is passed over.
                    if (String.Compare(block[0], "%%BoundingBox:", true) == 0 && block.Length >= 5 && Int32.TryParse(block[3], out int right) && Int32.TryParse(block[4], out int top))
                    { // read BoundingBox
                        // Fields 3 and 4 of the BoundingBox line are its upper right corner, so
                        // the canvas takes that width and height.
                        Viewer.Width = right;
                        Viewer.Height = top;
                    }
                    else if (String.Compare(block[0], "%%DocumentPaperSize:", true) == 0 && String.Compare(block[1], "a4", true) == 0)
                    { // read papersize
                        Viewer.Width = 596;
                        Viewer.Height = 842;
                    }
                }
            }
        }

        /// <summary>
        /// ドット結果をビューワーに表示する。
        /// </summary>
        public void Plot()
        {
            char[] sep = { ' ', '\t' };                       // delimiter of the psfile 

            using (StreamReader sr_ps = new StreamReader(Ps_path, Encoding.Default))
            {
                while (sr_ps.Peek() >= 0)
                {
                    string[] block = sr_ps.ReadLine().Split(sep);
                    // Only lines of exactly eight fields ending in "arc fill stroke" are taken as
                    // dots. Extra spaces create empty fields, and then the line is skipped.
                    if (block.Length == 8 && block[5]=="arc" && block[6]=="fill" && block[7]=="stroke")
                    { // read point
                        // The radius plus 2 is used as the dot's width, and the dot is centred on
                        // the point. For example, a radius of 3 gives a 5 wide ellipse.
                        int width = Int32.Parse(block[2])+2;
                        int x = Int32.Parse(block[0]);
                        int y = Int32.Parse(block[1]);
                        int tmp_x = x - width / 2;
                        // PostScript y grows upward and canvas y grows downward, so y is measured
                        // down from the canvas height. Half the width is subtracted to get the top
                        // edge. This relies on SetupPs having set Viewer.Height already.
                        int tmp_y = (int)Viewer.Height - y - width / 2;
                        Ellipse ellipse = new Ellipse();

                        ellipse.Fill = Brushes.Black;
                        ellipse.StrokeThickness = 1;
                        ellipse.Stroke = Brushes.Black;
                        ellipse.Width = width;
                        ellipse.Height = width;
                        ellipse.Margin = new Thickness(tmp_x, tmp_y, 0, 0);

                        Viewer.Children.Add(ellipse);
                    }
                }
            }
        }

        /// <summary>
        /// 生成した文字をビューワーに表示する。
        /// </summary>
        public void Font()
        {
            string str_tmp = string.Empty;            // 表示文字列

            char[] sep = { ' ', '\t' };              // delimiter of the psfile 
            int font_size = 0;


            bool _flag;
            using (StreamReader sr_ps = new StreamReader(Ps_path, Encoding.Default))
            {

                while (sr_ps.Peek() >= 0)
                {
                    _flag=false;
                    string[] block = sr_ps.ReadLine().Split(sep);

                    int x = 0, y = 0;
                    // A font is recognised by a two-field "findfont" line. The three lines after
                    // it are read in order as scalefont, position and the hex string. If the file
                    // ends early, or a line has the wrong shape, _flag is cleared and nothing is
                    // drawn.
                    if (block.Length == 2 && block[1] == "findfont") // read font
                    {
                        // The string returned by Remove is discarded, so block[0] stays as it was.
                        block[0].Remove(0, 1);
                        _flag = true;
                    }

                    if (sr_ps.Peek() >= 0 && _flag == true)
                    {
                        block = sr_ps.ReadLine().Split(sep);  // read scalefont
                        // When the scalefont line does not have three fields, font_size keeps the
                        // size from an earlier text.
                        if (block.Length == 3)
                        {
                            font_size = Int32.Parse(block[0]);
                        }
                    }
                    else
                    {
                        _flag = false;
                    }

                    if (sr_ps.Peek() >= 0 && _flag == true)
                    {
                        block = sr_ps.ReadLine().Split(sep);  // read dot
                        if (block.Length == 3)
                        {
                            x = Int32.Parse(block[0]);
                            // The text is placed with its top edge at the baseline y moved up by
                            // the font size plus 2. For example, with height 842, y 100 and size
                            // 10, the top is at 730.
                            y = (int)Viewer.Height - Int32.Parse(block[1]) - font_size - 2;
                        }
                    }
                    else
                    {
                        _flag = false;
                    }

                    if (sr_ps.Peek() >= 0 && _flag == true)
                    {
                        block = sr_ps.ReadLine().Split(sep);

                        List<string> tmp_ = new List<string>(block);
                        // List.Remove deletes only the first matching token, so "<" and ">" must
                        // each appear once as separate fields for only hex digits to remain.
                        tmp_.Remove("<");
                        tmp_.Remove(">");
                        tmp_.Remove("show");
                        tmp_.Remove("stroke");

                        string[] jis_tmp = tmp_.ToArray();

                        str_tmp = ShiftJIStoStr(jis_tmp);  // string

                        if (str_tmp == null)
                        {
                            _flag = false;
                        }
                    }
                    else
                    {
                        _flag = false;
                    }

                    if (_flag == true)
                    { // write the Shift-JIS string

                        TextBlock textblock = new TextBlock();
                        textblock.Text = str_tmp;
                        textblock.FontSize = font_size;
                        textblock.Foreground = Brushes.Black;
                        textblock.Margin = new Thickness(x, y, 0, 0);
                        textblock.FontWeight = FontWeights.Bold;

                        Viewer.Children.Add(textblock);

                    }
                }
            }
        }

        /// <summary>
        /// シフトJISコードを文字列へ変更する。
        /// </summary>
        /// <param name="jiscode">JISコード</param>
        /// <returns>文字列</returns>
        private string ShiftJIStoStr(string[] jiscode)
        {
            string jiscode_tmp = string.Empty;            // JIS
            byte[] bytestr;                               // jiscode_tmp
            List<byte> lstbyte_tmp;
            string str_tmp = string.Empty;                // strJIS

            if (jiscode == null)
            {
                return null;
            }

            foreach (string tmp in jiscode)
            {
                jiscode_tmp += tmp;
            }

            lstbyte_tmp = new List<byte>();
            // Each pair of characters becomes one byte, and a trailing odd character is dropped.
            // For example, "82A0" gives the bytes 0x82 and 0xA0. Convert.ToByte throws on a pair
            // that is not hex.
            for (int i = 0; i < jiscode_tmp.Length / 2; i++)
            {
                lstbyte_tmp.Add(Convert.ToByte(jiscode_tmp.Substring(i * 2, 2), 16));
            }

            bytestr = lstbyte_tmp.ToArray();
            // The bytes are decoded as Shift_JIS, matching the string that the plot writes.
            str_tmp = Encoding.GetEncoding("Shift_JIS").GetString(bytestr);


            return str_tmp;
        }
    }
}
