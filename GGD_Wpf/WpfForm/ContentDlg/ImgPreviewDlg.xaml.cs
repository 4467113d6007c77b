/*
 * Shows a rendered bitmap. On OK, it converts the bitmap to the shared output pixel format and
 * palette and writes it to the file the caller chose. The caller must assign bmpSrc before the
 * window loads.
 */
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using GGD_Wpf.Render.Src;

namespace GGD_Wpf.WpfForm.ContentDlg
{
	/// <summary>
	/// 書き出す画像のプレビュー
	/// </summary>
	public partial class ImgPreviewDlg : Window
	{
		/// <summary>
		/// 書き出す画像
		/// </summary>
		public BitmapSource bmpSrc;

		/// <summary>
		/// 書き出すファイル
		/// </summary>
		string fileName;

		public ImgPreviewDlg(string fileName)
		{
			InitializeComponent();
			this.fileName = fileName;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			PreviewImage.Source = bmpSrc;
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			//選んだ形式に変換して拡張子のエンコーダで保存
			BitmapSource outSrc = new WpfImgSrc().ConvertFormat(bmpSrc, ICC.BitmapSetting.Format, ICC.BitmapSetting.Palette);
			WpfImgSrc.SaveImage(outSrc, fileName);
			// The extension is stored in lowercase, the same way AddImage records it.
			ICC.BitmapSetting.Extention = Path.GetExtension(fileName).ToLower();
			DialogResult = true;
		}
	}
}
