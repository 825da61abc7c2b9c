/*
 * Fills the detail screen's text and gauge widgets from a Card. setCard writes names, counts and
 * levels directly and starts one icon-loading coroutine per skill, so icons appear after the text
 * once their asset bundles load. Skill groups the five widgets of one skill slot so the sub skill
 * and leader skill share the same filling code.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using torretroLib;
using DataManager;

namespace Gacha {
	[System.Serializable]
	public class Skill {
		public Image Image;
		public Text Name;
		public Text Level;
		public Text Desc;
		public Text PowerLevel;
	}

	[System.Serializable]
	public class Gacha2DetailCardData : MonoBehaviour {

		public Gacha2DetailMenuCtrl detailCtrl;

		[SerializeField]
		private Text characterName;
		[SerializeField]
		private Text stockNum;
		[SerializeField]
		private Text levelNum;
		[SerializeField]
		private Text maxLevelNum;
		[SerializeField]
		private Text gaugeNum;
		[SerializeField]
		private Image gaugeImage;
		[SerializeField]
		private Image kizunaGaugeImage;
		[SerializeField]
		private Skill subSkill
		= new Skill ();
		[SerializeField]
		private Skill leaderSkill
		= new Skill ();

		public void setCard (Card card) {
			// 主だった部分を
			this.characterName.text = card.Name;// 名前
			// The count shown is one more than OverLapCount, e.g. 2 overlaps display as 3.
			this.stockNum.text = (card.OverLapCount + 1).ToString ();// ストック数
			this.levelNum.text = card.Level.ToString ();// レベル

			this.maxLevelNum.text = card.LevelMax.ToString ();//　MAXレベル
			this.gaugeNum.text = card.ExpStart + "/" + card.ExpNext;// 経験値
			// Casting to float makes this a fractional division, e.g. 30 / 120 gives 0.25; the
			// bond gauge below works the same way with Level / LevelMax.
			this.gaugeImage.fillAmount = (float)card.ExpStart / card.ExpNext;// 経験値ゲージ
			this.kizunaGaugeImage.fillAmount = (float)card.Level / card.LevelMax;// 親密ゲージ
			// The sub skill is used without a null check; only the leader skill is treated as
			// optional.
			StartCoroutine (setSkillIconResource (subSkill, card.SubSkill.icon));
			this.subSkill.Name.text = card.SubSkill.Name;// スキル名
			this.subSkill.Level.text = card.SubSkill.Level.ToString ();// レベル
			this.subSkill.Desc.text = card.SubSkill.Desc;// 説明文
			this.subSkill.PowerLevel.text = card.SubSkill.Value.ToString ();// スキル威力

			// リーダースキルはないかもしれないので存在チェック
			if (card.LeaderSkill == null) {
				// Hiding the icon and clearing its sprite leaves no icon from an earlier card on
				// screen.
				this.leaderSkill.Image.gameObject.SetActive (false);
				this.leaderSkill.Image.sprite = null;
				this.leaderSkill.Name.text = "リーダースキルなし";
				this.leaderSkill.Level.text = string.Empty;
				this.leaderSkill.Desc.text = string.Empty;
				this.leaderSkill.PowerLevel.text = string.Empty;
			} else {
				this.leaderSkill.Image.gameObject.SetActive (true);
				StartCoroutine (setSkillIconResource (leaderSkill, card.LeaderSkill.icon));
				this.leaderSkill.Name.text = card.LeaderSkill.Name;// リーダースキル名
				this.leaderSkill.Level.text = card.LeaderSkill.Level.ToString ();// レベル
				this.leaderSkill.Desc.text = card.LeaderSkill.Desc;// 説明文
				this.leaderSkill.PowerLevel.text = card.LeaderSkill.Value.ToString ();// リーダースキル威力
			}
		}

		private IEnumerator setSkillIconResource (Skill skill, string iconName) {
			// Icons are read from temporaryCachePath/cache/<iconName>, and the sprite inside the
			// bundle is named <iconName>.png. Unload(false) keeps that sprite after the bundle is
			// freed.
			using (var www = new WWW ("file://" + Application.temporaryCachePath +"/cache/" + iconName)) {
				yield return www; var bundle = www.assetBundle;
				if (bundle != null) {
					skill.Image.sprite = bundle.LoadAsset (string.Format ("{0}.png", iconName), typeof(Sprite)) as Sprite;
					bundle.Unload (false);
				} else {
					Debug.LogError("Gacha2DetailCardData: ");
					print ("Fail to Load: " + iconName);
				}
			}
		}
	}
}
