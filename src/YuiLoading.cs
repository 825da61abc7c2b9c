/*
 * Plays a looping 84-frame sprite animation on the required Image: Start loads the frames from
 * Resources, then a coroutine shows them in order forever, waiting YuiLoadingWait seconds after
 * each.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]

public class YuiLoading : MonoBehaviour {

	public float YuiLoadingWait;
	Image YuiLoadingImage;

	Sprite[] YuiLoadingSprites = new Sprite[84];

	IEnumerator YuiLoadingChange(){
		while(true){
			for (int yuiLoading_i=0;yuiLoading_i<=83;++yuiLoading_i){ 
				YuiLoadingImage.sprite = YuiLoadingSprites[yuiLoading_i];
				yield return new WaitForSeconds(YuiLoadingWait);
			}
		}
	}

	void Start () {
		// A wait left at zero becomes 0.017 s, so a full cycle lasts about 1.4 s.
		if (YuiLoadingWait==0.0f){
			YuiLoadingWait = 0.017f;
		}
		// Index is padded to three digits: 8 → run_008, 30 → run_030.
		for (int yuiLoading_i=0;yuiLoading_i<=9;++yuiLoading_i){
			YuiLoadingSprites[yuiLoading_i]=Resources.Load<Sprite>("yui_run/run_00"+yuiLoading_i);
		}
		for (int yuiLoading_i=10;yuiLoading_i<=83;++yuiLoading_i){
			YuiLoadingSprites[yuiLoading_i]=Resources.Load<Sprite>("yui_run/run_0"+yuiLoading_i);
		}
		YuiLoadingImage = gameObject.GetComponent<Image>();
		StartCoroutine (YuiLoadingChange ());
	}
}
