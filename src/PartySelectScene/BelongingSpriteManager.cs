/*
 * Shows the affiliation icon picked by index from a serialized sprite array, falling back to the
 * object's own Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PartySelectScene
{
	//キャラの所属 (帰属) のマークを出す
	public class BelongingSpriteManager : MonoBehaviour
	{
		//所属の番号順のスプライト
		[SerializeField]
		private Sprite[] belongingSprites;

		[SerializeField]
		private Image belongingImage;

		void Awake()
		{
			if (belongingImage == null)
			{
				belongingImage = GetComponent<Image>();
			}
		}

		public void SetSprite(int affiliation)
		{
			// Repeats the Awake lookup in case SetSprite runs first.
			if (belongingImage == null)
			{
				belongingImage = GetComponent<Image>();
			}
			// An index outside the array, such as -1, hides the image instead of leaving the
			// previous icon visible.
			if (affiliation >= 0 && affiliation < belongingSprites.Length)
			{
				belongingImage.sprite = belongingSprites[affiliation];
				belongingImage.enabled = true;
			}
			else
			{
				Debug.LogWarning("BelongingSpriteManager: no sprite for affiliation " + affiliation);
				belongingImage.enabled = false;
			}
		}
	}
}
