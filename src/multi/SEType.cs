/*
 * Two sound-effect sources: Button is 0 and Other is 1.
 */
namespace multi
{
	/// <summary>SEを鳴らす音源</summary>
	public enum SEType
	{
		Button,
		Other,
	}
}
