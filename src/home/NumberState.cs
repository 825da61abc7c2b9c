/*
 * Three kinds of number image, valued 0 to 2 in order.
 */
namespace home
{
	/// <summary>数字画像の種類</summary>
	public enum NumberState
	{
		Cost,
		Count,
		Heart,
	}
}
