using System.Runtime.CompilerServices;
using WpfApp2;
using Xunit;

namespace WpfApp2.Tests
{
    /// <summary>
    /// The script rules behind save, the command-line tab and every editor change.
    /// </summary>
    public class BplotDataTests
    {
        // Every BplotData constructor runs the plot engine through BplotConnect, whose catch block
        // names a WPF MessageBox that cannot be compiled here; the text rules need no state.
        readonly BplotData data = (BplotData)RuntimeHelpers.GetUninitializedObject(typeof(BplotData));

        [Fact]
        public void SaveAjust_drops_repeated_dot_sizes_and_zero_comments()
        {
            string script = "a4\r\ndot 2\r\nline 0 0 1 1\r\ndot 2\r\n//0 note\r\nplot 1 1 //0 x\\y\r\ndot 3\r\nff";
            Assert.Equal("a4\r\ndot 2\r\nline 0 0 1 1\r\nplot 1 1 \\y\r\ndot 3\r\nff", data.SaveAjust_bplot_str(script));
        }

        [Fact]
        public void Ajust_drops_repeated_dots_dots_before_ff_and_all_but_the_last_of_a_run()
        {
            string script = "a4\r\ndot 2\r\n\r\ndot 2\r\nline 0 0 1 1\r\ndot 3\r\ndot 4\r\nplot 1 1\r\ndot 5\r\nff";
            Assert.Equal("a4\r\ndot 2\r\n\r\nline 0 0 1 1\r\ndot 4\r\nplot 1 1\r\nff", data.Ajust_bplot_str(script));
        }
    }
}
