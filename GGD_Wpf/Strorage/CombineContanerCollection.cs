/*
 * Holds the grid settings and the tile list of a tile map, and writes them as one XML element with
 * a child element per tile. Loading replaces the settings and tiles only when it is given this
 * element. OldLoadZip reads the same element from a zip entry of the old project format.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using GGD_Wpf.Strorage.Xml;

namespace GGD_Wpf.Strorage
{
	/// <summary>
	/// タイルの一覧とグリッドの設定
	/// </summary>
	public class CombineContanerCollection : List<CombineContaner>
	{
		public int cellW;
		public int cellH;
		public int Width;
		public int Height;
		public int dpiX;
		public int dpiY;
		public int MaxCellX;
		public int MaxCellY;

		public XElement SaveElement(XNamespace ns)
		{
			XElement root = new XElement(ns + "CombineContanerCollection",
				new XAttribute("cellW", cellW),
				new XAttribute("cellH", cellH),
				new XAttribute("Width", Width),
				new XAttribute("Height", Height),
				new XAttribute("dpiX", dpiX),
				new XAttribute("dpiY", dpiY),
				new XAttribute("MaxCellX", MaxCellX),
				new XAttribute("MaxCellY", MaxCellY));
			foreach (CombineContaner contaner in this)
			{
				// A null path writes no path attribute, because XElement skips null content.
				// Loading turns the missing attribute back into null, which marks an empty tile.
				root.Add(new XElement(ns + "CombineContaner",
					new XAttribute("cellX", contaner.cellX),
					new XAttribute("cellY", contaner.cellY),
					contaner.path == null ? null : new XAttribute("path", contaner.path.AbsoluteUri)));
			}
			return root;
		}

		/// <summary>
		/// 自分の要素のときだけ読み込む。他の要素なら空のまま
		/// </summary>
		public void LoadElement(XElement element)
		{
			if (element.Name.LocalName != "CombineContanerCollection")
			{
				return;
			}
			cellW = (int)element.Attribute("cellW");
			cellH = (int)element.Attribute("cellH");
			Width = (int)element.Attribute("Width");
			Height = (int)element.Attribute("Height");
			dpiX = (int)element.Attribute("dpiX");
			dpiY = (int)element.Attribute("dpiY");
			MaxCellX = (int)element.Attribute("MaxCellX");
			MaxCellY = (int)element.Attribute("MaxCellY");
			// Clear runs only after every setting is read, so an element missing an attribute
			// throws before any tiles are dropped.
			Clear();
			// Every child element is read as a tile, whatever its name.
			foreach (XElement item in element.Elements())
			{
				CombineContaner contaner = new CombineContaner();
				contaner.cellX = (int)item.Attribute("cellX");
				contaner.cellY = (int)item.Attribute("cellY");
				XAttribute path = item.Attribute("path");
				contaner.path = path == null ? null : new Uri(path.Value);
				Add(contaner);
			}
		}

		/// <summary>
		/// バージョン0.3.0.0のzipの項目から読み込む
		/// </summary>
		public void OldLoadZip(Ionic.Zip.ZipEntry entry)
		{
			LoadElement(XmlZip.LoadEntry(entry));
		}
	}
}
