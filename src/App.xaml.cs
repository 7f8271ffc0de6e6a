using System.Text;
using System.Windows;

namespace WpfApp2
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // Shift-JIS を使えるようにする (plot files are read and written as Shift-JIS)
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
