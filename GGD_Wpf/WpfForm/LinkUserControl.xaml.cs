/*
 * Opens a hyperlink's target in the default browser through the shell, and marks the navigation
 * handled.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace GGD_Wpf.WpfForm
{
	/// <summary>
	/// 作者のページへのリンク
	/// </summary>
	public partial class LinkUserControl : UserControl
	{
		public LinkUserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// UseShellExecute lets the shell open a URL, which is not an executable file.
		/// </summary>
		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			//ブラウザで開く
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
			e.Handled = true;
		}
	}
}
