/*********
 * 
 * 【WarningWin】
 * ・ボードに載っていない未発見カードを知らせる
 * 
      */

using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;


public class SkillWarningWin : MonoBehaviour
{

	public WindowAnimation warningWin;

	public Transform WarningCardsParent;
	public GameObject CardObj;

	/// <summary>
	/// ボードに載っていないカードリスト
	/// </summary>
	[System.NonSerialized]
	public WarningCardList cardLists = new WarningCardList();



	void Awake ()
	{
		//useless 
	}

	//パズル中、マップ中に関わらず表示させるので、
	//スキルウインドウとは独自のSet/Inactiveメソッドで実行する。
	public void SetWindow_Active ()
	{
		// The card images are built before the window is shown, so they are in place while the
		// open animation plays.
		warningWin.Init();
		setWarningCards ();
		gameObject.SetActive (true);
		warningWin.WindowOpenAnimation ();
	}

	public void SetWindow_InActive ()
	{
		// Closes the window and destroys the generated card images, so the next opening starts
		// empty.
		warningWin.WindowCloseAnimation ();
		deleteCards ();
	}

	public void OKButton ()
	{
		// Proceeds to the puzzle scene even though warnings were shown.
		MapSceneManager.manager.GoPuzzleSceneButton ();
	}

	public void Cancel ()
	{
		SetWindow_InActive ();
	}

	/// <summary>
	/// Returns true when the selected party has no warning sprites. A party number outside 0 to 2
	/// counts as zero, so it also returns true.
	/// </summary>
	public bool IsNoWarning ()
	{
		MapSceneManager m = MapSceneManager.manager;

		int selectparty = multi.SceneDataManager.Instance.PartyData.SelectedParty;
		Debug.Log (selectparty + " " + cardLists.GetWarningNum (selectparty));
		if (cardLists.GetWarningNum (selectparty) == 0)
		{
			//すべて地図に載っていたらtrueを返す。
			return true;
		}

		return false;
	}

	//cardListを参照して、対象パーティ番号の画像を表示させる
	private void setWarningCards ()
	{
		int p = multi.SceneDataManager.Instance.PartyData.SelectedParty;
		for (int i = 0; i < cardLists.GetWarningNum (p); i++)
		{
			GameObject obj = Instantiate (CardObj);
			obj.transform.SetParent (WarningCardsParent, false);
			obj.GetComponent<Image> ().sprite = cardLists.GetWarningCardSprite (p, i);
			obj.SetActive (true);
		}
	}

	//既にあるカードを削除
	private void deleteCards ()
	{
		// Keeps children named like the CardObj template. Instantiate adds "(Clone)" to copies, so
		// only the generated images are destroyed.
		foreach (Transform t in WarningCardsParent)
		{
			if (t.name != CardObj.name)
			{
				Destroy (t.gameObject);
			}
		}
	}

	/// <summary>
	/// Holds one sprite list for each party index 0, 1 and 2. All three accessors map an index to
	/// its list through the same switch. Indexes outside that range read as empty (a null sprite
	/// and a count of zero) and are ignored when adding.
	/// </summary>
	public class WarningCardList
	{
		//list<list>>だと初期化がいらないが、面倒くさいので
		//最大３パーティ対応分記しておく
		public List<Sprite> party1;
		public List<Sprite> party2;
		public List<Sprite> party3;


		/// <summary>
		/// Creating the lists here lets Count and Add work before InitList is ever called.
		/// </summary>
		public WarningCardList ()
		{
			//Actionのためにしていないと、Nullリスト状態になる
			party1 = new List<Sprite> ();
			party2 = new List<Sprite> ();
			party3 = new List<Sprite> ();
		}

		/// <summary>
		/// Drops all recorded sprites by replacing the three lists with new empty ones.
		/// </summary>
		public void InitList ()
		{
			party1 = new List<Sprite> ();
			party2 = new List<Sprite> ();
			party3 = new List<Sprite> ();
		}

		public Sprite GetWarningCardSprite (int partyID, int idx)
		{
		    switch (partyID)
		    {
				case 0:
					// idx must be below GetWarningNum for the same party, or the list indexer
					// throws.
					return party1 [idx];
				case 1:
					return party2 [idx];
				case 2:
					return party3 [idx];
				default:
					return null;
		    }
		}

		public int GetWarningNum (int partyID)
		{
	        switch (partyID)
	        {
				case 0:
					return party1.Count;
				case 1:
					return party2.Count;
				case 2:
					return party3.Count;
				default:
					return 0;
	        }
		}

		public void AddWarningCardSprite (int partyID, Sprite img)
		{
		    switch (partyID)
		    {
				case 0:
					party1.Add (img);
					break;

				case 1:
					party2.Add (img);
					break;

				case 2:
					party3.Add (img);
					break;
		    }
		}
	}
}
