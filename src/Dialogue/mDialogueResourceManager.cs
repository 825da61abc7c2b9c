using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace Dialogue
{
	//会話で使う画像と音の置き場所。アセットバンドルから読んだものを名前で持つ
	//isLocal (チュートリアル) のときは Resources の "Dialogue/" から読む
	public static class mDialogueResourceManager
	{
		const string LOCAL_PATH = "Dialogue/";

		public static Dictionary<string, Sprite> CharaSprite = new Dictionary<string, Sprite>();
		public static Dictionary<string, AudioClip> Audioes = new Dictionary<string, AudioClip>();

		//チュートリアルの会話シートを Resources から読む (アセットか、同じ名前のjson)
		public static mainStory LoadMainStoryText(string sheetName)
		{
			mainStory story = Resources.Load<mainStory>(LOCAL_PATH + sheetName);
			if (story != null)
			{
				return story;
			}
			TextAsset text = Resources.Load<TextAsset>(LOCAL_PATH + sheetName);
			if (text == null)
			{
				return null;
			}
			story = ScriptableObject.CreateInstance<mainStory>();
			JSONNode rows = JSON.Parse(text.text);
			for (int i = 0; i < rows.Count; i++)
			{
				mainStory.Param p = new mainStory.Param();
				p.order = rows[i]["order"].AsInt;
				p.type = rows[i]["type"];
				p.templateName = rows[i]["templateName"];
				p.text = rows[i]["text"];
				p.talker = rows[i]["talker"];
				p.animation = rows[i]["animation"];
				p.position = rows[i]["position"];
				p.wait = rows[i]["wait"].AsDouble;
				story.param.Add(p);
			}
			return story;
		}

		public static AudioClip GetAudioClip(string name, bool isLocal)
		{
			if (isLocal)
			{
				return Resources.Load<AudioClip>(LOCAL_PATH + name);
			}
			AudioClip clip;
			if (Audioes.TryGetValue(name, out clip))
			{
				return clip;
			}
			Debug.LogError("mDialogue: 音がありません > " + name);
			return null;
		}

		public static Sprite GetSprite(string name, bool isLocal)
		{
			if (isLocal)
			{
				return Resources.Load<Sprite>(LOCAL_PATH + name);
			}
			Sprite sprite;
			if (CharaSprite.TryGetValue(name, out sprite))
			{
				return sprite;
			}
			Debug.LogError("mDialogue: 画像がありません > " + name);
			return null;
		}

		//会話が終わったら読み込んだものを捨てる
		public static void DeleteResource()
		{
			CharaSprite.Clear();
			Audioes.Clear();
			Resources.UnloadUnusedAssets();
		}
	}
}
