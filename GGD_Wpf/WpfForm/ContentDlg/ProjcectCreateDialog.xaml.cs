/*
 * A dialog that asks for a new project's name in a text box. OK closes it with DialogResult true,
 * and ProjectTitle then returns the entered text.
 */
using System.Windows;

namespace GGD_Wpf.WpfForm.ContentDlg
{
	/// <summary>
	/// 新規プロジェクトの名前を入れるダイアログ
	/// </summary>
	public partial class ProjcectCreateDialog : Window
	{
		public ProjcectCreateDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// プロジェクト名
		/// </summary>
		public string ProjectTitle
		{
			get
			{
				return PNTB.Text;
			}
			set
			{
				PNTB.Text = value;
			}
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
