// Plain stand-in for the outside plot engine BPLOT.EXE. It does only what the editor reads:
// "<file>.BPL" -5 writes the standard form (.bpx), -2 the PostScript preview (.ps), -3 the parse
// data (.txt) and -4 the embosser data (.out), each beside the input with its base name.
// 外部の作図エンジン BPLOT.EXE の代替（エディタが読むものだけを書く）
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BPLOT
{
    class Program
    {
        // The first words that Figure.GetInstance knows
        static readonly string[] FIGURES = { "line", "plot", "circle", "ellipse", "rectangle", "box", "polygon", "diamond", "cline", "brl", "braille", "kana", "sin", "cos", "tan" };
        static readonly char[] delimiters = new char[] { ' ', '\t' };

        static int Main(string[] args)
        {
            string[] modes = { "-2", "-3", "-4", "-5" };
            if (args.Length < 2 || Array.IndexOf(modes, args[1]) < 0 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: BPLOT \"<existing file>.BPL\" -2|-3|-4|-5");
                return 2;
            }
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding sjis = Encoding.GetEncoding("shift-jis");
            string path = args[0];
            string[] lines = File.ReadAllLines(path, sjis);

            StringBuilder parse = new StringBuilder();
            StringBuilder ps = new StringBuilder("%!PS-Adobe-3.0\r\n%%BoundingBox: 0 0 596 842\r\n%%DocumentPaperSize: a4\r\n");
            StringBuilder out_str = new StringBuilder();
            int dot = 2;
            bool bad = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0) { continue; }
                if (f[0] == "dot" && f.Length > 1 && int.TryParse(f[1], out int size)) { dot = size; }
                if (Array.IndexOf(FIGURES, f[0]) < 0) { continue; }

                // A cline runs through the next line that starts with 9999.
                int start = i;
                while (f[0] == "cline" && i + 1 < lines.Length && !lines[i].TrimStart().StartsWith("9999")) { i++; }
                List<int[]> points = Points(f, lines.Skip(start + 1).Take(i - start).Where(l => !l.TrimStart().StartsWith("9999")));
                if (points == null)
                {
                    Console.Error.WriteLine("line " + (start + 1) + ": " + lines[start]);
                    bad = true;
                    continue;
                }

                // One point is "X,Y"; more are one joined run flagged 2 first, 1 between, 3 last.
                parse.Append("line:" + dot + "-" + (start + 1) + "-" + (i + 1) + "\r\n");
                parse.Append(points.Count == 1 ? points[0][0] + "," + points[0][1] : string.Join(";", points.Select((p, k) => p[0] + "," + p[1] + "," + (k == 0 ? 2 : k == points.Count - 1 ? 3 : 1))));
                parse.Append("\r\n");
                foreach (int[] p in points)
                {
                    ps.Append(p[0] + " " + p[1] + " 2 0 360 arc fill stroke\r\n");
                    out_str.Append(p[0] + " " + p[1] + "\r\n");
                }
                if (f[0] == "brl" || f[0] == "braille" || f[0] == "kana")
                {
                    string hex = Convert.ToHexString(sjis.GetBytes(string.Join(" ", f.Skip(3))));
                    ps.Append("/Font findfont\r\n10 scalefont setfont\r\n" + points[0][0] + " " + points[0][1] + " moveto\r\n< " + hex + " > show\r\n");
                }
            }
            ps.Append("showpage\r\n");

            switch (args[1])
            {
                case "-5": File.Copy(path, Path.ChangeExtension(path, ".bpx"), true); break;
                case "-3": File.WriteAllText(Path.ChangeExtension(path, ".txt"), parse.ToString(), sjis); break;
                case "-2": File.WriteAllText(Path.ChangeExtension(path, ".ps"), ps.ToString(), sjis); break;
                case "-4": File.WriteAllText(Path.ChangeExtension(path, ".out"), out_str.ToString(), sjis); break;
            }
            return bad ? 1 : 0;
        }

        /// <summary>
        /// The figure's points in canvas pixels, Y upward, or null when a coordinate is missing or
        /// not a number. f holds the command word and its fields; vertices are a cline's lines.
        /// </summary>
        static List<int[]> Points(string[] f, IEnumerable<string> vertices)
        {
            try
            {
                double F(int n) => double.Parse(f[n], NumberStyles.Float, CultureInfo.InvariantCulture);
                // Sizes use the editor's own scales: widths CmToPixcelX, heights CmToPixcelH.
                double W(double cm) => cm * 596 / 20.7;
                double H(double cm) => cm * 762 / 25.06;
                List<double[]> px;
                switch (f[0])
                {
                    case "line": case "rectangle": px = new List<double[]> { At(F(1), F(2)), At(F(3), F(4)) }; break;
                    case "circle": px = Around(At(F(1), F(2)), W(F(3)), W(F(3))); break;
                    case "ellipse": case "box": case "diamond": px = Around(At(F(1), F(2)), W(F(3)), H(F(4))); break;
                    case "polygon":
                        // The vertices as Polygon_fig builds them, the first straight above the centre
                        int n = (int)F(1);
                        double[] c = At(F(2), F(3));
                        double r = H(F(4));
                        px = Enumerable.Range(0, n).Select(k => new[] { c[0] + r * Math.Sin(2 * Math.PI * k / n), c[1] + r * Math.Cos(2 * Math.PI * k / n) }).ToList();
                        break;
                    case "sin": case "cos": case "tan": px = new List<double[]> { At(F(3), F(5)), At(F(4), F(6)) }; break;
                    case "cline":
                        px = vertices.Select(v => v.Split(delimiters, StringSplitOptions.RemoveEmptyEntries))
                            .Select(v => At(double.Parse(v[0], CultureInfo.InvariantCulture), double.Parse(v[1], CultureInfo.InvariantCulture))).ToList();
                        break;
                    default: px = new List<double[]> { At(F(1), F(2)) }; break;
                }
                return px.Select(p => new[] { (int)Math.Round(p[0]), (int)Math.Round(p[1]) }).ToList();
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                return null;
            }
        }

        // The inverse of the editor's position conversions on its 596 x 842 page
        static double[] At(double x, double y)
        {
            return new[] { (x + 10.35) * 596 / 20.7, 66 + (y + 12.53) * 710 / 25.06 };
        }

        static List<double[]> Around(double[] c, double dx, double dy)
        {
            return new List<double[]> { new[] { c[0] - dx, c[1] - dy }, new[] { c[0] + dx, c[1] + dy } };
        }
    }
}
