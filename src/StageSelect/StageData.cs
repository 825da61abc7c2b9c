using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マッピングデータ
/// </summary>
public class StageInfo
{
	/// <summary>
	/// Jsonデータのパス
	/// </summary>
	[SerializeField]
	private TextAsset jsonData;
	public Text text;
	
	public int ID;						// int ステージの　ID
	public int PosX;					// int　位置X座標
	public int PosY;					// int　位置Y座標
	public int No;						// int　ステージ　No
	public int StageType;				// int　ゲームのタイプ
	public int Limit;					// int　ノルマのターン数
	public int ConstHeart;				// int　消費するハート数
	public int GranExp;					// int　獲得経験値
	public int CureHeart;				// int　ステージクリア時回復するハート数
	public int IsCelar;					// int　ステージクリア状態　0:未クリア 1:クリア
	public int IsConversation;			// int ステージクリア時会話を発生させるフラグ
	public string ConversationFile;		// string 固有会話の名前
	public int Restart;					// int 再挑戦を促すステージフラグ
	public int IsRestart;				// int　ステージの再挑戦　0:不可　1:可能
	public int HightScore;				// int　ハイスコア
	public int Star;					// int　ステージの星数
	public int isBonus;					// int　報酬ステージ
	public string BossName;				// string　ボス名
	public int ContinueCrystal;			// コンティニュー用クリスタル消費数
	public int ContinueMove;			// コンティニューで戻るターン数
	public string[] StageGimmick;		// string ステージギミックID

	public int[] StarScore;				// int　星ゲットの段階設定
	public int[] ExpRate;				// int　経験値取得の段階設定
	public int nextBlock;				// int　次のエリアに移動するためのポイント

	/// <summary>
	/// 落とすカードの情報
	/// </summary>
	public List<DropCard> DropCards = new List<DropCard> ();

	/// <summary>
	/// クリアターゲット情報
	/// </summary>
	public List<Target> ClearTarget = new List<Target>();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(JSONNode data) {
		ID = data ["id"].AsInt;
		PosX = data ["posX"].AsInt;
		PosY = data ["posY"].AsInt;
		No = data ["no"].AsInt;
		StageType = data ["type"].AsInt;
		Limit = data ["limit"].AsInt;
		ConstHeart = data ["costHeart"].AsInt;
		GranExp = data ["granExp"].AsInt;
		CureHeart = data ["cureHeart"].AsInt;
		IsCelar = data ["isClear"].AsInt;
		IsConversation = data ["isConversation"].AsInt;
		ConversationFile = data ["conversationFile"];
		Restart = data ["restart"].AsInt;
		IsRestart = data ["isRestart"].AsInt;
		HightScore = data ["hiScore"].AsInt;
		Star = data ["star"].AsInt;
		isBonus = data ["is_bonus"].AsInt;
		ContinueCrystal = data ["continue_crystal"].AsInt;
		// The field names differ from the keys here: ContinueMove is read from "restart_turn".
		ContinueMove = data ["restart_turn"].AsInt;
		BossName = data ["boss_name"];
		// Only the first three entries of starScore and expRate are read. Missing ones become 0
		// and extra ones are dropped.
		StarScore = new int[]{ data["starScore"][0].AsInt, data["starScore"][1].AsInt, data["starScore"][2].AsInt};
		ExpRate = new int[]{ data["expRate"][0].AsInt, data["expRate"][1].AsInt, data["expRate"][2].AsInt};
		nextBlock = data ["next_check_point"].AsInt;

		// Comma-separated IDs, for example "3,5" gives {"3", "5"}. If the null check fails,
		// StageGimmick stays null and readers must allow for that.
		string stGimic = data ["stage_gimic_id"];
		if (stGimic != null) {
			StageGimmick = stGimic.Split (',');
		}

		// Targets are appended, so running Init twice on one StageInfo doubles ClearTarget.
		for (int i = 0; i < data ["target"].Count; i++) {
			ClearTarget.Add(new Target(data ["target"][i]["id"].AsInt, data ["target"][i]["value"].AsInt));
		}
	}
}

/// <summary>
/// 落とすカードの情報
/// </summary>
public class DropCard{
	public int ID;
	public DropCard(int id){
		ID = id;
	}
}

/// <summary>
/// クリアターゲット
/// </summary>
public class Target{
	public int ID;
	public int Value;
	public Target(int id, int val){
		ID = id;
		Value = val;
	}
}
