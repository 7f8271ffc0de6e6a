/*
 * Turns text into braille cells drawn as WPF ellipses. Input is either NABCC characters, looked up
 * directly in BRAILLE_DIC, or half-width katakana, which KanaToNABCC first rewrites as NABCC
 * characters; KanaToHalfWithKatakana brings hiragana, full-width katakana and some full-width
 * symbols into that half-width form. GetBrailles drives both paths. It turns each NABCC character
 * into one cell through GetNABCC, which takes six positioned dots from GetShapeArray and hides the
 * ones the pattern leaves off. It then spaces the cells 5 mm apart and shifts everything by the
 * caller's x and y, with all distances going through MmToPixcel.
 */
using Microsoft.International.Converters;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp2
{
    /// <summary>
    /// BRAILLE_DIC maps each NABCC character to six flags in the same order as the Ellipse array,
    /// so 'B' lights [0] and [1], the top and middle of the left column. Only uppercase letters are
    /// keys. '`' shares its pattern with '@', '{' with '[' and '}' with ']'.
    /// </summary>
    class BrailleUtil
    {
        // 点字文字表（NABCC左詰）
        public static readonly Dictionary<char, bool[]> BRAILLE_DIC = new Dictionary<char, bool[]>
        {
            {' ', new bool[] {false, false, false, false, false, false}},
            {'A', new bool[] {true, false, false, false, false, false}},
            {'B', new bool[] {true, true, false, false, false, false}},
            {'C', new bool[] {true, false, false, true, false, false}},
            {'D', new bool[] {true, false, false, true, true, false}},
            {'E', new bool[] {true, false, false, false, true, false}},
            {'F', new bool[] {true, true, false, true, false, false}},
            {'G', new bool[] {true, true, false, true, true, false}},
            {'H', new bool[] {true, true, false, false, true, false}},
            {'I', new bool[] {false, true, false, true, false, false}},
            {'J', new bool[] {false, true, false, true, true, false}},
            {'K', new bool[] {true, false, true, false, false, false}},
            {'L', new bool[] {true, true, true, false, false, false}},
            {'M', new bool[] {true, false, true, true, false, false}},
            {'N', new bool[] {true, false, true, true, true, false}},
            {'O', new bool[] {true, false, true, false, true, false}},
            {'P', new bool[] {true, true, true, true, false, false}},
            {'Q', new bool[] {true, true, true, true, true, false}},
            {'R', new bool[] {true, true, true, false, true, false}},
            {'S', new bool[] {false, true, true, true, false, false}},
            {'T', new bool[] {false, true, true, true, true, false}},
            {'U', new bool[] {true, false, true, false, false, true}},
            {'V', new bool[] {true, true, true, false, false, true}},
            {'X', new bool[] {true, false, true, true, false, true}},
            {'Y', new bool[] {true, false, true, true, true, true}},
            {'Z', new bool[] {true, false, true, false, true, true}},
            {'&', new bool[] {true, true, true, true, false, true}},
            {'=', new bool[] {true, true, true, true, true, true}},
            {'(', new bool[] {true, true, true, false, true, true}},
            {'!', new bool[] {false, true, true, true, false, true}},
            {')', new bool[] {false, true, true, true, true, true}},
            {'*', new bool[] {true, false, false, false, false, true}},
            {'<', new bool[] {true, true, false, false, false, true}},
            {'%', new bool[] {true, false, false, true, false, true}},
            {'?', new bool[] {true, false, false, true, true, true}},
            {':', new bool[] {true, false, false, false, true, true}},
            {'$', new bool[] {true, true, false, true, false, true}},
            {']', new bool[] {true, true, false, true, true, true}},
            {'\\', new bool[] {true, true, false, false, true, true}},
            {'[', new bool[] {false, true, false, true, false, true}},
            {'W', new bool[] {false, true, false, true, true, true}},
            {'1', new bool[] {false, true, false, false, false, false}},
            {'2', new bool[] {false, true, true, false, false, false}},
            {'3', new bool[] {false, true, false, false, true, false}},
            {'4', new bool[] {false, true, false, false, true, true}},
            {'5', new bool[] {false, true, false, false, false, true}},
            {'6', new bool[] {false, true, true, false, true, false}},
            {'7', new bool[] {false, true, true, false, true, true}},
            {'8', new bool[] {false, true, true, false, false, true}},
            {'9', new bool[] {false, false, true, false, true, false}},
            {'0', new bool[] {false, false, true, false, true, true}},
            {'/', new bool[] {false, false, true, true, false, false}},
            {'+', new bool[] {false, false, true, true, false, true}},
            {'#', new bool[] {false, false, true, true, true, true}},
            {'>', new bool[] {false, false, true, true, true, false}},
            {'-', new bool[] {false, false, true, false, false, true}},
            {'\'', new bool[] {false, false, true, false, false, false}},
            {'@', new bool[] {false, false, false, true, false, false}},
            {'^', new bool[] {false, false, false, true, true, false}},
            {'_', new bool[] {false, false, false, true, true, true}},
            {'.', new bool[] {false, false, false, true, false, true}},
            {'"', new bool[] {false, false, false, false, true, false}},
            {';', new bool[] {false, false, false, false, true, true}},
            {',', new bool[] {false, false, false, false, false, true}},
            {'`', new bool[] {false, false, false, true, false, false}},
            {'{', new bool[] {false, true, false, true, false, true}},
            {'}', new bool[] {true, true, false, true, true, true}},
        };

        /// <summary>
        /// NABCCコードから表示するドットを作り出す。
        /// 戻り値Ellipse[0]が上段左、[1]が中段左、[2]が下段左、[3]が上段右、[4]が中段右、[5]が下段右を意味する。
        /// </summary>
        /// <param name="str">表示文字</param>
        /// <param name="x">x軸 位置</param>
        /// <param name="y">y軸 位置</param>
        /// <param name="f">変換フラグ f=0:文字列 f=1:nabcc</param>
        /// <returns>文字ごとのドット配列</returns>
        public static Ellipse[][] GetBrailles(string str, double x, double y, int f)
        {
            // Sized for the raw input. In the kana path it is replaced, because conversion changes
            // the number of cells.
            Ellipse[][] shape_array = new Ellipse[str.Length][];
            // Flag 1 treats each character as one NABCC cell. Flag 0 converts half-width kana and
            // digits to NABCC first.
            if (f == 1)
            {
                // Lowercase letters have no key in BRAILLE_DIC, so they are raised to uppercase
                // here. Anything still missing becomes a blank cell in GetNABCC.
                str = str.ToUpper();
                for (int i = 0; i < str.Length; i++)
                {
                    Ellipse[] ellipse_array = GetNABCC(str[i]);
                    shape_array[i] = ellipse_array;

                    if (i != 0)
                    {
                        foreach (Ellipse e in ellipse_array)
                        {
                            // Cell i sits 5 mm right of cell 0, on top of its own 0 or 2 mm column
                            // offset. For i = 2 this adds MmToPixcel(10), about 28.4 pixels.
                            Canvas.SetLeft(e, Canvas.GetLeft(e) + MmToPixcel(5 * i));
                        }
                    }
                }
            }else if (f == 0)
            {
                // Collects the NABCC text. One kana syllable can yield one or two cells, and a
                // digit run gains a leading '#'.
                string _str_tmp = "";
                for (int i = 0; i < str.Length; i++)
                {
                    // A run of digits gets a single '#' prefix followed by each digit mapped to
                    // A–J. For example, "12ｱ" becomes "#AB" then "A", giving "#ABA".
                    if ('0' <= str[i] && str[i] <= '9')
                    {
                        _str_tmp += "#";
                        _str_tmp += KanaToNABCC(String.Format("{0}", str[i]));

                        // Consumes the rest of the run and advances i, so the outer loop resumes
                        // at the first non-digit.
                        for (int j = i + 1; j < str.Length; j++)
                        {
                            if ('0' <= str[j] && str[j] <= '9')
                            {
                                _str_tmp += KanaToNABCC(String.Format("{0}", str[j]));
                                i++;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else if (i + 2 < str.Length && (str[i + 1] == 'ﾞ' || str[i + 1] == 'ﾟ')
                        && (str[i + 2] == 'ｧ' || str[i + 2] == 'ｨ' || str[i + 2] == 'ｩ' || str[i + 2] == 'ｪ' || str[i + 2] == 'ｫ' || str[i + 2] == 'ｬ' || str[i + 2] == 'ｭ' || str[i + 2] == 'ｮ'))
                    {
                        // Three-character syllables such as "ｷﾞｬ" are a voiced or semi-voiced mark
                        // followed by a small kana. The i + 2 bound keeps the lookahead inside the
                        // string. Combinations missing from KanaToNABCC collapse to one blank
                        // cell.
                        _str_tmp += KanaToNABCC(String.Format("{0}{1}{2}", str[i], str[i + 1], str[i + 2]));
                        i = i + 2;
                    }
                    else if (i + 1 < str.Length && (str[i + 1] == 'ｬ' || str[i + 1] == 'ｭ' || str[i + 1] == 'ｮ' || str[i + 1] == 'ﾞ' || str[i + 1] == 'ﾟ' || str[i + 1] == 'ｧ' || str[i + 1] == 'ｨ' || str[i + 1] == 'ｩ' || str[i + 1] == 'ｪ' || str[i + 1] == 'ｫ'))
                    {
                        // Two-character case for a small kana or a voicing mark. For example, "ｶﾞ"
                        // becomes "\"*", which is two cells. An unmatched pair such as "ｱｬ" yields
                        // a single blank.
                        _str_tmp += KanaToNABCC(String.Format("{0}{1}", str[i], str[i + 1]));
                        i++;
                    }
                    else
                    {
                        // A lone character, including Latin letters in this path, becomes " " if
                        // KanaToNABCC has no case for it.
                        _str_tmp += KanaToNABCC(String.Format("{0}", str[i]));
                    }
                }
                str = _str_tmp;

                // Rebuilt at the converted length so every NABCC character gets exactly one entry.
                shape_array = new Ellipse[str.Length][];
                for (int i = 0; i < str.Length; i++)
                {
                    Ellipse[] ellipse_array = GetNABCC(str[i]);
                    shape_array[i] = ellipse_array;

                    if (i != 0)
                    {
                        foreach (Ellipse e in ellipse_array)
                        {
                            Canvas.SetLeft(e, Canvas.GetLeft(e) + MmToPixcel(5 * i));
                        }
                    }
                }
            }

            // Both paths lay cells out from the origin, so the caller's position is added once
            // here to every dot of every cell.
            foreach (Ellipse[] arry in shape_array)
            {
                foreach (Ellipse e in arry)
                {
                    Canvas.SetLeft(e, Canvas.GetLeft(e) + x);
                    Canvas.SetTop(e, Canvas.GetTop(e) + y);
                }
            }
            return shape_array;
        }

        /// <summary>
        /// 点字文字 => ドットへの変換
        /// NABCC(できるだけ上詰め）参照
        /// </summary>
        /// <param name="c">文字コード(アルファベット, カナ, 記号)</param>
        /// <returns>ドット</returns>
        public static Ellipse[] GetNABCC(char c)
        {
            // An unknown character is drawn as a space, so the result is still a full cell with
            // all six dots hidden.
            if (!BRAILLE_DIC.ContainsKey(c)) // 含まれなければ空白
            {
                c = ' ';
            }
            bool[] dotter = BRAILLE_DIC[c];
            // Every call returns six ellipses. Off dots are hidden rather than dropped, so the
            // indices keep their fixed positions.
            Ellipse[] ellipse_array = GetShapeArray();
            for(int i = 0; i < 6; i++)
            {
                if (!dotter[i])
                {
                    ellipse_array[i].Visibility = System.Windows.Visibility.Hidden;
                }
            }
            return ellipse_array;
        }

        /// <summary>
        /// Maps half-width katakana, digits and a few punctuation marks to NABCC text. The longest
        /// match is left to the caller, which tries three, two and then one character.
        /// </summary>
        public static string KanaToNABCC(string s)
        {
            switch (s)
            {
                // カナ文字
                case "ｱ": return "A";
                case "ｲ": return "B";
                case "ｳ": return "C";
                case "ｴ": return "F";
                case "ｵ": return "I";
                case "ｶ": return "*";
                case "ｷ": return "<";
                case "ｸ": return "%";
                case "ｹ": return "$";
                case "ｺ": return "[";
                case "ｻ": return ":";
                case "ｼ": return "\\";
                case "ｽ": return "?";
                case "ｾ": return "]";
                case "ｿ": return "W";
                case "ﾀ": return "O";
                case "ﾁ": return "R";
                case "ﾂ": return "N";
                case "ﾃ": return "Q";
                case "ﾄ": return "T";
                case "ﾅ": return "K";
                case "ﾆ": return "L";
                case "ﾇ": return "M";
                case "ﾈ": return "P";
                case "ﾉ": return "S";
                case "ﾊ": return "U";
                case "ﾋ": return "V";
                case "ﾌ": return "X";
                case "ﾍ": return "&";
                case "ﾎ": return "!";
                case "ﾏ": return "Z";
                case "ﾐ": return "(";
                case "ﾑ": return "Y";
                case "ﾒ": return "=";
                case "ﾓ": return ")";
                case "ﾔ": return "/";
                case "ﾕ": return "+";
                case "ﾖ": return ">";
                case "ﾗ": return "E";
                case "ﾘ": return "H";
                case "ﾙ": return "D";
                case "ﾚ": return "G";
                case "ﾛ": return "J";
                case "ﾜ": return "'";
                case "ｦ": return "9";
                case "ﾝ": return "0";
                case "ｰ": return "3";
                case "ｯ": return "1";
                // Voiced syllables are the base kana's cell prefixed with '"'.
                case "ｶﾞ": return "\"*";
                case "ｷﾞ": return "\"<";
                case "ｸﾞ": return "\"%";
                case "ｹﾞ": return "\"$";
                case "ｺﾞ": return "\"[";
                case "ｻﾞ": return "\":";
                case "ｼﾞ": return "\"\\";
                case "ｽﾞ": return "\"?";
                case "ｾﾞ": return "\"]";
                case "ｿﾞ": return "\"W";
                case "ﾀﾞ": return "\"O";
                case "ﾁﾞ": return "\"R";
                case "ﾂﾞ": return "\"N";
                case "ﾃﾞ": return "\"Q";
                case "ﾄﾞ": return "\"T";
                case "ﾊﾞ": return "\"U";
                case "ﾋﾞ": return "\"V";
                case "ﾌﾞ": return "\"X";
                case "ﾍﾞ": return "\"&";
                case "ﾎﾞ": return "\"!";
                // Semi-voiced syllables are prefixed with ','.
                case "ﾊﾟ": return ",U";
                case "ﾋﾟ": return ",V";
                case "ﾌﾟ": return ",X";
                case "ﾍﾟ": return ",&";
                case "ﾎﾟ": return ",!";
                // Contracted syllables with ｬ, ｭ or ｮ use an '@' prefix plus the cell of the
                // vowel-row kana. For example, "ｷｬ" is '@' followed by "*", the cell for ｶ.
                case "ｷｬ": return "@*";
                case "ｷｭ": return "@%";
                case "ｷｮ": return "@[";
                case "ｼｬ": return "@:";
                case "ｼｭ": return "@?";
                case "ｼｮ": return "@W";
                case "ﾁｬ": return "@O";
                case "ﾁｭ": return "@N";
                case "ﾁｮ": return "@T";
                case "ﾆｬ": return "@K";
                case "ﾆｭ": return "@M";
                case "ﾆｮ": return "@S";
                case "ﾋｬ": return "@U";
                case "ﾋｭ": return "@X";
                case "ﾋｮ": return "@!";
                case "ﾐｬ": return "@Z";
                case "ﾐｭ": return "@Y";
                case "ﾐｮ": return "@)";
                case "ﾘｬ": return "@E";
                case "ﾘｭ": return "@D";
                case "ﾘｮ": return "@J";
                // Voiced contracted syllables use '^'. The semi-voiced ones below use '.'.
                case "ｷﾞｬ": return "^*";
                case "ｷﾞｭ": return "^%";
                case "ｷﾞｮ": return "^[";
                case "ｼﾞｬ": return "^:";
                case "ｼﾞｭ": return "^?";
                case "ｼﾞｮ": return "^W";
                case "ﾁﾞｬ": return "^O";
                case "ﾁﾞｭ": return "^N";
                case "ﾁﾞｮ": return "^T";
                case "ﾋﾞｬ": return "^U";
                case "ﾋﾞｭ": return "^X";
                case "ﾋﾞｮ": return "^!";
                case "ﾋﾟｬ": return ".U";
                case "ﾋﾟｭ": return ".X";
                case "ﾋﾟｮ": return ".!";

                // 拗音文字
                case "ｳｨ": return "5B";
                case "ｳｪ": return "5F";
                case "ｳｫ": return "5I";
                // These combined sounds use a '5' prefix, and their voiced forms use '4'.
                case "ｸｧ": return "5*";
                case "ｸｨ": return "5<";
                case "ｸｪ": return "5$";
                case "ｸｫ": return "5[";
                case "ｸﾞｧ": return "4*";
                case "ﾂｧ": return "5O";
                case "ﾂｨ": return "5R";
                case "ﾂｪ": return "5Q";
                case "ﾂｫ": return "5T";
                case "ﾌｧ": return "5U";
                case "ﾌｨ": return "5V";
                case "ﾌｪ": return "5&";
                case "ﾌｫ": return "5!";
                case "ｳﾞｧ": return "4U";
                case "ｳﾞｨ": return "4V";
                case "ｳﾞｪ": return "4&";
                case "ｳﾞｫ": return "4!";
                case "ﾃｨ": return "@R";
                case "ﾃﾞｨ": return "^R";
                case "ﾄｩ": return "5N";
                case "ﾄﾞｩ": return "4N";
                case "ﾃｭ": return ".N";
                case "ﾃﾞｭ": return "_N";
                case "ﾌｭ": return ".+";
                case "ｳﾞｭ": return "_+";
                case "ｳﾞ": return "\"C";
                case "ｲｪ": return "@F";
                case "ｼｪ": return "@]";
                case "ｼﾞｪ": return "^]";
                case "ﾁｪ": return "@Q";

                // その他
                case "｡": return "4";
                case "､": return ";";
                case "?": return "5";
                case "!": return "6";
                case "=": return "3";
                case "+": return "5";
                // Digits map to the letters A–J. The '#' number sign is not added here;
                // GetBrailles adds it once per digit run.
                case "1": return "A";
                case "2": return "B";
                case "3": return "C";
                case "4": return "D";
                case "5": return "E";
                case "6": return "F";
                case "7": return "G";
                case "8": return "H";
                case "9": return "I";
                case "0": return "J";

                // Anything else becomes one space, which GetNABCC draws as an empty cell.
                default: return " ";
            }

        }

        /// <summary>
        /// ドット格納および初期化
        /// </summary>
        /// <returns></returns>
        public static Ellipse[] GetShapeArray()
        {
            // Builds one blank cell of six 3 by 3 black dots. The columns sit at 0 and 2 mm and
            // the rows at 0, 2 and 4 mm.
            Ellipse[] ellipse_array = new Ellipse[6];
            for (int i = 0; i < 6; i++)
            {
                ellipse_array[i] = new Ellipse();
            }

            foreach (Ellipse e in ellipse_array)
            {
                e.Width = 3;
                e.Height = 3;
                e.Fill = Brushes.Black;
            }
            for (int i = 0; i < 6; i++)
            {
                // Indices 0–2 form the left column and 3–5 the right. Indices 0 and 3 are the top
                // row, 1 and 4 the middle row, and 2 and 5 the bottom row.
                if (i == 0 || i == 1 || i == 2)
                {
                    Canvas.SetLeft(ellipse_array[i], MmToPixcel(0));
                }

                if (i == 3 || i == 4 || i == 5)
                {
                    Canvas.SetLeft(ellipse_array[i], MmToPixcel(2));
                }

                if (i == 0 || i == 3)
                {
                    Canvas.SetTop(ellipse_array[i], MmToPixcel(0));
                }

                if (i == 1 || i == 4)
                {
                    Canvas.SetTop(ellipse_array[i], MmToPixcel(2));
                }

                if (i == 2 || i == 5)
                {
                    Canvas.SetTop(ellipse_array[i], MmToPixcel(4));
                }
            }
            return ellipse_array;
        }

        /// <summary>
        /// mm表記をピクセル単位に変換する
        /// </summary>
        /// <param name="mm">mm表記を入力する</param>
        /// <returns></returns>
        public static double MmToPixcel(double mm)
        {
            // Linear scale. For example, 5 mm gives about 14.2 and 2 mm about 5.68.
            return 2.8405797101449277 * mm; // mm to Pixcel
        }

        /// <summary>
        /// 入力された文字列をカナ文字列に自動内正規化して半角カナに変換する。
        /// </summary>
        /// <param name="s">入力文字列</param>
        /// <returns></returns>
        public static string KanaToHalfWithKatakana(string s)
        {
            // Hiragana and full-width katakana are both brought to half-width katakana, the only
            // kana form KanaToNABCC matches.
            string _str = KanaConverter.HiraganaToHalfwidthKatakana(s);
            _str = KanaConverter.KatakanaToHalfwidthKatakana(_str);

            // 全角を半角にする
            Regex re = new Regex("[０-９\u3000、。＋＝！？ー・]+");
            // Full-width digits, the ideographic space and the listed punctuation are narrowed
            // only where they occur, leaving the converted kana untouched.
            return re.Replace(_str, new MatchEvaluator(myReplacer));
        }
        /// <summary>
        /// 置換え
        /// </summary>
        /// <param name="m">比較対象</param>
        /// <returns></returns>
        private static string myReplacer(Match m)
        {
            // VB StrConv with Narrow turns each full-width character of the match into its
            // half-width form.
            return Strings.StrConv(m.Value, VbStrConv.Narrow, 0);
        }
    }
}
