/*
 * Holds static sprite caches keyed by file name, plus helpers that load a prefab and sprites from
 * Resources. The dictionaries are shared by every caller, and nothing here adds entries to them.
 */
using UnityEngine;
using System.Collections.Generic;
namespace SubStorySelectScene {
public class ResourceManager : MonoBehaviour {
#region Constants
	private const string STORY_BUTTON_PATH				= "Prefabs/characterButton";

#endregion

#region Member
	// member
	public static List<string>		    stillName       = new List<string>();
	public static Dictionary<string, Sprite>	Stilles			 = new Dictionary<string, Sprite>();
	public static Dictionary<string, Sprite>	BackGround       = new Dictionary<string, Sprite>();
	public static Dictionary<string, Sprite>	Banneres		 = new Dictionary<string, Sprite>();
	public static Dictionary<string, Sprite>	StoryTitles      = new Dictionary<string, Sprite>();
	public static Dictionary<string, Sprite>    SpecialStoryTitles  = new Dictionary<string, Sprite>();
	public static Dictionary<string, Sprite>	StoryButtones    = new Dictionary<string, Sprite>();
	public static Dictionary<string, Sprite>	Profiles         = new Dictionary<string, Sprite>();
	/// <summary>
	/// Logs every key before the lookup and returns null when the key is missing.
	/// </summary>
	public static Sprite Still (string s){
		Debug.Log("Still key 一覧");


		foreach(string key in Stilles.Keys)
		{
			Debug.Log(key);
		}

		if (!Stilles.ContainsKey ( s )) {
			Debug.Log("not found:" + s);
			return null;
		}
		return Stilles [ s ];
	}

	public static Sprite GalleryBackGround ( string s ) {
		if (BackGround.ContainsKey(s)) {
			return BackGround [ s ];
		}
		return null;
	}

	public static Sprite Banner ( string s ) {
		if (Banneres.ContainsKey(s)) {
			return Banneres [ s ];
		}
		return null;
	}

	public static GameObject CharacterButtonPrefab ()
	{
		return Resources.Load(STORY_BUTTON_PATH) as GameObject;
	}

	/// <summary>
	/// Unlike Still, GalleryBackGround and Banner, these lookups throw KeyNotFoundException when
	/// the key is missing.
	/// </summary>
	public static Sprite StoryTitle ( string s ) {
		return StoryTitles [ s ];
	}
	public static Sprite SpecialStoryTitle ( string s ) {
		return SpecialStoryTitles [ s ];
	}

	public static Sprite StoryButton ( string s ) {
		return StoryButtones [ s ];
	}

	public static Sprite Profile ( string s ) {
		// Profiles are keyed with a _profiles suffix, so "abc" looks up "abc_profiles".
		return Profiles [ s + "_profiles" ];
	}

    public static AudioClip BGM ( string s ) {
		AudioClip sound = null;
		return sound;
	}

	public static Sprite UtageStartingBackground(string s){
		Debug.Log("s = "+s);
		// Loads from Resources/Sprites/UtageStart; Resources.Load returns null when no such sprite
		// exists.
		Debug.Assert (Resources.Load<Sprite>("Sprites/UtageStart/"+s)!=null);
		return Resources.Load<Sprite>("Sprites/UtageStart/"+s);
	}

	public static Sprite UtageStartStoryNumber(int num){
		// Story numbers are zero-padded to two digits; for example, 5 loads cover_title_story05.
		Debug.Assert(Resources.Load<Sprite>("Sprites/UtageStart/"+"cover_title_story"+num.ToString("00"))!=null);
		return Resources.Load<Sprite>("Sprites/UtageStart/"+"cover_title_story"+num.ToString("00"));

	}

#endregion

}
}
