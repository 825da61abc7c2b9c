using UnityEngine;

/// <summary>サブストーリー (Utage) のデータがまだないときに出す「先にダウンロード」のウインドウ</summary>
public class StoryDownloadWin : MonoBehaviour
{
	/// <summary>ウインドウ本体</summary>
	public WindowAnimation downloadWin;
}
