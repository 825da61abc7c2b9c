/*
 * Builds the ranking-reward list: LoadBounsInfo stores the data and BonusWindow_Active rebuilds
 * the view from it, making one box per rank range and one icon per reward inside that box. Rank
 * numbers and reward counts are drawn as one sprite per digit, laid out by their LayoutElement
 * widths.
 */
using UnityEngine;
using UnityEngine.UI;

public class BounsWindow : MonoBehaviour {

	public MapSceneManager mpsm;
	RankingInfo _bonus;
	public GameObject BonusBoxObj;
	public GameObject IconObj;
	public GameObject ItemNumObj;
	public GameObject RankNumObj;
	public Transform BoxParentTrans;

	// Use this for initialization
	void Start () {

	}

	public void LoadBounsInfo(RankingInfo bonus){
		_bonus = bonus;
	}
	public void BonusWindow_Active(){
		gameObject.SetActive (true);
		setBonusElementObj (_bonus.Bonusdata);
	}

	/// <summary>
	/// A new box starts whenever RankFrom differs from the previous entry, so entries sharing a
	/// range must be adjacent; later ones add icons to the last box.
	/// </summary>
	void setBonusElementObj(RankingInfo.bonus[] bonus){

		GameObject CreateObj = null;
		int befRankFrom = 0;
		int befRankTo = 0;

		DeleteAll ();

		for(int i = 0; i < bonus.Length; i++){

			//ボックス
			if(befRankFrom != bonus[i].RankFrom){
				GameObject bonusBox = Instantiate(BonusBoxObj);
				bonusBox.SetActive (true);
				bonusBox.transform.SetParent (BoxParentTrans, false);
				//ボックスのカードの親
				Transform NumParentTrans = bonusBox.transform.FindChild ("Ranking");
				//ランキング順位を作る
				if(bonus[i].RankFrom == bonus[i].RankTo){ //10位 とか
					// Ranks 10–10 show "10", 9–13 show "9〜13", and a RankTo of 0 shows an open
					// range such as "14〜".
					loadNumImg (bonus[i].RankFrom.ToString (), NumParentTrans,1);
				}else{ //9位〜13位 とか
					loadNumImg (bonus[i].RankFrom.ToString (),NumParentTrans,1);
					loadSwingDashImg (NumParentTrans);
					if(bonus[i].RankTo != 0){//13位以上
						loadNumImg (bonus[i].RankTo.ToString (),NumParentTrans,1);
					}
				}
				CreateObj = bonusBox;
			}


			//アイコンの作成
			GameObject icon = Instantiate (IconObj);
			icon.transform.SetParent (CreateObj.transform.FindChild ("Cards"), false);
			icon.SetActive (true);
			Image iconImg = icon.GetComponent<Image> ();
			//アイコンの絵をつける
			loadCardImg (bonus [i].BonusType, bonus [i].BonusId, iconImg);
			//実数がついたらobjをつける
			if (bonus [i].BonusCount > 1) {
				loadNumImg (bonus[i].BonusCount.ToString(),iconImg.transform.FindChild("NumImg"),2);
			}
			//下部 Textをつける
			icon.transform.FindChild("Text").GetComponent <Text>().text = bonus[i].BonusName;

			befRankFrom = bonus [i].RankFrom;
			befRankTo = bonus [i].RankTo;
		}
	}

	//ランキングとアイテムの数値画像を必要分準備して、親にランキングorアイテムの数値objを渡してやる
	void loadNumImg(string num,Transform NumParentTrans, int type){
		Sprite sp;
		string path;
		int bonusNum;
		GameObject Obj;

		if (type == 1) {//ランキング順位
			path = "numberRanking02/";
			Obj = RankNumObj;
			bonusNum = 9;
		} else {//アイテム個数
			path = "numberItem02/";
			Obj = ItemNumObj;
			bonusNum = 4;
		}




		for (int i = 0; i < num.Length; i++) {
			sp = Resources.Load<Sprite> (path + num [i]);
			GameObject Img = Instantiate (Obj);
			Img.SetActive (true);
			//不要な空白数を減らすよ(なぜって1のせいで1位とかなると空白が右に寄りすぎるから(いいわけ))
			Img.transform.SetParent (NumParentTrans, false);
			Img.GetComponent<Image> ().sprite = sp;
			if (num[i].ToString() == "1") {
				Img.GetComponent<LayoutElement> ().preferredWidth -= bonusNum;
			}
		}
	}

	//ランキング用のなみ〜をつける
	void loadSwingDashImg(Transform NumParentTrans){

		Sprite sp;
		sp = Resources.Load<Sprite> ("numberRanking02/" + "〜");

		GameObject Img = Instantiate (RankNumObj);
		Img.SetActive (true);
		Img.transform.SetParent (NumParentTrans, false);
		Img.GetComponent<Image> ().sprite = sp;

		// The wave dash is widened by 25 beyond the template's preferred width.
		Img.GetComponent<LayoutElement> ().preferredWidth += 25f;
	}

	//アイテム用
	//カードの場合はカードの画像
	//エヴィと＊の場合は絵を用意
	void loadCardImg(int type, int id, Image img){
		string path = string.Empty;

		// An unknown type leaves the path empty; any load that returns null falls back to
		// cardIcon/leader.
		switch (type) {
		case (int)BounsType.card:
			path = "cardIcon/" + id;
			break;
		case (int)BounsType.evi:
			path = "eviIcon";
			break;
		case (int)BounsType.all:
			path = "crystalIcon";
			break;
		}
		Sprite sp = Resources.Load<Sprite> (path);
		if (sp == null) {
			sp = Resources.Load<Sprite> ("cardIcon/leader");
		}

		img.sprite = sp;
	}


	void DeleteAll(){
		// Only clones of the box template are destroyed, so the template and other children under
		// BoxParentTrans stay.
		foreach (Transform ChildTrans in BoxParentTrans) {
			if(ChildTrans.name == this.BonusBoxObj.name + "(Clone)") Destroy(ChildTrans.gameObject);
		}
	}


}
