/*
 * Holds the DPI, size, pixel format, palette and file extension of a bitmap to write, and turns
 * them into one XML element and back. The palette is never serialized, so a loaded setting has a
 * null palette, and ConvertFormat then builds one from the image when the format is indexed.
 */
using System.Xml.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GGD_Wpf.Render
{
	/// <summary>
	/// 出力するビットマップの設定
	/// </summary>
	public class BitmapSettings
	{
		public double DpiX { get; set; }
		public double DpiY { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		public int PixelWidth { get; set; }
		public int PixelHeight { get; set; }

		/// <summary>
		/// ピクセル形式
		/// </summary>
		public PixelFormat Format { get; set; } = PixelFormats.Pbgra32;

		/// <summary>
		/// パレット(インデックス形式のときのみ)
		/// </summary>
		public BitmapPalette Palette { get; set; }

		/// <summary>
		/// 拡張子(ドット付き)
		/// </summary>
		public string Extention { get; set; } = ".png";

		/// <summary>
		/// 設定を要素に書き出す(パレットは書かない)
		/// </summary>
		public XElement SaveElement(XNamespace ns)
		{
			return new XElement(ns + "BitmapSettings",
				new XAttribute("DpiX", DpiX),
				new XAttribute("DpiY", DpiY),
				new XAttribute("Width", Width),
				new XAttribute("Height", Height),
				new XAttribute("PixelWidth", PixelWidth),
				new XAttribute("PixelHeight", PixelHeight),
				new XAttribute("Format", Format.ToString()),
				new XAttribute("Extention", Extention));
		}

		/// <summary>
		/// 自分の要素のときだけ設定を読み込む
		/// </summary>
		public void LoadElement(XElement element)
		{
			// An element with another name leaves every property unchanged.
			if (element.Name.LocalName != "BitmapSettings")
			{
				return;
			}
			DpiX = (double)element.Attribute("DpiX");
			DpiY = (double)element.Attribute("DpiY");
			Width = (double)element.Attribute("Width");
			Height = (double)element.Attribute("Height");
			PixelWidth = (int)element.Attribute("PixelWidth");
			PixelHeight = (int)element.Attribute("PixelHeight");
			// Format goes out as its ToString text and comes back through PixelFormatConverter, so
			// the two must agree on the name.
			Format = (PixelFormat)new PixelFormatConverter().ConvertFromString((string)element.Attribute("Format"));
			// The palette is not read from XML. Null here makes ConvertFormat build one from the
			// image for an indexed format.
			Palette = null;
			Extention = (string)element.Attribute("Extention");
		}
	}
}
