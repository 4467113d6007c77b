/*
 * Lists the lowercase, dot-prefixed image extensions used in open-file filters, and wraps
 * ReadImage for a Uri or a file path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace GGD_Wpf.Render.Src
{
	/// <summary>
	/// 画像登録クラス
	/// </summary>
	public class ExtendImgSrc : WpfImgSrc
	{
		/// <summary>
		/// 扱う画像の拡張子(小文字、ドット付き)
		/// </summary>
		public List<string> getImageExts()
		{
			return new List<string> { ".bmp", ".jpg", ".jpeg", ".jpe", ".jfif", ".png", ".tif", ".gif", ".wmp" };
		}

		public BitmapSource Load(Uri uri, bool isOnLoad)
		{
			return ReadImage(uri, isOnLoad);
		}

		public BitmapSource Load(string path, bool isOnLoad)
		{
			// The string must be an absolute path, because new Uri throws on a relative one.
			return ReadImage(new Uri(path), isOnLoad);
		}
	}
}
