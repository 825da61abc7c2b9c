/*
 * Three audio kinds, BGM, SE and Voice, valued 0 to 2.
 */
namespace multi
{
	/// <summary>音源の種別 (出力先のミキサーグループ)</summary>
	public enum GameAudioType
	{
		BGM,
		SE,
		Voice,
	}
}
