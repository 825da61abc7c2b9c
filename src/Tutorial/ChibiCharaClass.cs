using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	/// <summary>チュートリアルのちびキャラ (吹き出しつきの画像とセリフ)</summary>
	public class ChibiCharaClass
	{
		private Image chibiImage;
		private Text serifText;

		/// <summary>root の下の Image (キャラ) と Text (セリフ) を使う</summary>
		public ChibiCharaClass(Transform root)
		{
			chibiImage = root.GetComponentInChildren<Image>(true);
			serifText = root.GetComponentInChildren<Text>(true);
		}

		/// <summary>キャラの画像</summary>
		public Sprite ChibiCharaSprite
		{
			set
			{
				if (chibiImage != null)
				{
					chibiImage.sprite = value;
				}
			}
		}

		/// <summary>セリフを変える</summary>
		public void ChangeText(string text)
		{
			if (serifText != null)
			{
				serifText.text = text;
			}
		}
	}
}
