/*
 * Keeps the selected character id and scenario type in static fields, so any scene can read them
 * without a reference. Fetch refreshes both from NovelData, and Display logs them.
 */
using UnityEngine;
using torretroLib;
using multi;


// どのキャラクターが選択されたか
// 特殊目的でキャラクターが既に選択されているときこれをオンにして使います
public class SubstoryDataSender : MonoBehaviour
{
    /// <summary>
    /// 外部エディタからキャラクターIDを設定します
    /// </summary>
    public static bool characterIsSpecified = false;
    public static ScenarioType scenarioType = ScenarioType.Normal;

    /// <summary>
    /// Fetch casts NovelData.ScenarioType straight to this enum, so 0 is Normal, 1 Kizuna and 2
    /// Event.
    /// </summary>
    public enum ScenarioType
    {
        Normal = 0,
        Kizuna,
        Event,
    }

    public static int characterId = 1;

    public static void Fetch()
    {
        characterId   = SingletonMonoBehaviour<SceneDataManager>.Instance.NovelData.CharacterId;
        scenarioType  = (ScenarioType)SingletonMonoBehaviour<SceneDataManager>.Instance.NovelData.ScenarioType;
    }

    [ContextMenu("Display the state")]
    public static void Display()
    {
        Debug.Log("characterIsSpecified : " + characterIsSpecified);
        Debug.Log("characterId : " + characterId);
        Debug.Log("scenarioType : " + scenarioType);
    }
}
