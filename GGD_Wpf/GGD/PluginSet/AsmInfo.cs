/*
 * Reads the file version of the entry assembly from its AssemblyFileVersion attribute, and returns
 * null when the attribute is absent.
 */
using System.Reflection;

namespace GGD.PluginSet
{
	/// <summary>
	/// ソフト情報
	/// </summary>
	public class AsmInfo
	{
		/// <summary>
		/// 起動したアセンブリのファイルバージョン
		/// </summary>
		public string FileVersion
		{
			get
			{
				AssemblyFileVersionAttribute attr = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>();
				return attr == null ? null : attr.Version;
			}
		}
	}
}
