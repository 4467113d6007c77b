using System;

namespace GGD_Wpf.Strorage
{
	/// <summary>
	/// タイル一つ
	/// </summary>
	public class CombineContaner
	{
		public int cellX;
		public int cellY;

		/// <summary>
		/// 画像(nullなら空のタイル)
		/// </summary>
		public Uri path;
	}
}
