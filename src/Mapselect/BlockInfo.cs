using SimpleJSON;
using UnityEngine;

/// <summary>
/// ブロック情報
/// </summary>
public class BlockInfo {

	public int ID;					// int ID
	public int PosX;				// int　位置X座標
	public int PosY;				// int　位置Y座標
	public int Star;				// int　ステージの星数
	public int Crystal;				// int　クリスタル
	public int IsRelease;			// int　フラグ　0:未開放　1:開放済み
	public int isEndroll;			// int　フラグ　0:未エンディング再生　1:エンディング再生済み

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(JSONNode data) {
		ID = data ["id"].AsInt;
		PosX = data ["posX"].AsInt;
		PosY = data ["posY"].AsInt;
		Star = data ["star"].AsInt;
		Crystal = data ["crystal"].AsInt;
		IsRelease = data ["isRelease"].AsInt;
		isEndroll = data ["isEndroll"].AsInt;
	}
}
