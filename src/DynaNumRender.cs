/*
 * Draws a non-negative integer as a row of digit sprites centred on this object. It creates child
 * SpriteRenderers when more digits are needed and hides the extra ones, never removing them.
 */
using System.Collections.Generic;
using UnityEngine;

//ボスのHPやダイナマイトの残りカウントを数字の画像で出すやつ
public class DynaNumRender : MonoBehaviour
{
	[SerializeField]
	private Sprite[] numSprites = new Sprite[10];

	[SerializeField]
	private float digitWidth = 0.25f;

	[SerializeField]
	private int sortingOrder = 40;

	private List<SpriteRenderer> digitRenders = new List<SpriteRenderer>();

	private int num;

	public int Num
	{
		get { return num; }
	}

	//数字を出す (桁は中央揃え)
	public void RenderSpriteNum(int n)
	{
		num = n < 0 ? 0 : n;
		string digits = num.ToString();
		while (digitRenders.Count < digits.Length)
		{
			GameObject digit = new GameObject("digit" + digitRenders.Count);
			digit.transform.SetParent(transform, false);
			SpriteRenderer sr = digit.AddComponent<SpriteRenderer>();
			sr.sortingOrder = sortingOrder;
			digitRenders.Add(sr);
		}
		// Centring example: 123 with width 0.25 gives left = -0.25, so the digits sit at -0.25, 0
		// and 0.25.
		float left = -(digits.Length - 1) * digitWidth / 2f;
		for (int i = 0; i < digitRenders.Count; i++)
		{
			bool show = i < digits.Length;
			digitRenders[i].gameObject.SetActive(show);
			if (!show) continue;
			int d = digits[i] - '0';
			// If the sprite array is shorter than ten, the higher digits get no sprite.
			digitRenders[i].sprite = d < numSprites.Length ? numSprites[d] : null;
			digitRenders[i].transform.localPosition = new Vector3(left + i * digitWidth, 0, 0);
		}
	}

	//数字を消す
	public void Delete()
	{
		for (int i = 0; i < digitRenders.Count; i++)
		{
			digitRenders[i].gameObject.SetActive(false);
		}
	}
}
