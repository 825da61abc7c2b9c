using UnityEngine;
using SimpleJSON;

/// <summary>Class StageDataManager. ステージデータ管理</summary>
[CreateAssetMenu]
public class StageDataManager : ScriptableObject
{
	/// <summary>The event map ID</summary>
	public int EventMapID;

	/// <summary>The stage ID</summary>
	public int stageID;

	/// <summary>The is clear</summary>
	public int isClear;

	/// <summary>The map ID</summary>
	public int MapId = 1;

	/// <summary>The constant heart</summary>
	public int ConstHeart = 1;

	/// <summary>The continue crystal</summary>
	public int ContinueCrystal = 1;

	/// <summary>The continue move</summary>
	public int ContinueMove = 1;

	/// <summary>Type of the stage</summary>
	public int StageType        = 1;

	/// <summary>The character icon position</summary>
	public int CharIconPos      = 1;

	/// <summary>The character event icon position</summary>
	public int CharEventIconPos = 1;

	/// <summary>The is debug</summary>
	public bool isDebug = false;

	/// <summary>The is skill debug</summary>
	public bool isSkillDebug = false;

	/// <summary>The is leader skill debug</summary>
	public bool isLeaderSkillDebug = false;

	/// <summary>The debug stage number</summary>
	public int DebugStageNum    = 0;

	/// <summary>The party debug</summary>
	[Header("デバッグ用")]
	public int[]partyDebug = new int[4];

	/// <summary>パズルデータ詳細</summary>
	public JSONNode puzzleData;

	/// <summary>The party</summary>
	public PartyInfo party;

	/// <summary>リーダースキルリプレイ用の蓄積データ</summary>
	public string leaderskill;

	/// <summary>The leader skill number</summary>
	public int leaderskillnumber;

    /// <summary>Initializes the debug.</summary>
	/// <param name="stagenum"> The stagenum.</param>
    public void InitDebug(int stagenum) {
		// A debug stage is treated as already cleared and costs no hearts (ConstHeart 0).
		this.stageID   = stagenum;
		this.isClear   = 1;
		this.ConstHeart = 0;
		// The bound of 4 matches the length of partyDebug, so changing one requires the other.
		// Slots get indices 0 to 3.
		for (int i = 0; i < 4; i++) {
			this.partyDebug[i] = i;
		}
    }
}
