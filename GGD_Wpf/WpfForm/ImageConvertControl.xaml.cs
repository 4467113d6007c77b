/*
 * Lists the output pixel formats that can be chosen, and edits the Format and Palette of a
 * BitmapSettings object shared with the caller. Changes therefore take effect without being copied
 * back.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using GGD_Wpf.Render;

namespace GGD_Wpf.WpfForm
{
	/// <summary>
	/// 出力するピクセル形式を選ぶ
	/// </summary>
	public partial class ImageConvertControl : UserControl
	{
		/// <summary>
		/// 選べるピクセル形式
		/// </summary>
		static readonly PixelFormat[] Formats =
		{
			PixelFormats.Pbgra32, PixelFormats.Bgra32, PixelFormats.Bgr32, PixelFormats.Bgr24,
			PixelFormats.Gray8, PixelFormats.BlackWhite,
			PixelFormats.Indexed8, PixelFormats.Indexed4, PixelFormats.Indexed2, PixelFormats.Indexed1,
		};

		BitmapSettings _BitmapSetting;

		public ImageConvertControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 編集するビットマップ設定
		/// </summary>
		public BitmapSettings BitmapSetting
		{
			get
			{
				return _BitmapSetting;
			}
			set
			{
				_BitmapSetting = value;
				//元画像の形式も選べるようにする
				FormatList.ItemsSource = Formats.Contains(value.Format) ? Formats : Formats.Concat(new[] { value.Format }).ToArray();
				// Selecting the current format raises SelectionChanged, but the handler ignores it
				// because the format is unchanged, so the palette is kept.
				FormatList.SelectedItem = value.Format;
			}
		}

		private void FormatList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The pattern match also rejects a null selection.
			if (FormatList.SelectedItem is PixelFormat format && _BitmapSetting.Format != format)
			{
				//形式を変えたらパレットは画像から作り直す
				_BitmapSetting.Format = format;
				_BitmapSetting.Palette = null;
			}
		}
	}
}
