/*
 * Three alignments for number images, valued 0 to 2 in order.
 */
namespace home
{
	/// <summary>数字画像の寄せ方</summary>
	public enum RenderAdjustment
	{
		Center,
		Left,
		Right,
	}
}
