/*
 * Wraps a guide character's transform: the constructor looks up its speech Text and its character
 * Image once, and each setter later does nothing if that part was not found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	/// <summary>チュートリアルの案内役 (ちびキャラと吹き出しのセリフ)</summary>
	public class ChibiCharaClass
	{
		Text serif;
		Image chara;

		public ChibiCharaClass(Transform chibiTrans)
		{
			serif = chibiTrans.GetComponentInChildren<Text>(true);
			chara = chibiTrans.GetComponent<Image>();
			if (chara == null) chara = chibiTrans.GetComponentInChildren<Image>(true);
		}

		public void ChangeText(string text)
		{
			if (serif != null) serif.text = text;
		}

		public Sprite ChibiCharaSprite
		{
			set { if (chara != null) chara.sprite = value; }
		}
	}
}
