/*
 * Window that builds a Print for the given path, binds to it, and prints then closes on click.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApp2
{
	/// <summary>
	/// PrintWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class PrintWindow : Window
	{
		private Print  print;
		public PrintWindow(string p)
		{
			InitializeComponent();
			print = new Print(p);
			DataContext = print;
		}

		private void btn_print_Click(object sender, RoutedEventArgs e)
		{
			// The window closes only after Printout returns; an exception skips Close.
			print.Printout();
			this.Close();
		}
	}
}
