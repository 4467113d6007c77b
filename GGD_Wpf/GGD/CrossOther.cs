namespace GGD
{
	/// <summary>
	/// 内部ライブラリ
	/// </summary>
	public class CrossOther
	{
	}
}
