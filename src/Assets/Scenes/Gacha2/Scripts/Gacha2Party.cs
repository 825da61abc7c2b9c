/*
 * Holds one result slot's card, index and id. SetKizunaNew shows the bond badge for a repeat pull
 * or the new badge otherwise, and Card opens that card's detail screen.
 */
using UnityEngine;
using DataManager;
using torretroLib;

public class Gacha2Party : MonoBehaviour {
	public GameObject kizuna;
	public GameObject newww;
	public UnityEngine.UI.Image nameTag;

	public int num;
	public int ID;
	public DataManager.Card card;

	public void SetKizunaNew (bool levelup){
		if (levelup){
			this.kizuna.SetActive (true);
		} else {
			this.newww.SetActive (true);
		}
	}

	public void Card(){
		card = Gacha.Gacha2PartyManager.GetCardFromId (ID);
		torretroLib.SingletonMonoBehaviour<Gacha2DetailMenuCtrl>.Instance.Open (this.card);
	}
}
