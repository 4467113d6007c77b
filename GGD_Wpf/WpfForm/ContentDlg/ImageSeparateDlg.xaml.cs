/*
 * A dialog that cuts one image into equal chips on a grid and writes each chip that is not fully
 * transparent to a folder. AddImage loads the image, records the first image's bitmap settings and
 * proposes a folder beside it. The caller sets CellGridW and CellGridH, which size the preview and
 * redraw the red cell lines. OK writes the chip files and fills SeparateItems with one tile per
 * grid cell, leaving the path null for a fully transparent chip.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GGD_Wpf.Render;
using GGD_Wpf.Render.Src;
using GGD_Wpf.Strorage;

namespace GGD_Wpf.WpfForm.ContentDlg
{
	/// <summary>
	/// 画像をチップに分割するダイアログ
	/// </summary>
	public partial class ImageSeparateDlg : Window
	{
		/// <summary>
		/// 分割する画像
		/// </summary>
		BitmapSource sourceImage;

		/// <summary>
		/// 分割する画像のパス
		/// </summary>
		string imagePath;

		int _CellGridW;

		int _CellGridH;

		public ImageSeparateDlg()
		{
			InitializeComponent();
			CellWEntry.Value = 32;
			CellHEntry.Value = 32;
		}

		/// <summary>
		/// 最初に追加した画像の設定
		/// </summary>
		public BitmapSettings BitmapSettingsFirst { get; private set; }

		/// <summary>
		/// 分割したチップ
		/// </summary>
		public CombineContanerCollection SeparateItems { get; } = new CombineContanerCollection();

		/// <summary>
		/// プレビューの背景
		/// </summary>
		public Brush CellBackground
		{
			get
			{
				return PreviewCanvas.Background;
			}
			set
			{
				PreviewCanvas.Background = value;
			}
		}

		/// <summary>
		/// プレビューの幅(ピクセル)
		/// </summary>
		public int CellGridW
		{
			get
			{
				return _CellGridW;
			}
			set
			{
				_CellGridW = value;
				PreviewCanvas.Width = value;
				DrawCellLines();
			}
		}

		/// <summary>
		/// プレビューの高さ(ピクセル)
		/// </summary>
		public int CellGridH
		{
			get
			{
				return _CellGridH;
			}
			set
			{
				_CellGridH = value;
				PreviewCanvas.Height = value;
				DrawCellLines();
			}
		}

		/// <summary>
		/// チップの幅
		/// </summary>
		public int CellW
		{
			get
			{
				return CellWEntry.Value;
			}
		}

		/// <summary>
		/// チップの高さ
		/// </summary>
		public int CellH
		{
			get
			{
				return CellHEntry.Value;
			}
		}

		/// <summary>
		/// 横のチップ数
		/// </summary>
		public int GridX
		{
			get
			{
				// Integer division drops a partial last column, for example 100 / 32 = 3. A CellW
				// of 0 would divide by zero, so OK checks for it before this is used.
				return CellGridW / CellW;
			}
		}

		/// <summary>
		/// 縦のチップ数
		/// </summary>
		public int GridY
		{
			get
			{
				return CellGridH / CellH;
			}
		}

		/// <summary>
		/// チップを書き出すフォルダ
		/// </summary>
		public string PathText
		{
			get
			{
				return PathTextBox.Text;
			}
		}

		/// <summary>
		/// 分割する画像を追加
		/// </summary>
		public void AddImage(string path)
		{
			imagePath = path;
			sourceImage = new ExtendImgSrc().Load(path, true);
			// Only the first image added sets BitmapSettingsFirst. A later image replaces the
			// source but keeps these settings.
			if (BitmapSettingsFirst == null)
			{
				BitmapSettingsFirst = new BitmapSettings
				{
					DpiX = sourceImage.DpiX,
					DpiY = sourceImage.DpiY,
					Width = sourceImage.Width,
					Height = sourceImage.Height,
					PixelWidth = sourceImage.PixelWidth,
					PixelHeight = sourceImage.PixelHeight,
					Format = sourceImage.Format,
					Palette = sourceImage.Palette,
					Extention = System.IO.Path.GetExtension(path).ToLower(),
				};
			}
			//画像の横に画像名のフォルダ
			PathTextBox.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), System.IO.Path.GetFileNameWithoutExtension(path));
		}

		private void CellEntry_ValueChanged(object sender, RoutedEventArgs e)
		{
			DrawCellLines();
		}

		/// <summary>
		/// チップの区切り線を描く
		/// </summary>
		void DrawCellLines()
		{
			PreviewCanvas.Children.Clear();
			// The CellW > 0 test keeps a zero size from looping forever. Lines start one cell in,
			// so a width of 96 with 32-pixel cells draws lines at 32 and 64 only.
			for (int x = CellW; CellW > 0 && x < CellGridW; x += CellW)
			{
				PreviewCanvas.Children.Add(new Line { X1 = x, X2 = x, Y2 = CellGridH, Stroke = Brushes.Red });
			}
			for (int y = CellH; CellH > 0 && y < CellGridH; y += CellH)
			{
				PreviewCanvas.Children.Add(new Line { Y1 = y, Y2 = y, X2 = CellGridW, Stroke = Brushes.Red });
			}
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			// The chip size must be positive and fit inside the grid, which also makes GridX and
			// GridY at least 1.
			if (CellW == 0 || CellH == 0 || CellW > CellGridW || CellH > CellGridH)
			{
				MessageBox.Show("チップサイズは1以上で画像より小さくしてください");
				return;
			}

			Directory.CreateDirectory(PathText);
			string name = System.IO.Path.GetFileNameWithoutExtension(imagePath);
			string ext = System.IO.Path.GetExtension(imagePath);

			// Tiles from an earlier OK are dropped, so SeparateItems matches this run only.
			SeparateItems.Clear();
			for (int y = 0; y < GridY; y++)
			{
				for (int x = 0; x < GridX; x++)
				{
					// Chip (x, y) starts at pixel (x*CellW, y*CellH). For example, chip (2, 1)
					// with 32x32 cells starts at (64, 32).
					CroppedBitmap chip = new CroppedBitmap(sourceImage, new Int32Rect(x * CellW, y * CellH, CellW, CellH));
					CombineContaner contaner = new CombineContaner();
					contaner.cellX = x;
					contaner.cellY = y;

					//全部透明なチップはファイルを作らない
					if (!IsTransparent(chip))
					{
						// Files are named name_x_y plus the source extension, so SaveImage picks
						// an encoder of the source type. For example: map_2_1.png.
						string chipPath = System.IO.Path.Combine(PathText, name + "_" + x + "_" + y + ext);
						WpfImgSrc.SaveImage(chip, chipPath);
						contaner.path = new Uri(chipPath);
					}
					SeparateItems.Add(contaner);
				}
			}
			DialogResult = true;
		}

		/// <summary>
		/// 全てのピクセルが完全に透明か
		/// </summary>
		static bool IsTransparent(BitmapSource chip)
		{
			// Converting to Bgra32 puts alpha at byte 3 of each 4-byte pixel, whatever the source
			// format, so every fourth byte is tested.
			FormatConvertedBitmap bgra = new FormatConvertedBitmap(chip, PixelFormats.Bgra32, null, 0);
			byte[] pixels = new byte[bgra.PixelWidth * bgra.PixelHeight * 4];
			bgra.CopyPixels(pixels, bgra.PixelWidth * 4, 0);
			return pixels.Where((value, index) => index % 4 == 3).All(alpha => alpha == 0);
		}
	}
}
