/*
 * Moves the player's position icon on a freshly built map. IconAnimFinishCallBack must be called
 * before IconAnimProcess, because the process ends by invoking that callback. IconAnimProcess
 * first asks setPreClearStage whether the view was already placed at a stage cleared just after
 * the last played one. If it was not, and the map data asks for icon animation, the icon bounces
 * at its old stage and the map may scroll. The icon then hops to the latest stage, that position
 * is saved and that stage is clicked. Otherwise the icon just bounces at its stored position.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using multi;
using torretroLib;
using cpner;

public class IconAnimation : MonoBehaviour {

	/// <summary>
	/// 位置アイコンスプライト
	/// </summary>
	[Header("位置アイコン")]
	public GameObject IconObj;
	public Sprite[] IconSprite;

	/// <summary>
	/// アニメーションコールバック
	/// </summary>
	private UnityEvent callback;
	private WaitForSeconds oneWait = new WaitForSeconds (1f);
	private WaitForSeconds threeWait = new WaitForSeconds (3.5f);

	/// <summary>
	/// アニメーションコールバックの登録
	/// </summary>
	public void IconAnimFinishCallBack(UnityAction action){
		callback = new UnityEvent ();
		callback.AddListener (action);
	}

	/// <summary>
	/// 位置アイコン初期化
	/// </summary>
	public void IconInit(bool isEvent){
		// A large sibling index moves the icon to the end of its parent's children, so it draws
		// over the stage buttons.
		IconObj.transform.SetSiblingIndex (500);
		IconObj.GetComponent<Image> ().sprite = IconSprite [isEvent ? 1 : 0];
	}

	public IEnumerator IconAnimProcess (MapCreator.MapData mapData){
		yield return null;
		StageDataManager stageData = SceneDataManager.Instance.StageData;
		MapCreator mapCreator = GetComponent<MapCreator>();
		bool pos = setPreClearStage (stageData, mapCreator);
		Debug.Log ("AnimationFlag: " + mapData.IsIconAnimation + " " + pos);
		if (mapData.IsIconAnimation && !pos) {
			IconObj.transform.position = new Vector3 (40, 70, 0) + mapCreator.GetStageObj (mapData.IconPos).transform.position;
			iconBoundAnim ();
			if (mapData.IsMapAnimation) {
				yield return StartCoroutine (moveMapAnim (mapCreator.Map.GetMapPhase (mapData.LastestStage.No)));
			}
			yield return oneWait;
			// Stops the looping bounce so the hop below starts from a settled position instead of
			// fighting the yoyo tween.
			DOTween.Complete (IconObj.transform,false);
			DOTween.Kill (IconObj.transform,false);
			float x = mapCreator.GetStageObj (mapData.LastestStage.No).transform.position.x;
			float y = mapCreator.GetStageObj (mapData.LastestStage.No).transform.position.y;
			// X and Y use different durations and eases, OutQuad over 0.8s and InQuad over 1.3s,
			// which gives an arcing hop. The same (40, 70) offset used at the start keeps the icon
			// above the button.
			IconObj.transform.DOMoveX (40 + x, 0.8f).SetEase (Ease.OutQuad);
			IconObj.transform.DOMoveY (70 + y, 1.3f).SetEase (Ease.InQuad).OnComplete (iconBoundAnim);
			if (mapData.IsEventMap) {
				stageData.CharEventIconPos = mapData.LastestStage.No;
			} else {
				stageData.CharIconPos = mapData.LastestStage.No;
			}
			SceneDataManager.Instance.SaveMapData (stageData.CharIconPos, stageData.CharEventIconPos);
			yield return oneWait;
			mapCreator.GetStageObj (mapData.LastestStage.No).OnClicked ();
		} else {
			Debug.Log ("NowPos: " + mapData.IconPos);
			IconObj.transform.position = new Vector3 (40, 70, 9) + mapCreator.GetStageObj (mapData.IconPos).transform.position;
			IconObj.SetActive (true);
			iconBoundAnim ();
		}
		callback.Invoke ();
	}

	/// <summary>
	/// マップのスクロールのアニメーションブレーキング再生
	/// </summary>
	IEnumerator moveMapAnim(int nextPhase){
		GetComponent<MapViewAnim> ().ChangeScrollViewAnim (nextPhase);
		yield return threeWait;
	}

	/// <summary>
	/// アイコンのバウンディングアニメーション再生
	/// </summary>
	private void iconBoundAnim(){
		DOTween.Complete (IconObj.transform,false);
		DOTween.Kill (IconObj.transform,false);
		IconObj.transform.DOMoveY (30 + IconObj.transform.position.y, 0.5f).SetEase (Ease.OutCubic)
			.SetLoops(-1,LoopType.Yoyo);
	}

	/// <summary>
	/// 前クリア状態ステージの設定
	/// </summary>
	public bool setPreClearStage(StageDataManager stageData , MapCreator mapCreator ){
		StageInfo[] stages = mapCreator.Map.Stages;
		// プレイヤー前のステージ設定があるかを確認し、Mapの開ける位置を設定
		if (stageData.stageID != 0) {
			for (int i = 0; i < stages.Length; i++) {
				// Example: with stageID 5, a cleared stage with ID 6 at index i puts the view on
				// the phase of the stage at index i-1 (clamped to 0). It returns true, which skips
				// the icon hop.
				if (stageData.stageID + 1 == stages [i].ID && stages [i].IsCelar == 1) {
					GetComponent<MapViewAnim> ().SetScrollViewPos (mapCreator.Map.GetMapPhase (stages [Mathf.Max (i - 1, 0)].No));
					return true;
				}
			}
			return false;
		} else {
			return false;
		}
	}
}
