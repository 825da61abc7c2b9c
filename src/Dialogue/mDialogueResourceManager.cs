/*
 * Loads mini-ADV scenario sheets, sprites and audio. Local items come straight from Resources
 * under Dialogue/ on every call. Other items are looked up by name in the two public dictionaries,
 * which this class only reads and clears.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialogue
{
	/// <summary>ミニADVで読み込んだ画像と音声のキャッシュ</summary>
	public static class mDialogueResourceManager
	{
		// ローカル(チュートリアル)の素材は Resources/Dialogue/ 以下
		const string LocalPath = "Dialogue/";

		public static Dictionary<string, Sprite> CharaSprite = new Dictionary<string, Sprite>();
		public static Dictionary<string, AudioClip> Audioes = new Dictionary<string, AudioClip>();

		// チュートリアルのシートは Resources のJSONから読む
		public static mainStory LoadMainStoryText(string sheetName)
		{
			// A missing sheet returns null; otherwise a new mainStory is created and its fields
			// are overwritten from the JSON text.
			TextAsset text = Resources.Load<TextAsset>(LocalPath + sheetName);
			if (text == null) return null;
			mainStory story = ScriptableObject.CreateInstance<mainStory>();
			JsonUtility.FromJsonOverwrite(text.text, story);
			return story;
		}

		public static void DeleteResource()
		{
			CharaSprite.Clear();
			Audioes.Clear();
		}

		public static AudioClip GetAudioClip(string name, bool isLocal)
		{
			if (isLocal) return Resources.Load<AudioClip>(LocalPath + name);
			AudioClip clip;
			return Audioes.TryGetValue(name, out clip) ? clip : null;
		}

		public static Sprite GetSprite(string name, bool isLocal)
		{
			if (isLocal) return Resources.Load<Sprite>(LocalPath + name);
			Sprite sprite;
			return CharaSprite.TryGetValue(name, out sprite) ? sprite : null;
		}
	}
}
