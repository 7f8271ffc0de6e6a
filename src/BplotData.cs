/*
 * Keeps one shift-jis plot script in memory and in working copies under a tmp folder beside the
 * executable, and turns it into canvas figures and back. A constructor, Open_bplot or
 * Create_newfile fills the tmp files, Bplot_contents and Bplot_str_orign. BplotConnect then
 * normalizes the text and, in parse, writes a parse file whose line ranges index into
 * Bplot_str_orign to build Figure objects, while shapes the user draws become Element objects in
 * elements. Update_bplot_str splices figure and element text back into Bplot_str_orign, so it must
 * run against the same lines parse read; Save_bplot_str and Compare_file track unsaved edits
 * through a second tmp copy.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using WpfApp2.ConcreateElement;

namespace WpfApp2
{
    /// <summary>
    /// Raises PropertyChanged when Bplot_contents is set, so a bound text view follows text rebuilt
    /// or saved here.
    /// </summary>
    internal class BplotData : INotifyPropertyChanged
    {
        /// <summary>
        /// Full path of the user's script; null for an untitled script, in which case
        /// Save_bplot_str writes only the tmp copies.
        /// </summary>
        string __bplot_file_path;
        public string Bplot_file_path
        {
            get
            {
                return __bplot_file_path;
            }
            set
            {
                __bplot_file_path = value;
            }
        }

        string __bplot_contents;
        public string Bplot_contents
        {
            get
            {
                return __bplot_contents;
            }
            set
            {
                __bplot_contents = value;
                // Notifies on every assignment, even when the text is unchanged.
                this.OnPropertyChanged("Bplot_contents");
            }
        }

        /// <summary>
        /// Within this class the three flags are only set: Changed_bplot_str is cleared by writes
        /// and saves, Tmp_flag becomes true when an untitled script is created and false after
        /// opening or saving, and Saved_flag is set true on every load and save.
        /// </summary>
        public bool Changed_bplot_str { get; set; }
        public bool Tmp_flag { get; set; }
        public bool Saved_flag { get; set; }

        /// <summary>
        /// Lines of the script as last written to disk by this class; the 1-based start and end
        /// lines that parse gives each Figure index into this array, and Update_bplot_str copies
        /// the untouched lines from it.
        /// </summary>
        private string[] Bplot_str_orign { get; set; }

        /// <summary>
        /// Full path of the tmp folder under the application's base directory; every working file
        /// below lives in it.
        /// </summary>
        public string Dir { get; private set; }

        /// <summary>
        /// Working copy that BplotConnect reads; Write_bplot_str puts the edited text here before
        /// parsing.
        /// </summary>
        public string Bplot_path { get; private set; }

        public string Out_path { get; private set; }

        public string Ps_path { get; private set; }

        /// <summary>
        /// Holds the text as last loaded or saved; Compare_file checks Bplot_contents against it.
        /// </summary>
        public string Compare_Bplot_path { get; private set; }

        /// <summary>
        /// Output of BplotConnect.Create_parse_file, read line by line by parse.
        /// </summary>
        public string Parse_path { get; private set; }

        /// <summary>
        /// Where the text normalized by BplotConnect.Create_standard_file is read from after that
        /// call runs.
        /// </summary>
        public string Std_path { get; private set; }

        /// <summary>
        /// Loads the script at path: clears the tmp folder, passes the text through
        /// BplotConnect.Create_standard_file and stores the normalized text in both tmp copies,
        /// Bplot_contents and Bplot_str_orign.
        /// </summary>
        public BplotData(string path)
        {
            Saved_flag = true;

            Changed_bplot_str = false;
            Tmp_flag = false;

            // Made absolute before it is stored, so later saves keep writing to the same file even
            // if the current directory changes.
            path = System.IO.Path.GetFullPath(path);
            Dir = AppDomain.CurrentDomain.BaseDirectory + "tmp";
            // Deletes only these six working files, matched case-insensitively, and leaves any
            // other file in the folder; the non-short-circuit | gives the same result as || here.
            if (Directory.Exists(Dir))
            {
                var dirinfo = new DirectoryInfo(Dir);
                foreach (FileInfo f in dirinfo.GetFiles())
                {
                    if (string.Compare(f.Name, "tmp.bpl", true) == 0 | string.Compare(f.Name, "tmp1.bpl", true) == 0 | string.Compare(f.Name, "tmp.ps", true) == 0 | string.Compare(f.Name, "tmp.txt", true) == 0 | string.Compare(f.Name, "tmp.out", true) == 0 | string.Compare(f.Name, "tmp.bpx", true) == 0)
                    {
                        f.Delete();
                    }
                }
                Dir = System.IO.Path.GetFullPath(Dir);
            }
            else
            {
                Dir = System.IO.Path.GetFullPath(Dir);
                Directory.CreateDirectory(Dir);
            }

            // The deletion above compares names case-insensitively, so tmp.BPL here is the file it
            // treats as tmp.bpl.
            Bplot_path = Dir + @"\" + "tmp" + ".BPL";
            Compare_Bplot_path = Dir + @"\" + "tmp" + "1.BPL";
            Ps_path = Dir + @"\" + "tmp" + ".ps";
            Parse_path = Dir + @"\" + "tmp" + ".txt";
            Out_path = Dir + @"\" + "tmp" + ".out";
            Std_path = Dir + @"\" + "tmp" + ".bpx";

            Bplot_file_path = path;
            string info;
            using (StreamReader sr1 = new StreamReader(path, Encoding.GetEncoding("shift-jis")))
            {
                info = sr1.ReadToEnd();
            }
            // TrimEnd(null) strips trailing white space, including final line breaks, so the files
            // written from this text do not end with a newline.
            info = info.TrimEnd(null);

            // The raw text must be in Bplot_path before Create_standard_file runs, because that
            // call is given Bplot_path and its output is then read from Std_path.
            Sw_str(Bplot_path, info);
            BplotConnect.Create_standard_file(Bplot_path);
            using (StreamReader sr1 = new StreamReader(Std_path, Encoding.GetEncoding("shift-jis")))
            {
                info = sr1.ReadToEnd();
            }
            info = info.TrimEnd(null);
            // Both copies then hold the same normalized text, so Compare_file reports no edits
            // until Bplot_contents changes.
            Sw_str(Bplot_path, info);
            Sw_str(Compare_Bplot_path, info);

            // Read back from the file rather than taken from info, so both fields match what was
            // written; ReadAllLines splits on any line break.
            Bplot_contents = File.ReadAllText(Bplot_path, Encoding.GetEncoding("shift-jis"));
            Bplot_str_orign = File.ReadAllLines(Bplot_path, Encoding.GetEncoding("shift-jis"));
        }

        /// <summary>
        /// Starts an untitled script from the embedded resource /Resources/bplot.BPL; unlike the
        /// path constructor, the text is not trimmed or passed through Create_standard_file, and
        /// Bplot_file_path stays null.
        /// </summary>
        public BplotData()
        {
            Saved_flag = true;

            Changed_bplot_str = false;
            Tmp_flag = true;

            Dir = AppDomain.CurrentDomain.BaseDirectory + "tmp";
            if (Directory.Exists(Dir))
            {
                var dirinfo = new DirectoryInfo(Dir);
                foreach (FileInfo f in dirinfo.GetFiles())
                {
                    if (string.Compare(f.Name, "tmp.bpl", true) == 0 | string.Compare(f.Name, "tmp1.bpl", true) == 0 | string.Compare(f.Name, "tmp.ps", true) == 0 | string.Compare(f.Name, "tmp.txt", true) == 0 | string.Compare(f.Name, "tmp.out", true) == 0 | string.Compare(f.Name, "tmp.bpx", true) == 0)
                    {
                        f.Delete();
                    }
                }
                Dir = System.IO.Path.GetFullPath(Dir);
            }
            else
            {
                Dir = System.IO.Path.GetFullPath(Dir);
                Directory.CreateDirectory(Dir);
            }

            Bplot_path = Dir + @"\" + "tmp" + ".BPL";
            Compare_Bplot_path = Dir + @"\" + "tmp" + "1.BPL";
            Ps_path = Dir + @"\" + "tmp" + ".ps";
            Parse_path = Dir + @"\" + "tmp" + ".txt";
            Out_path = Dir + @"\" + "tmp" + ".out";
            Std_path = Dir + @"\" + "tmp" + ".bpx";

            var resourceStream = Application.GetResourceStream(new Uri("/Resources/bplot.BPL", UriKind.Relative));
            // The resource is decoded with the reader's default encoding, UTF-8 unless a byte
            // order mark says otherwise, and then written out as shift-jis.
            StreamReader AvReader = new StreamReader(resourceStream.Stream);
            string info = AvReader.ReadToEnd();
            AvReader.Close();

            Sw_str(Bplot_path, info);
            Sw_str(Compare_Bplot_path, info);

            Bplot_contents = File.ReadAllText(Bplot_path, Encoding.GetEncoding("shift-jis"));
            Bplot_str_orign = File.ReadAllLines(Bplot_path, Encoding.GetEncoding("shift-jis"));
        }

        /// <summary>
        /// Resets this instance to a new untitled script, like the parameterless constructor, and
        /// takes the figures and elements of the old script off the canvas.
        /// Bplot_file_path is set to null, so Save_bplot_str will write only the tmp copies until a
        /// path is given.
        /// </summary>
        public void Create_newfile()
        {
            Saved_flag = true;

            Changed_bplot_str = false;
            Tmp_flag = true;

            Dir = AppDomain.CurrentDomain.BaseDirectory + "tmp";
            if (Directory.Exists(Dir))
            {
                var dirinfo = new DirectoryInfo(Dir);
                foreach (FileInfo f in dirinfo.GetFiles())
                {
                    // This list leaves out tmp.bpx, and Std_path is not reassigned below, so both
                    // keep what an earlier load left.
                    if (string.Compare(f.Name, "tmp.bpl", true) == 0 | string.Compare(f.Name, "tmp1.bpl", true) == 0 | string.Compare(f.Name, "tmp.ps", true) == 0 | string.Compare(f.Name, "tmp.txt", true) == 0 | string.Compare(f.Name, "tmp.out", true) == 0)
                    {
                        f.Delete();
                    }
                }
                Dir = System.IO.Path.GetFullPath(Dir);
            }
            else
            {
                Dir = System.IO.Path.GetFullPath(Dir);
                Directory.CreateDirectory(Dir);
            }
            Bplot_file_path = null;

            Bplot_path = Dir + @"\" + "tmp" + ".BPL";
            Compare_Bplot_path = Dir + @"\" + "tmp" + "1.BPL";
            Ps_path = Dir + @"\" + "tmp" + ".ps";
            Parse_path = Dir + @"\" + "tmp" + ".txt";
            Out_path = Dir + @"\" + "tmp" + ".out";

            var resourceStream = Application.GetResourceStream(new Uri("/Resources/bplot.BPL", UriKind.Relative));
            StreamReader AvReader = new StreamReader(resourceStream.Stream);
            string info = AvReader.ReadToEnd();
            AvReader.Close();

            Sw_str(Bplot_path, info);
            Sw_str(Compare_Bplot_path, info);

            Bplot_contents = File.ReadAllText(Bplot_path, Encoding.GetEncoding("shift-jis"));
            Bplot_str_orign = File.ReadAllLines(Bplot_path, Encoding.GetEncoding("shift-jis"));

            // Each figure's and element's removeShapes runs on a copy of the collection before
            // both collections are emptied, since afterwards no reference to them remains here.
            figures.ToList().ForEach(f => f.removeShapes());
            elements.ToList().ForEach(e => e.removeShapes());
            figures.Clear();
            elements.Clear();
        }

        /// <summary>
        /// Puts the edited text into Bplot_path, the file parse reads, and reloads Bplot_str_orign
        /// from it so figure line numbers from the next parse index the same lines. The user's file
        /// and Compare_Bplot_path are not touched, so Compare_file still sees the edit as unsaved.
        /// </summary>
        public void Write_bplot_str()
        {
            Sw_str(Bplot_path, this.Bplot_contents);
            Bplot_str_orign = File.ReadAllLines(Bplot_path, Encoding.GetEncoding("shift-jis"));
            this.Changed_bplot_str = false;
        }

        /// <summary>
        /// Overwrites the whole file, since append is false, in shift-jis and always returns true;
        /// any IO error is thrown, not returned.
        /// </summary>
        public bool Sw_str(string path, string str)
        {
            StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("shift-jis"));

            sw.Write(str);

            sw.Close();
            return true;
        }

        /// <summary>
        /// Saves the script and marks it unchanged. With a known path the text is first stripped by
        /// SaveAjust_bplot_str and stored back into Bplot_contents, which notifies the view; for an
        /// untitled script nothing is written outside the tmp folder and Bplot_str_orign is left as
        /// it was.
        /// </summary>
        public void Save_bplot_str()
        {
            Saved_flag = true;

            Changed_bplot_str = false;
            Tmp_flag = false;

            if (Bplot_file_path != null)
            {
                Bplot_contents = SaveAjust_bplot_str(Bplot_contents);
                Sw_str(Bplot_file_path, Bplot_contents);
                Bplot_str_orign = File.ReadAllLines(Bplot_file_path, Encoding.GetEncoding("shift-jis"));
            }

            // Both tmp copies get the saved text, so Compare_file returns true right after a save.
            Sw_str(Bplot_path, this.Bplot_contents);
            Sw_str(Compare_Bplot_path, this.Bplot_contents);
        }

        /// <summary>
        /// Loads another file into this instance, using the same steps as the path constructor, and
        /// takes the figures and elements off the canvas and clears them.
        /// </summary>
        public void Open_bplot(string path)
        {
            Saved_flag = true;

            Changed_bplot_str = false;
            Tmp_flag = false;

            Dir = AppDomain.CurrentDomain.BaseDirectory + "tmp";
            if (Directory.Exists(Dir))
            {
                var dirinfo = new DirectoryInfo(Dir);
                foreach (FileInfo f in dirinfo.GetFiles())
                {
                    if (string.Compare(f.Name, "tmp.bpl", true) == 0 | string.Compare(f.Name, "tmp1.bpl", true) == 0 | string.Compare(f.Name, "tmp.ps", true) == 0 | string.Compare(f.Name, "tmp.txt", true) == 0 | string.Compare(f.Name, "tmp.out", true) == 0 | string.Compare(f.Name, "tmp.bpx", true) == 0)
                    {
                        f.Delete();
                    }
                }
                Dir = System.IO.Path.GetFullPath(Dir);
            }
            else
            {
                Dir = System.IO.Path.GetFullPath(Dir);
                Directory.CreateDirectory(Dir);
            }

            Bplot_path = Dir + @"\" + "tmp" + ".BPL";
            Compare_Bplot_path = Dir + @"\" + "tmp" + "1.BPL";
            Ps_path = Dir + @"\" + "tmp" + ".ps";
            Parse_path = Dir + @"\" + "tmp" + ".txt";
            Out_path = Dir + @"\" + "tmp" + ".out";
            Std_path = Dir + @"\" + "tmp" + ".bpx";

            Bplot_file_path = System.IO.Path.GetFullPath(path);
            string info = "";
            using (StreamReader sr1 = new StreamReader(Bplot_file_path, Encoding.GetEncoding("shift-jis")))
            {
                info = sr1.ReadToEnd();
            }
            info = info.TrimEnd(null);

            Sw_str(Bplot_path, info);
            BplotConnect.Create_standard_file(Bplot_path);
            using (StreamReader sr1 = new StreamReader(Std_path, Encoding.GetEncoding("shift-jis")))
            {
                info = sr1.ReadToEnd();
            }
            info = info.TrimEnd(null);
            Sw_str(Bplot_path, info);
            Sw_str(Compare_Bplot_path, info);

            Bplot_contents = File.ReadAllText(Bplot_path, Encoding.GetEncoding("shift-jis"));
            Bplot_str_orign = File.ReadAllLines(Bplot_path, Encoding.GetEncoding("shift-jis"));

            figures.ToList().ForEach(f => f.removeShapes());
            elements.ToList().ForEach(e => e.removeShapes());
            figures.Clear();
            elements.Clear();
        }

        /// <summary>
        /// Puts the a4 header first and moves coordinates by the offset the comment below
        /// describes, unless the text already starts with exactly those two header lines, in which
        /// case it is returned unchanged. Lines are split only on CRLF and lines[1] is read
        /// unguarded, so the input must hold at least one CRLF.
        /// </summary>
        public string Origin_str(string str)
        {
            string fixed_str = "";
            List<string> lines = str.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            int i = 0;
            if ((lines[0].Equals("a4") && lines[1].Equals("origin -10.35 -12.53 1 1")))
            {
                fixed_str = string.Copy(str);
            }
            else
            {
                // Drops every line whose first non-blank text starts with a4, not only the exact
                // header, before the two header lines are put back in front.
                lines.RemoveAll(line => System.Text.RegularExpressions.Regex.IsMatch(line, @"^(\s*(a4))"));
                lines.Insert(0, "origin -10.35 -12.53 1 1");
                lines.Insert(0, "a4");
                //光学式問題　左上原点から原点まで 10.35mm下がって 12.53mm右にあるため調整
                lines.ForEach(line =>
                {
                    // Only lines with three or more tokens that are not // comments or origin
                    // lines are moved, so the inserted header is left alone. Example: cmd 0 0
                    // becomes cmd 10.35 12.53. Tokens two and three go through double.Parse and
                    // ToString in the current culture, so they must be numbers; the line is
                    // rejoined with single spaces.
                    var splited = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (splited.Length >= 3 &&
                    !System.Text.RegularExpressions.Regex.IsMatch(line, @"^(\s*(//))") &&
                    !System.Text.RegularExpressions.Regex.IsMatch(line, @"^(\s*(origin))"))
                    {
                        splited[1] = string.Format((double.Parse(splited[1]) + 10.35).ToString());
                        splited[2] = string.Format((double.Parse(splited[2]) + 12.53).ToString());
                        line = String.Join(" ", splited);
                    }
                    // Every line but the last gets a CRLF, so the result gains no trailing
                    // newline.
                    if (lines.Count - 1 != i)
                    {
                        fixed_str += line + "\r\n";
                    }
                    else if (lines.Count - 1 == i)
                    {
                        fixed_str += line;
                    }

                    i++;
                });
            }
            return fixed_str;
        }

        /// <summary>
        /// True when the current text matches the copy last loaded or saved, both with trailing
        /// white space trimmed; the comparison is exact and ordinal, so a changed line break or
        /// letter case counts as an edit.
        /// </summary>
        public bool Compare_file()
        {
            string info = "";
            using (StreamReader sr1 = new StreamReader(Compare_Bplot_path, Encoding.GetEncoding("shift-jis")))
            {
                info = sr1.ReadToEnd();
            }
            info = info.TrimEnd(null);
            if (Bplot_contents.TrimEnd(null) == info)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the script from Bplot_str_orign, replacing each figure's original line range
        /// with its current text and inserting element text before the last ff line. arr_n is the
        /// 1-based number of the next original line not yet copied; figures must be in ascending,
        /// non-overlapping startline order, as parse adds them.
        /// </summary>
        public void Update_bplot_str()
        {
            int arr_n = 1;
            string str = "";
            string[] lines_arr = this.Bplot_str_orign;
            var figures_list = this.figures.ToList();
            int end_ff = -1;
            figures_list.ForEach(f =>
            {
                for (int i = f.startline; arr_n < i; arr_n++)
                {
                    str += lines_arr[arr_n - 1] + "\r\n";
                }
                if (!f.deleted)
                {
                    str += f.get_bplot_str() + "\r\n";
                }
                arr_n = f.endline + 1;
            });

            for (int i = lines_arr.Count() - 1; i >= 0; i--)
            {
                if (lines_arr[i].StartsWith("ff"))
                {
                    end_ff = i;
                    break;
                }
            }
            if (end_ff == -1)
            {
                end_ff = lines_arr.Count() - 1;
            }

            for (int i = arr_n; i < end_ff + 1; i++)
            {
                str += lines_arr[i - 1] + "\r\n";
            }

            // Elements go in the order they were added; deleted ones are skipped.
            var elements_list = this.elements.ToList();
            elements_list.ForEach(e =>
            {
                if (!e.deleted)
                {
                    str += e.get_bplot_str() + "\r\n";
                }
            });

            // Copies the ff line and everything after it, the last line without a CRLF.
            for (int i = end_ff + 1; i <= lines_arr.Count(); i++)
            {
                if (i == lines_arr.Count())
                {
                    str += lines_arr[i - 1];
                }
                else
                {
                    str += lines_arr[i - 1] + "\r\n";
                }
            }

            // Redundant dot lines left by the splice are removed before the text reaches the view.
            str = Ajust_bplot_str(str);
            Bplot_contents = str;
            this.OnPropertyChanged("bplot_contents");
        }

        /// <summary>
        /// Removes redundant dot lines in two passes. The forward pass drops a dot line repeating
        /// the size of an earlier dot line; blank or indented lines keep that size, other lines
        /// reset it. A dot line of another size is kept but does not change the size compared
        /// against, so dot 2, dot 3, dot 2 keeps only the first two. Each dot line needs a numeric
        /// second token. If the last line is dropped, the text ends with the CRLF of the line
        /// before it.
        /// </summary>
        public string Ajust_bplot_str(string str)
        {
            string ajust_str = "";
            List<string> lines_list = str.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            char[] delimiters = new char[] { ' ', '\t' };
            int currentdotsize = -1;
            bool skip = false;
            bool ff_flag = false;
            bool dot_flag = false;

            int i = 0;
            lines_list.ForEach(line =>
            {
                skip = false;
                string[] splited = line.Split(delimiters);
                if (splited[0] == "dot" && currentdotsize < 0)
                {
                    currentdotsize = int.Parse(splited[1]);
                    skip = false;
                }
                else if (splited[0] == "dot" && currentdotsize >= 0)
                {
                    if (int.Parse(splited[1]) == currentdotsize)
                    {
                        skip = true;
                    }

                }
                else if (splited[0] == "")
                {
                    skip = false;
                }
                else
                {
                    currentdotsize = -1;
                    skip = false;
                }

                if (lines_list.Count - 1 != i && !skip)
                {
                    ajust_str += line + "\r\n";
                }
                else if (lines_list.Count - 1 == i && !skip)
                {
                    ajust_str += line;
                }

                i++;
            });
            // The text is reversed line by line so the next pass meets, for each run of dot lines,
            // the line that follows it first.
            lines_list = ajust_str.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            lines_list.Reverse();
            string[] lines_arr = lines_list.ToArray();
            ajust_str = string.Join("\r\n", lines_arr);


            lines_list = ajust_str.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            ajust_str = "";
            i = 0;
            // In reverse order, dot lines directly after an ff are dropped, and in any other run
            // of dot lines only the first is kept, which is the last one in the original order;
            // any other line, blank ones included, ends the run. Example: dot 1, dot 2, ff becomes
            // ff, and dot 1, dot 2, cmd becomes dot 2, cmd.
            lines_list.ForEach(line =>
            {
                skip = false;
                string[] splited = line.Split(delimiters);
                if (splited[0].Equals("ff") && !ff_flag)
                {
                    ff_flag = true;
                    skip = false;
                }
                else if (splited[0].Equals("dot") & ff_flag)
                {
                    skip = true;
                }
                else if (splited[0].Equals("dot"))
                {
                    if (dot_flag)
                    {
                        skip = true;
                    }
                    else
                    {
                        dot_flag = true;
                    }
                }
                else
                {
                    ff_flag = false;
                    dot_flag = false;
                }

                if (lines_list.Count - 1 != i && !skip)
                {
                    ajust_str += line + "\r\n";
                }
                else if (lines_list.Count - 1 == i && !skip)
                {
                    ajust_str += line;
                }
                i++;
            });
            // Reversing again restores the original order.
            lines_list = ajust_str.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            lines_list.Reverse();
            ajust_str = "";
            lines_arr = lines_list.ToArray();
            ajust_str = string.Join("\r\n", lines_arr);


            return ajust_str;
        }

        /// <summary>
        /// Prepares text for writing to the user's file: drops dot lines that repeat the last dot
        /// size and removes //0 markers. Unlike Ajust_bplot_str, other lines do not reset the dot
        /// size, and only lines of exactly two tokens count, so dot 2, cmd, dot 2 loses the second
        /// dot 2.
        /// </summary>
        public string SaveAjust_bplot_str(string str)
        {
            int currentdotsize = -1;

            string ajust_str = "";
            List<string> lines_list = str.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            char[] delimiters = new char[] { ' ', '\t' };
            bool skip = false;

            int i = 0;
            lines_list.ForEach(line =>
            {
                skip = false;
                string[] splited = line.Split(delimiters);
                if (splited.Length == 2)
                {
                    if (splited[0] == "dot" && currentdotsize != int.Parse(splited[1]))
                    {
                        currentdotsize = int.Parse(splited[1]);
                    }
                    else if (splited[0] == "dot" && currentdotsize == int.Parse(splited[1]))
                    {
                        skip = true;
                    }
                }

                // A line that starts with //0 is dropped whole; elsewhere //0 and what follows it
                // up to, not including, the next backslash or the line end are cut out. Example:
                // cmd 1 2//0abc\x becomes cmd 1 2\x. Scanning continues in the shortened line.
                for (int j = 0; j < line.Length; j++)
                {
                    if (line[j].Equals('/'))
                    {
                        if (j + 1 < line.Length && line[j + 1].Equals('/'))
                        {
                            if (j + 2 < line.Length && line[j + 2].Equals('0'))
                            {
                                if (j == 0)
                                {
                                    skip = true;
                                    break;
                                }
                                int k = 2;
                                while (j + k < line.Length)
                                {
                                    if (line[j + k].Equals('\\'))
                                    {
                                        break;
                                    }
                                    k++;
                                }
                                line = line.Remove(j, k);
                            }
                        }
                    }
                }
                if (lines_list.Count - 1 != i && !skip)
                {
                    ajust_str += line + "\r\n";
                }
                else if (lines_list.Count - 1 == i && !skip)
                {
                    ajust_str += line;
                }

                i++;
            });

            return ajust_str;
        }

        /// <summary>
        /// Shapes the user adds through the add_ methods; created on first read, so the getter
        /// never returns null. Update_bplot_str writes them before the last ff line.
        /// </summary>
        private ObservableCollection<Element> __elements;
        public ObservableCollection<Element> elements
        {
            get
            {
                if (this.__elements == null)
                {
                    this.__elements = new ObservableCollection<Element>();
                }
                return this.__elements;
            }
        }

        /// <summary>
        /// Figures built by parse from the parse file, in its order; Update_bplot_str expects that
        /// order to follow startline.
        /// </summary>
        private ObservableCollection<Figure> __figures;
        public ObservableCollection<Figure> figures
        {
            get
            {
                if (this.__figures == null)
                {
                    this.__figures = new ObservableCollection<Figure>();
                }
                return this.__figures;
            }
        }

        /// <summary>
        /// Replaces all figures and elements with ones read from the parse output for Bplot_path.
        /// The parse runs on the tmp copy, so edits count only after Write_bplot_str; a nonzero
        /// exit code shows the parser's error text in a message box and returns with both
        /// collections empty.
        /// </summary>
        public void parse(Canvas canvas)
        {
            int dotsize = 1;
            var temp = elements.ToList();
            temp.ForEach(e =>
            {
                e.removeShapes();
            });

            var fig_temp = figures.ToList();
            fig_temp.ForEach(f =>
            {
                f.removeShapes();
            });

            elements.Clear();
            figures.Clear();

            ProcessState ps = BplotConnect.Create_parse_file(Bplot_path);
            if (ps.ExitCode != 0)
            {
                System.Windows.MessageBox.Show(ps.StandardError, "パースエラー", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // The parse file as read here: line:D-S-E opens a figure with dot size D over 1-based
            // script lines S to E; window and final_window lines add nothing; other lines after a
            // figure are semicolon-separated points x,y with an optional third number. Lines
            // before the first line: entry are ignored.
            string[] lines = File.ReadAllLines(Parse_path, Encoding.GetEncoding("shift-jis"));
            Figure fig = null;
            foreach (string line in lines)
            {
                if (line.StartsWith("line:"))
                {
                    string[] figureInfo = line.Split(new char[] { ':' })[1].Split(new char[] { '-' });
                    dotsize = int.Parse(figureInfo[0]);
                    int startLine = int.Parse(figureInfo[1]);
                    int endLine = int.Parse(figureInfo[2]);
                    fig = Figure.GetInstance(canvas, Bplot_str_orign.Skip<string>(startLine - 1).Take(endLine - startLine + 1).ToArray(), startLine, endLine, dotsize);
                    this.figures.Add(fig);
                }
                else if (line.StartsWith("window"))
                {
                    string[] info = line.Split(new char[] { ':' })[1].Split(new char[] { ',' });
                }
                else if (!line.StartsWith("final_window:") && fig != null)
                {
                    string[] points = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (points.Length != 0)
                    {
                        if (points.Length == 1)
                        {
                            foreach (string point_str in points)
                            {
                                string[] point_splited = point_str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                // Y is flipped with canvas.Height, so the parser's y grows upward
                                // and the canvas must already have a height, as BplotEditor sets.
                                // A lone point is drawn with size dotsize + 2.
                                fig.add_point(int.Parse(point_splited[0]), canvas.Height - int.Parse(point_splited[1]), dotsize + 2);
                            }
                        }
                        else
                        {
                            // With several points, the third numbers of the first two choose the
                            // mode: equal numbers draw every point as a separate dot of size 3,
                            // different ones draw lines. The third number is required on these
                            // lines.
                            int first_flag = -1;
                            int second_flag = -1;
                            bool line_disting = true;
                            foreach (string point_str in points)
                            {
                                string[] point_splited = point_str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                                if (first_flag < 0)
                                {
                                    first_flag = int.Parse(point_splited[2]);
                                    continue;
                                }
                                else if (second_flag < 0)
                                {
                                    second_flag = int.Parse(point_splited[2]);
                                }

                                if (first_flag >= 0 && second_flag >= 0)
                                {
                                    if (first_flag == second_flag)
                                    {
                                        line_disting = false;
                                        break;
                                    }
                                    else
                                    {
                                        line_disting = true;
                                        break;
                                    }
                                }
                            }

                            // In line mode points gather into a run until one whose third number
                            // is 3; that run is then drawn as joined segments of dotsize and a new
                            // run starts. Example: 0,0,1;10,0,2;10,10,3 draws two segments. Points
                            // after the last 3 are not drawn.
                            if (line_disting)//line描写
                            {
                                List<Point> point = new List<Point>();
                                foreach (string point_str in points)
                                {
                                    string[] point_splited = point_str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                                    point.Add(new Point(int.Parse(point_splited[0]), canvas.Height - int.Parse(point_splited[1])));
                                    if (int.Parse(point_splited[2]) == 3)
                                    {
                                        // Each point is joined to the next one in the run, so a
                                        // point that occurs twice keeps both of its segments.
                                        for (int k = 0; k < point.Count - 1; k++)
                                        {
                                            fig.add_line(point[k], point[k + 1], dotsize);
                                        }
                                        point.Clear();
                                    }
                                }

                            }
                            else//丸描写
                            {
                                foreach (string point_str in points)
                                {
                                    string[] point_splited = point_str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                    fig.add_point(int.Parse(point_splited[0]), canvas.Height - int.Parse(point_splited[1]), 3);
                                }
                            }
                        }
                    }
                }
            }
            // Bounds are set only after every point of every figure has been added.
            fig_temp = this.figures.ToList();
            fig_temp.ForEach(f1 => { f1.set_bounds(); });
        }

        /// <summary>
        /// Draws figures only; elements are not drawn here.
        /// </summary>
        public void draw()
        {
            var temp = figures.ToList();
            temp.ForEach(f =>
            {
                f.draw();
            });
        }

        /// <summary>
        /// Each add_ method wraps the shape the caller drew in an element, puts the element's
        /// bounds shape on the canvas and appends the element to elements, from where
        /// Update_bplot_str writes it.
        /// </summary>
        public void add_Line(Line line, Canvas canvas, int X1, int Y1, int X2, int Y2, int dotsize, double pitch)
        {
            Line_elm line_elm = new Line_elm(line, X1, Y1, X2, Y2, dotsize, pitch, canvas);
            canvas.Children.Add(line_elm.bounds);
            elements.Add(line_elm);
        }
        public void add_Cline(Polyline pline, Canvas canvas, int dotsize, double pitch)
        {
            Cline_elm cline_elm = new Cline_elm(pline, dotsize, pitch, canvas);
            canvas.Children.Add(cline_elm.bounds);
            elements.Add(cline_elm);
        }
        public void add_Plot(Ellipse ellipse, Canvas canvas, double x, double y, int dotsize)
        {
            Plot_elm plot_elm = new Plot_elm(ellipse, x, y, dotsize, canvas);
            canvas.Children.Add(plot_elm.bounds);
            elements.Add(plot_elm);
        }
        public void add_Circle(Ellipse ellipse, Canvas canvas, double x, double y, int dotsize, double pitch)
        {
            Circle_elm circle_elm = new Circle_elm(ellipse, x, y, dotsize, pitch, canvas);
            canvas.Children.Add(circle_elm.bounds);
            elements.Add(circle_elm);
        }
        public void add_Rectangle(Rectangle rect, Canvas canvas, Point s, Point e, int dotsize, double pitch)
        {
            Rectangle_elm rectangle_elm = new Rectangle_elm(rect, s, e, dotsize, pitch, canvas);
            canvas.Children.Add(rectangle_elm.bounds);
            elements.Add(rectangle_elm);
        }
        public void add_Diamond(Polygon polygon, Canvas canvas, double x, double y, int dotsize, double pitch)
        {
            Diamond_elm diamond_elm = new Diamond_elm(polygon, x, y, dotsize, pitch, canvas);
            canvas.Children.Add(diamond_elm.bounds);
            elements.Add(diamond_elm);
        }
        public void add_Polygon(Polygon polygon, Canvas canvas, double x, double y, int dotsize, double pitch)
        {
            Polygon_elm polygon_elm = new Polygon_elm(polygon, x, y, dotsize, pitch, canvas);
            canvas.Children.Add(polygon_elm.bounds);
            elements.Add(polygon_elm);
        }
        /// <summary>
        /// The braille dots come from BrailleUtil for the given text and position; the new element
        /// starts selected, and its dot ellipses are added to the canvas after its bounds.
        /// </summary>
        public void add_Braille(string str, double x, double y, int f, Canvas canvas)
        {
            Ellipse[][] braille = BrailleUtil.GetBrailles(str, x, y, f);
            Braille_elm braille_elm = new Braille_elm(str, braille, x, y, f, 2, canvas);
            canvas.Children.Add(braille_elm.bounds);
            elements.Add(braille_elm);
            braille_elm.selected = true;
            foreach (Ellipse[] brailledot in braille)
            {
                foreach (Ellipse dot in brailledot)
                {
                    canvas.Children.Add(dot);
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // このオブジェクトの property を変更したら
        // このメソッドを呼んで PropertyChanged イベントを発生させる
        public void OnPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
