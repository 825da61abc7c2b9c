/*
 * Plays a grow-and-fade burst using a hidden copy of this object's image. Start checks whether the
 * source draws with a SpriteRenderer or a UI Image, builds a matching clone as a child and hides
 * it. Expansion shows the clone, enlarges and fades it step by step, then destroys it. Start must
 * therefore run first, and each clone serves one Expansion.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gacha {
	public class Gacha2AppearEffect : MonoBehaviour {
		private bool isSprite; // スプライトかどうか

		private GameObject obj; // エフェクトの複製先

		private Image image; // スプライトじゃなかった時用のImage

		private Color color; // 色

		private SpriteRenderer spriteRenderer; // sprite用


		void Start () {
			// エフェクトのスプライトを取ってくる
			spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
			if (spriteRenderer == null)
				isSprite = false;
			else
				isSprite = true;

			// 親から見た画像の位置と大きさに対応
			obj = new GameObject ();
			obj.transform.position = transform.position;
			if (isSprite) {
				obj.AddComponent<SpriteRenderer> ();
				obj.transform.SetParent (transform.parent);
				spriteRenderer = obj.GetComponent<SpriteRenderer> ();
				spriteRenderer.sprite = gameObject.GetComponent<SpriteRenderer> ().sprite;
				spriteRenderer = obj.GetComponent<SpriteRenderer> ();
				// The color is read from the clone's fresh component, so the source's tint is not
				// carried over.
				color = spriteRenderer.color;
			} else {
				obj.AddComponent<Image> ();
				obj.transform.SetParent (transform.parent);
				image = obj.GetComponent<Image> ();
				image.sprite = gameObject.GetComponent<Image> ().sprite;
				color = image.color;
			}
			obj.transform.SetParent (this.transform);
			obj.SetActive (false);
		}

		// エフェクトの拡大･消去
		// エフェクトの大きさ/エフェクトの消える時間●秒
		public IEnumerator Expansion (Vector3 scale, float expansionratio, float expansiontime) {
			obj.SetActive (true);
			obj.transform.localScale = scale;
			if (!isSprite) {
				RectTransform rect = obj.GetComponent<RectTransform> ();
				rect.sizeDelta = gameObject.GetComponent<RectTransform> ().sizeDelta;
			}
			// With T = expansiontime * 100, i runs 2..T-1 with at least 0.01 s per step. For
			// example, 0.5 gives 48 steps, alpha falls from 0.96 to 0.02, and the final scale is
			// scale * (1 + 49 * expansionratio).
			for (int i = 2; i < expansiontime * 100.0f; i++) {
				obj.transform.localScale = scale * (1.0f + expansionratio * i);
				color.a = (0.0f + (1.0f * (expansiontime * 100.0f - i) / (expansiontime * 100.0f)));
				if (isSprite) {
					spriteRenderer.color = color;
				} else {
					image.color = color;
				}
				yield return new WaitForSeconds (0.01f);
			}
			Destroy (obj);
		}
	}
}
