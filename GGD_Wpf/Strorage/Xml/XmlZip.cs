/*
 * Opens a zip file with DotNetZip and enumerates its entries, and LoadEntry parses one entry as
 * XML. The instance holds the open ZipFile until Dispose is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Ionic.Zip;

namespace GGD_Wpf.Strorage.Xml
{
	/// <summary>
	/// zipの項目を列挙する(zipでないファイルは例外)
	/// </summary>
	public class XmlZip : IDisposable, IEnumerable<ZipEntry>
	{
		ZipFile zip;

		public XmlZip(string path)
		{
			zip = ZipFile.Read(path);
		}

		public IEnumerator<ZipEntry> GetEnumerator()
		{
			return zip.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Dispose()
		{
			zip.Dispose();
		}

		/// <summary>
		/// 項目のXMLを読み込む
		/// </summary>
		public static XElement LoadEntry(ZipEntry entry)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				entry.Extract(ms);
				// Extract leaves the stream at its end, so the stream is rewound before parsing.
				ms.Position = 0;
				return XElement.Load(ms);
			}
		}
	}
}
