/*
 * Tweens a fill image toward the score divided by FillValue, clamped to 0–1; with FillValue 3000,
 * a score of 1500 fills half the gauge in 0.3 seconds. Setting FillValue empties the gauge and
 * turns zero or less into 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Game
{
	/// <summary>パズル画面のスコアゲージ。星3のスコアで満タン</summary>
	public class Gauge : MonoBehaviour
	{
		const float ANIM_TIME = 0.3f;

		public static Gauge scoreGage;

		[SerializeField]
		private Image gaugeImage;

		private int fillValue = 1;

		/// <summary>満タンになるスコア</summary>
		public int FillValue
		{
			set
			{
				fillValue = value > 0 ? value : 1;
				gaugeImage.fillAmount = 0;
			}
		}

		void Awake()
		{
			scoreGage = this;
			if (gaugeImage == null)
			{
				gaugeImage = GetComponent<Image>();
			}
		}

		void OnDestroy()
		{
			if (scoreGage == this)
			{
				scoreGage = null;
			}
		}

		/// <summary>スコアに合わせてゲージを伸ばす</summary>
		public void ChangeGauge(int score)
		{
			float fill = Mathf.Clamp01((float)score / fillValue);
			gaugeImage.DOKill();
			gaugeImage.DOFillAmount(fill, ANIM_TIME);
		}
	}
}
