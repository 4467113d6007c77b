namespace GGD_Wpf.Render
{
	/// <summary>
	/// WPF描画クラス
	/// </summary>
	public class WpfVisual
	{
	}
}
