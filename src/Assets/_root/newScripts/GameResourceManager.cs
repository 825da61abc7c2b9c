/*
 * Maps each sprite category to a Resources subfolder and loads sprites from under "Sprite/". The
 * static dictionary is shared by every instance and is filled by Init for the listed scene types.
 * GetSprite reads that dictionary, so Init must run for the current scene before any sprite
 * lookup.
 */
using System.Collections.Generic;
using DG.Tweening;
using torretroLib;
using UnityEngine;
using UnityEngine.Purchasing;
using SimpleJSON;

public class GameResourceManager : SingletonMonoBehaviour<GameResourceManager>
{

    [SerializeField]
    GameDataManager gameData;

    AssetBundle assetBundleCache;

    public enum SpriteResourceType
    {
        card,
        cardIcon_s,
        cardIcon_l,
        cutin,        
    }

    /// <summary>
    /// Category-to-folder table, static so GetSprite works without an instance; a category absent
    /// from it makes GetSprite throw KeyNotFoundException.
    /// </summary>
    static Dictionary<SpriteResourceType, string> sprite = new Dictionary<SpriteResourceType, string>();

    void Awake()
    {
        // Only the registered singleton keeps running; a duplicate destroys just this component,
        // not its GameObject.
        if (this != SingletonMonoBehaviour<GameResourceManager>.Instance)
        {
            Destroy(this);
            return;
        }
        sprite.Clear();
    }

	/// <summary>辞書登録</summary>
	public static void Init(SceneState state)
    {
        // Cleared first because Dictionary.Add throws on a key already present, so a second Init
        // would fail without it.
        sprite.Clear();
        ChangeSceneState(state);
    }

    static void ChangeSceneState(SceneState state)
    {
        // Only Map, Game, Gacha and PartySelect register folders; any other state leaves the table
        // empty.
        switch (state){
            case SceneState.Map:
            case SceneState.Game:
            case SceneState.Gacha:
            case SceneState.PartySelect:
                sprite.Add(SpriteResourceType.card, "card/");
                sprite.Add(SpriteResourceType.cardIcon_s, "cardIcon_s/");
                sprite.Add(SpriteResourceType.cardIcon_l, "cardIcon_l/");
                sprite.Add(SpriteResourceType.cutin, "cut_in/");
            break;
        }

    }

    /// <summary> スプライト取得(from Resources) </summary>
    public static Sprite GetSprite(SpriteResourceType type, string name)
    {
        Sprite sp;
        switch (type)
        {
            case SpriteResourceType.cardIcon_s:
                // Example: name "101" gives "Sprite/cardIcon_s/101_icons"; if that asset does not
                // load, the "leader" sprite in the same folder is returned instead.
                string pathId = "Sprite/" + sprite[type] + name + "_icons";
                sp = Resources.Load(pathId, typeof(Sprite)) as Sprite;
                if(sp == null)
                    sp = Resources.Load("Sprite/" + sprite[type] + "leader", typeof(Sprite)) as Sprite;
                break;
            default:
                string pathName = "Sprite/" + sprite[type] + name;
                sp = Resources.Load(pathName, typeof(Sprite)) as Sprite;
                break;
        }


        return sp;
    }

}
