/*
 * Keeps a project's name, extension and folder, and derives the project file path from them. Init
 * places the project under a folder in My Documents named after the entry assembly. ProjDir can be
 * reassigned afterwards, and ProjPath and ConfigPath follow it. SaveElement writes each property
 * as a child element.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace GGD_Wpf.Strorage
{
	/// <summary>
	/// プロジェクトの場所
	/// </summary>
	public class StorageProjInfo
	{
		public string ProjName { get; set; }

		/// <summary>
		/// 拡張子(ドット無し)
		/// </summary>
		public string ProjExt { get; set; }

		public string ProjDir { get; set; }

		public string BuildConfig { get; set; }

		public string BuildTarget { get; set; }

		/// <summary>
		/// ドキュメントフォルダにあるこのソフトのプロジェクトフォルダ
		/// </summary>
		public string RootProjDir
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Assembly.GetEntryAssembly().GetName().Name);
			}
		}

		/// <summary>
		/// プロジェクトファイルのパス
		/// </summary>
		public string ProjPath
		{
			get
			{
				// For example, ProjDir C:\p, ProjName map and ProjExt tilemap give
				// C:\p\map.tilemap. ProjExt therefore carries no dot.
				return Path.Combine(ProjDir, ProjName + "." + ProjExt);
			}
		}

		/// <summary>
		/// 画像をコピーするフォルダ(プロジェクトフォルダ)
		/// </summary>
		public string ConfigPath
		{
			get
			{
				return ProjDir;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(string name)
		{
			ProjName = name;
			ProjDir = Path.Combine(RootProjDir, name);
		}

		public XElement SaveElement(XNamespace ns)
		{
			return new XElement(ns + "StorageProjInfo",
				new XElement(ns + "ProjName", ProjName),
				new XElement(ns + "ProjExt", ProjExt),
				new XElement(ns + "ProjDir", ProjDir),
				new XElement(ns + "BuildConfig", BuildConfig),
				new XElement(ns + "BuildTarget", BuildTarget));
		}
	}
}
