// Small working replacement for the outside Japanese kana library (JpnKanaConvHelper); it holds
// only the two conversions that the editor's braille kana mode calls.
// 外部のカナ変換ライブラリの代替（点訳のカナ入力が使う二つの変換のみ）
using System.Text;

namespace Microsoft.International.Converters
{
    public static class KanaConverter
    {
        // Half-width forms of ァ (U+30A1) to ヴ (U+30F4), in code point order; a voiced or
        // semi-voiced kana is its base plus ﾞ or ﾟ, and "" marks ヮ ヰ ヱ, which have none.
        // ァ～ヴの半角形（濁音・半濁音は基底文字＋ﾞ／ﾟ、半角形のないものは空）
        static readonly string[] HALF_KATAKANA =
        {
            "ｧ", "ｱ", "ｨ", "ｲ", "ｩ", "ｳ", "ｪ", "ｴ", "ｫ", "ｵ",
            "ｶ", "ｶﾞ", "ｷ", "ｷﾞ", "ｸ", "ｸﾞ", "ｹ", "ｹﾞ", "ｺ", "ｺﾞ",
            "ｻ", "ｻﾞ", "ｼ", "ｼﾞ", "ｽ", "ｽﾞ", "ｾ", "ｾﾞ", "ｿ", "ｿﾞ",
            "ﾀ", "ﾀﾞ", "ﾁ", "ﾁﾞ", "ｯ", "ﾂ", "ﾂﾞ", "ﾃ", "ﾃﾞ", "ﾄ", "ﾄﾞ",
            "ﾅ", "ﾆ", "ﾇ", "ﾈ", "ﾉ",
            "ﾊ", "ﾊﾞ", "ﾊﾟ", "ﾋ", "ﾋﾞ", "ﾋﾟ", "ﾌ", "ﾌﾞ", "ﾌﾟ", "ﾍ", "ﾍﾞ", "ﾍﾟ", "ﾎ", "ﾎﾞ", "ﾎﾟ",
            "ﾏ", "ﾐ", "ﾑ", "ﾒ", "ﾓ",
            "ｬ", "ﾔ", "ｭ", "ﾕ", "ｮ", "ﾖ",
            "ﾗ", "ﾘ", "ﾙ", "ﾚ", "ﾛ",
            "", "ﾜ", "", "", "ｦ", "ﾝ", "ｳﾞ",
        };

        /// <summary>
        /// ひらがな（ぁ～ゔ）を半角カタカナにする。それ以外の文字はそのまま。
        /// </summary>
        public static string HiraganaToHalfwidthKatakana(string str)
        {
            // ぁ (U+3041) to ゔ (U+3094) sit 0x60 below their katakana ァ to ヴ.
            return ToHalfwidth(str, 'ぁ', 'ゔ', "", "");
        }

        /// <summary>
        /// 全角カタカナ（ァ～ヴ）と ー ・ を半角にする。それ以外の文字はそのまま。
        /// </summary>
        public static string KatakanaToHalfwidthKatakana(string str)
        {
            return ToHalfwidth(str, 'ァ', 'ヴ', "ー・", "ｰ･");
        }

        static string ToHalfwidth(string str, char first, char last, string marks, string half_marks)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                int mark = marks.IndexOf(c);
                string half = mark >= 0 ? half_marks[mark].ToString() : first <= c && c <= last ? HALF_KATAKANA[c - first] : "";
                sb.Append(half == "" ? c.ToString() : half);
            }
            return sb.ToString();
        }
    }
}
