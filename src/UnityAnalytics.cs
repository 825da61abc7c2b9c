/*
 * Sends Unity Analytics custom events with fixed event names and parameter keys. Each method
 * builds a new dictionary. The stage events share the stage, score and evi keys from StageData,
 * and the clear event adds restOfTurn.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>解析イベントの送信 (Unity Analytics のカスタムイベント)</summary>
public static class UnityAnalytics
{
	/// <summary>ホームに置いたキャラ</summary>
	public static void HomeCharacterEvent(string systemName)
	{
		Analytics.CustomEvent("HomeCharacter", new Dictionary<string, object> { { "character", systemName } });
	}

	/// <summary>パズルのリーダーキャラ</summary>
	public static void LeaderCharacterEvent(string systemName)
	{
		Analytics.CustomEvent("LeaderCharacter", new Dictionary<string, object> { { "character", systemName } });
	}

	/// <summary>スキルを使った</summary>
	public static void SkillUse(string skillSystemName, string charaName)
	{
		Analytics.CustomEvent("SkillUse", new Dictionary<string, object> { { "skill", skillSystemName }, { "character", charaName } });
	}

	/// <summary>ステージを始めた</summary>
	public static void StageLoadEvent(string stageId)
	{
		Analytics.CustomEvent("StageLoad", new Dictionary<string, object> { { "stage", stageId } });
	}

	/// <summary>ステージに負けた (コンティニュー前)</summary>
	public static void StageFailedEvent(string stageId, int score, int evi)
	{
		Analytics.CustomEvent("StageFailed", StageData(stageId, score, evi));
	}

	/// <summary>コンティニューした</summary>
	public static void StageContinueEvent(string stageId, int score, int evi)
	{
		Analytics.CustomEvent("StageContinue", StageData(stageId, score, evi));
	}

	/// <summary>ゲームオーバーでやめた</summary>
	public static void StageGameOverEvent(string stageId, int score, int evi)
	{
		Analytics.CustomEvent("StageGameOver", StageData(stageId, score, evi));
	}

	/// <summary>ステージをクリアした</summary>
	public static void StageClearEvent(string stageId, int score, int evi, int restOfTurn)
	{
		Dictionary<string, object> data = StageData(stageId, score, evi);
		// Add cannot hit a duplicate key, because StageData returns a new dictionary on each call
		// and never includes restOfTurn.
		data.Add("restOfTurn", restOfTurn);
		Analytics.CustomEvent("StageClear", data);
	}

	static Dictionary<string, object> StageData(string stageId, int score, int evi)
	{
		// The failed, continue, game-over and clear events all use these three keys, so renaming
		// one here changes it in all four events.
		return new Dictionary<string, object> { { "stage", stageId }, { "score", score }, { "evi", evi } };
	}
}
