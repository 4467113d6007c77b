/*
 * Fills file dialog filters: one pattern for project files, all readable image extensions for
 * opening images, and one entry per image type for saving. SelectExt picks the save filter entry
 * whose extensions include a given one.
 */
using System;
using System.Linq;
using GGD_Wpf.Render.Src;
using Microsoft.Win32;

namespace GGD_Wpf.WpfForm
{
	/// <summary>
	/// ダイアログ設定クラス
	/// </summary>
	public class DialogSettings
	{
		/// <summary>
		/// 保存できる画像の種類と拡張子
		/// </summary>
		static readonly string[][] ImageTypes =
		{
			new[] { "PNG 画像", "png" },
			new[] { "BMP 画像", "bmp" },
			new[] { "JPEG 画像", "jpg", "jpeg", "jpe", "jfif" },
			new[] { "GIF 画像", "gif" },
			new[] { "TIFF 画像", "tif" },
			new[] { "WMP 画像", "wmp" },
		};

		public void OpenDlgInit(OpenFileDialog ofd, string pattern)
		{
			InitPattern(ofd, pattern);
		}

		public void SaveDlgInit(SaveFileDialog sfd, string pattern)
		{
			InitPattern(sfd, pattern);
		}

		void InitPattern(FileDialog dlg, string pattern)
		{
			// For example, the pattern *.tilemap gives the filter "(*.tilemap)|*.tilemap" and the
			// default extension tilemap.
			dlg.Filter = "(" + pattern + ")|" + pattern;
			dlg.DefaultExt = System.IO.Path.GetExtension(pattern).TrimStart('.');
		}

		/// <summary>
		/// 読み込める画像の拡張子で絞り込む
		/// </summary>
		public void OpenImgDlgInit(OpenFileDialog ofd)
		{
			string exts = string.Join(";", new ExtendImgSrc().getImageExts().Select(ext => "*" + ext));
			ofd.Filter = "画像ファイル(" + exts + ")|" + exts;
		}

		/// <summary>
		/// 画像の種類ごとのフィルタ
		/// </summary>
		public void SaveImgDlgInit(SaveFileDialog sfd)
		{
			sfd.Filter = string.Join("|", ImageTypes.Select(type =>
			{
				string exts = string.Join(";", type.Skip(1).Select(ext => "*." + ext));
				// The first array item is the label and the rest are extensions. The JPEG entry
				// reads "JPEG 画像(*.jpg;*.jpeg;*.jpe;*.jfif)|" followed by the same list.
				return type[0] + "(" + exts + ")|" + exts;
			}));
		}

		/// <summary>
		/// 拡張子(ドットは有無どちらも可)の種類を選ぶ
		/// </summary>
		public void SelectExt(SaveFileDialog sfd, string ext)
		{
			ext = ext.TrimStart('.').ToLower();
			int index = Array.FindIndex(ImageTypes, type => type.Skip(1).Contains(ext));
			if (index >= 0)
			{
				// FilterIndex is 1-based, so ImageTypes index 2 (JPEG) selects entry 3. An unknown
				// extension leaves the dialog unchanged.
				sfd.FilterIndex = index + 1;
				sfd.DefaultExt = ext;
			}
		}
	}
}
