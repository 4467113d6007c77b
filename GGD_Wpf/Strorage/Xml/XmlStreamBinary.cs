using System.Xml.Linq;

namespace GGD_Wpf.Strorage.Xml
{
	/// <summary>
	/// xml操作クラス
	/// </summary>
	public class XmlStreamBinary
	{
		/// <summary>
		/// 文書をファイルに書く(UTF-8、上書き)
		/// </summary>
		public void Save(string path, XDocument xdoc)
		{
			xdoc.Save(path);
		}

		/// <summary>
		/// ファイルのルート要素
		/// </summary>
		public XElement Load(string path)
		{
			return XElement.Load(path);
		}
	}
}
