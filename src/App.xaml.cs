using System.Windows;

namespace WpfApp2
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
