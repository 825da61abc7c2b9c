/*
 * Shows the purchase confirmation dialog: OnDisplay picks a background for the currency and pull
 * count, shows the player's balance, adjusts the tutorial arrow and curtain, and opens the window,
 * while Close undoes the arrow change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using LitJson;

public class GachaConfirm : MonoBehaviour {
	public Image Back;
	public Sprite[] Crystal;
	public Sprite[] Evi;
	public WindowAnimation win;

	public Text numHave;
	public Text numNeed;
	public Text numNeed2;

	public Button OK;
	public Button Cancel;
	public PlayerDataManager Player;

	public GameObject CrystalGachaYajirushi;
	public GameObject Curtain2;

	void Awake(){
	}
		
	public void OnDisplay( int type, int freq, int have, int need )
	{
		Debug.Log(need);
		if(Player.isTutorial <= 2)
		{
			if(CrystalGachaYajirushi.activeInHierarchy == true)
			{
				CrystalGachaYajirushi.SetActive(false);
			}
		}
        if(Player.isTutorial >= 5)
		{
            Curtain2.SetActive(false);
        }

        // The buttons are turned back on here because GachaSelectWindow.GOGachaScene disables them
        // when it sends a request.
        setInteractive(true);

		// Type 1 uses the Evi backgrounds and every other type the Crystal ones; in each pair,
		// index 0 is the single pull and index 1 any other frequency.
		switch( type ){
			case 1:
			if (freq == 1) {
				Back.sprite = Evi [0];
			} else {
				Back.sprite = Evi [1];
			}
			break;
			default:
			if (freq == 1) {
				Back.sprite = Crystal [0];
			} else {
				Back.sprite = Crystal [1];
			}
			break;
		}

		numHave.text = have.ToString ();
		numNeed.text = string.Empty;
		numNeed2.text = string.Empty;

		win.Init ();
		win.WindowOpenAnimation ();
	}
	public void Close(){
		win.WindowCloseAnimation ();
		if(Player.isTutorial <= 2)
		{
			if(CrystalGachaYajirushi.activeInHierarchy == false)
			{
				CrystalGachaYajirushi.SetActive(true);
			}
		}
	}
	public void setInteractive( bool b ){
		OK.interactable = b;
		Cancel.interactable = b;
	}
}
