/*
 * Checks the braille window's kana path: hiragana or full-width katakana becomes half-width
 * katakana, and each half-width cell maps to its NABCC text.
 */
using WpfApp2;
using Xunit;

namespace WpfApp2.Tests
{
    /// <summary>
    /// The braille window's kana mode: input to half-width katakana, then each cell to NABCC.
    /// </summary>
    public class BrailleUtilTests
    {
        [Theory]
        [InlineData("きゃがぱ", "ｷｬｶﾞﾊﾟ")]
        [InlineData("キャガパー", "ｷｬｶﾞﾊﾟｰ")]
        public void KanaToHalfWithKatakana_gives_half_width_katakana(string kana, string half)
        {
            Assert.Equal(half, BrailleUtil.KanaToHalfWithKatakana(kana));
        }

        [Fact]
        public void KanaToNABCC_maps_plain_voiced_and_contracted_cells()
        {
            // "かがきゃ" becomes five half-width chars, ｶ ｶﾞ ｷ ｬ, because a voiced kana is its base
            // plus ﾞ; so indices 0, 1–2 and 3–4 pick each cell.
            string half = BrailleUtil.KanaToHalfWithKatakana("かがきゃ");
            Assert.Equal("*", BrailleUtil.KanaToNABCC(half.Substring(0, 1)));
            Assert.Equal("\"*", BrailleUtil.KanaToNABCC(half.Substring(1, 2)));
            Assert.Equal("@*", BrailleUtil.KanaToNABCC(half.Substring(3, 2)));
            Assert.Equal(" ", BrailleUtil.KanaToNABCC("ゐ"));
        }
    }
}
