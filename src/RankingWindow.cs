/*********
 * 
 * 【RankingWindow】
 * ・pt、順位数字表示の桁数判定：3桁区切りをコンマで表現
      */

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RankingWindow : MonoBehaviour
{
	public MapSceneManager mpsm;

	public Transform RankParentTrans;
	public GameObject RankBoxObj;
	public GameObject RankingNumObj;
	public GameObject PTNumObj;
	public Image Top10Button;
	public Image MyRankButton;
	public Sprite[] Top10Img;
	public Sprite[] MyRankImg;

	public Sprite[] RankBoxImg;


	/// <summary>
	/// This is only ever set to true, here and in Start, so RankingWindow_Active takes the top-10
	/// branch.
	/// </summary>
	private bool top2MyRank = true;
	private RankingInfo _rank;


	void Start ()
	{
		top2MyRank = true;
	}

	public void LoadRankingInfo (RankingInfo rankinfo)
	{
		_rank = rankinfo;
	}

	public void RankingWindow_Active ()
	{
		gameObject.SetActive (true);
	    if (top2MyRank)
	    {
		    SetRankNumObjFromButton (true);
	    }
		else
		{
			SetRankNumObjFromButton (false);
		}
	}

	public void RankingWindow_InActive ()
	{
		deleteAllRankObj ();
		gameObject.SetActive (false);
	}

	public void SetRankNumObjFromButton (bool flag)
	{
		// Nothing is drawn until LoadRankingInfo has supplied data.
		if(_rank == null) return;

		//load sets from button
		if (flag)
			setRankingElementObj (_rank.RankTop10, flag);
		else
			setRankingElementObj (_rank.MyRank, flag);
	}

	/// <summary>
	/// Rebuilds the list from scratch. It clears the old rows, then for each entry clones
	/// RankBoxObj under RankParentTrans and fills in the name, rank, points and leader icon. At the
	/// end, the two tab buttons always get opposite indices of their sprite arrays.
	/// </summary>
	public void setRankingElementObj (RankingInfo.Ranks[] rank, bool buttonflag)
	{
		deleteAllRankObj ();

		for (int i = 0; i < rank.Length; i++)
		{
			//創る
			GameObject parent = Instantiate (RankBoxObj);

			//順位枠
			parent.SetActive (true);

			//リーダー名前、アイコン
			parent.transform.FindChild ("Name").GetComponent<Text> ().text = rank [i].PlayerName;

			//親機能のせる
			parent.transform.SetParent (RankParentTrans, false);

			//順位
			if (rank [i].Rank >= 1 && rank [i].Rank <= 3)
			{
				// Ranks 1 to 3 are shown with a single icon image instead of digits, and rank 1 is
				// widened by 10.
				Sprite img = Resources.Load<Sprite> ("numberRanking/no" + rank[i].Rank + "Icon");
				GameObject ranknum = Instantiate (RankingNumObj);
				ranknum.SetActive (true);
				ranknum.transform.SetParent (parent.transform.FindChild ("RankingNum"), false);
				ranknum.GetComponent<Image> ().sprite = img;
				if (rank[i].Rank == 1)
				{
					ranknum.GetComponent<LayoutElement> ().preferredWidth += 10;
				}
			}
			else
			{
				//ランキング数字入れる
				loadRankingNumImg (rank[i].Rank.ToString (), parent.transform.FindChild ("RankingNum"), true);
			}


			//pt
			loadRankingNumImg (rank[i].Eventpoint.ToString (), parent.transform.FindChild ("ScoreObj"), false);

			//leader
			setcardIcon (rank [i].Icon, parent.transform.FindChild ("Leader").GetComponent<Image> ());
		}

		//ボタン表示
		MyRankButton.sprite = MyRankImg [(buttonflag ? 0 : 1)];
		Top10Button.sprite = Top10Img [(!buttonflag ? 0 : 1)];
	}

	/// <summary>
	/// Lays out a number as one child image per character. When flag is true (ranks), sprites come
	/// from numberRanking/ at a fixed 35x38 size; otherwise (points) they come from numberItem/.
	/// </summary>
	private void loadRankingNumImg (string num, Transform NumParentTrans, bool flag)
	{
		string path;
		GameObject prefabObj;
		if (flag)
		{
			path = "numberRanking/";
			prefabObj = RankingNumObj;
		}
		else
		{
			path = "numberItem/";
			prefabObj = PTNumObj;
		}

		Sprite img;
		for (int i = 0; i < num.Length; i++)
		{
			//カンマ表示判定（pt数値だけ）
			if ((num.Length - i) % 3 == 0 || (num.Length - i) % 6 == 0)
			{
				if (!flag && i != 0)
				{
					createComma (NumParentTrans);
				}
			}

			//数字表示
			img = Resources.Load<Sprite> (path + num [i]);
			GameObject obj = Instantiate (prefabObj);
			obj.SetActive (true);
			obj.GetComponent<Image> ().sprite = img;
			obj.transform.SetParent (NumParentTrans, false);
			if (flag)
			{
				obj.GetComponent<LayoutElement> ().preferredWidth = 35f;
				obj.GetComponent<LayoutElement> ().preferredHeight = 38f;
			}

			//幅の微調節
			if (int.Parse (num [i].ToString ()) == 1)
				obj.GetComponent<LayoutElement> ().preferredWidth -= 6 * (!flag ? 1 : 2);

		}
	}

	private void setcardIcon (int cardid, Image cardImg)
	{
		string path = "cardIcon/";
		Sprite img = Resources.Load<Sprite> (path + cardid);
		// A card id with no icon sprite falls back to the cardIcon/leader image.
		if (img == null)
		{
			img = Resources.Load<Sprite> ("cardIcon/leader");
		}
		cardImg.sprite = img;
	}

	private void createComma (Transform trans)
	{
		//カンマ出力
		Sprite img = Resources.Load<Sprite> ("numberItem/" + ",");
		GameObject obj = Instantiate (PTNumObj);
		obj.SetActive (true);
		obj.transform.SetParent (trans, false);
		obj.GetComponent<Image> ().sprite = img;
		// Commas are given a fixed width of 7, much narrower than a digit.
		obj.GetComponent<LayoutElement> ().preferredWidth = 7f;
	}


	/// <summary>
	/// Destroys the generated rows but keeps any child named exactly RankBox. Copies made by
	/// Instantiate get a "(Clone)" suffix, so they never match that name.
	/// </summary>
	private void deleteAllRankObj ()
	{

		foreach (Transform t in RankParentTrans)
		{
			if (t.name != "RankBox")
			{
				Destroy (t.gameObject);
			}
		}

	}
}
