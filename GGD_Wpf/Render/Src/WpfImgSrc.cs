/*
 * Loads images into BitmapImage objects, converts pixel formats, and picks an encoder from a file
 * extension to save a bitmap. ReadImage is shared with ExtendImgSrc, and SaveImage is the write
 * path for cut chips and previewed output.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GGD_Wpf.Render.Src
{
	/// <summary>
	/// 画像読み込みソース
	/// </summary>
	public class WpfImgSrc
	{
		/// <summary>
		/// インデックス形式
		/// </summary>
		static readonly PixelFormat[] IndexedFormats = { PixelFormats.Indexed1, PixelFormats.Indexed2, PixelFormats.Indexed4, PixelFormats.Indexed8 };

		/// <summary>
		/// 画像ファイルを全部読み込む(ファイルは開いたままにしない)
		/// </summary>
		public BitmapSource load(Uri uri)
		{
			return ReadImage(uri, true);
		}

		/// <summary>
		/// 画像ファイルを読み込む。isOnLoadなら全部読み込んでファイルを閉じる
		/// </summary>
		protected static BitmapSource ReadImage(Uri uri, bool isOnLoad)
		{
			BitmapImage bmp = new BitmapImage();
			bmp.BeginInit();
			// OnLoad decodes the whole file during EndInit so the file is released. Without it,
			// the file may be read later, when the image is first used.
			if (isOnLoad)
			{
				bmp.CacheOption = BitmapCacheOption.OnLoad;
			}
			bmp.UriSource = uri;
			bmp.EndInit();
			return bmp;
		}

		/// <summary>
		/// 指定のピクセル形式に変換(インデックス形式でパレットが無ければ画像から作る)
		/// </summary>
		public BitmapSource ConvertFormat(BitmapSource src, PixelFormat format, BitmapPalette palette)
		{
			// An indexed format needs a palette, so one is built from the image with 2^bpp colors.
			// For example, Indexed4 gives 1 << 4 = 16 entries.
			if (palette == null && IndexedFormats.Contains(format))
			{
				palette = new BitmapPalette(src, 1 << format.BitsPerPixel);
			}
			return new FormatConvertedBitmap(src, format, palette, 0);
		}

		/// <summary>
		/// 拡張子に合うエンコーダ
		/// </summary>
		public static BitmapEncoder CreateEncoder(string ext)
		{
			// The leading dot and letter case are ignored, so ".JPG" and "jpg" both give JPEG. An
			// unknown or empty extension falls back to PNG.
			switch (ext.TrimStart('.').ToLower())
			{
				case "bmp":
					return new BmpBitmapEncoder();
				case "jpg":
				case "jpeg":
				case "jpe":
				case "jfif":
					return new JpegBitmapEncoder();
				case "gif":
					return new GifBitmapEncoder();
				case "tif":
					return new TiffBitmapEncoder();
				case "wmp":
					return new WmpBitmapEncoder();
				default:
					return new PngBitmapEncoder();
			}
		}

		/// <summary>
		/// 拡張子のエンコーダでファイルに書き出す
		/// </summary>
		public static void SaveImage(BitmapSource src, string path)
		{
			// The encoder follows the path's extension, so a path without one is saved as PNG.
			BitmapEncoder encoder = CreateEncoder(Path.GetExtension(path));
			encoder.Frames.Add(BitmapFrame.Create(src));
			using (FileStream fs = new FileStream(path, FileMode.Create))
			{
				encoder.Save(fs);
			}
		}
	}
}
