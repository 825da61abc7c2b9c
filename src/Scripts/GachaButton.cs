/*
 * Turns a button click into a purchase choice: on click it packs the ID, Type, Freq and Price
 * fields, which GachaSelecter fills in, into a GachaData and passes it to the parent
 * GachaSelectWindow's confirm dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using LitJson;

public class GachaButton : MonoBehaviour
{
	public int ID;
	public int Type;
	public int Freq;
	public int Price;

	private GachaSelectWindow gachaWin;
	private GachaData gacha;

	// Use this for initialization
	void Start()
	{
		gachaWin = GetComponentInParent<GachaSelectWindow>();

		Button btn = GetComponent<Button>();
		btn.onClick.AddListener(() =>
		{
			ConfirmGachaSelect();
		});
	}

	public void ConfirmGachaSelect()
	{
		gacha = new GachaData(ID, Type, Freq, Price);

		gachaWin.ConfirmWinDisplay(gacha);
	}
}
