/*
 * Switches the map view between the normal map (ID 1) and the event map, and shows the return,
 * event and ranking buttons to match. Awake records whether an event map exists, which is when
 * EventMapID is nonzero. SetEventButtons reads isRanking from MapSceneManager on each call. Both
 * button handlers start ChangeMapCtrl, which fades a curtain in and slides this panel aside. It
 * waits one second, then waits for SwitchMap and resets the buttons. Finally it slides the panel
 * back and fades the curtain out, hiding it once the fade completes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using torretroLib;
using multi;

public class EventButtonCtrl : MonoBehaviour
{
	public Image curtain;
	public GameObject normalRetButton;
	public GameObject eventRetButton;
	public GameObject eventButton;
	public GameObject rankingButton;
	private bool isRanking;
	private bool isEventExist;

	private WaitForSeconds oneWait = new WaitForSeconds (1f);
	
	void Awake()
	{
		isEventExist = (SceneDataManager.Instance.StageData.EventMapID != 0);
	}

	/// <summary>
	///　ボタン設定
	/// </summary>
	public void SetEventButtons(bool isEvent)
	{
		isRanking = MapSceneManager.manager.isRanking;
		if(!isEvent)
		{
			eventButton.SetActive (isEventExist);
			normalRetButton.SetActive (true);
			eventRetButton.SetActive (false);
			rankingButton.SetActive (false);
		}
		else
		{
			eventButton.SetActive (false);
			normalRetButton.SetActive (false);
			rankingButton.SetActive (isRanking);
			eventRetButton.SetActive (true);
		}
	}
	
	/// <summary>
	///　マップ変更(イベントマップ)
	/// </summary>
	public void ToEventMapButton()
	{
		int mapID = SceneDataManager.Instance.StageData.EventMapID;
		StartCoroutine (ChangeMapCtrl (mapID));
	}
	
	/// <summary>
	///　マップ変更(通常マップ)
	/// </summary>
	public void RetNormalMapButton()
	{
		StartCoroutine (ChangeMapCtrl (1));
	}
	
	/// <summary>
	///　マップ切り替えのアニメーションを管理
	/// </summary>
	IEnumerator ChangeMapCtrl(int mapID)
	{
		curtain.gameObject.SetActive (true);
		curtain.DOFade (1f, 1f);
		GetComponent<RectTransform> ().DOAnchorPosX (210f, 1f);
		yield return oneWait;
		yield return StartCoroutine (MapSceneManager.manager.SwitchMap(mapID));
		// Any map ID other than 1 is treated as the event map here.
		SetEventButtons (mapID!=1);
		gameObject.GetComponent<RectTransform> ().DOAnchorPosX (0f, 1f);
		curtain.DOFade (0f, 1f).OnComplete(FadeOut);
	}
	
	private void FadeOut()
	{
		curtain.gameObject.SetActive (false);
	}
}
