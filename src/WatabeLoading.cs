/*
 * Plays a looping 144-frame sprite animation on the required Image: Start loads the frames from
 * Resources, then a coroutine shows them in order forever, waiting WatabeLoadingWait seconds after
 * each.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]

public class WatabeLoading : MonoBehaviour {

	public float WatabeLoadingWait;

	Image WatabeLoadingImage;

	Sprite[] WatabeLoadingSprites = new Sprite[144];

	IEnumerator WatabeLoadingChange(){
		while(true){
			for(int watabeLoading_i=0;watabeLoading_i<=143;++watabeLoading_i){
				WatabeLoadingImage.sprite=WatabeLoadingSprites[watabeLoading_i];
				yield return new WaitForSeconds (WatabeLoadingWait);
			}
		}
	}

	void Start () {
		// A wait left at zero becomes 0.017 s, so a full cycle lasts about 2.4 s.
		if (WatabeLoadingWait==0.0f){
			WatabeLoadingWait = 0.017f;
		}
		// Index is padded to three digits: 3 → run_003, 75 → run_075, 140 → run_140.
		for(int watabeLoading_i=0;watabeLoading_i<=9;++watabeLoading_i){
			WatabeLoadingSprites[watabeLoading_i]=Resources.Load<Sprite>("wat_run/run_00"+watabeLoading_i);
		}
		for(int watabeLoading_i=10;watabeLoading_i<=99;++watabeLoading_i){
			WatabeLoadingSprites[watabeLoading_i]=Resources.Load<Sprite>("wat_run/run_0"+watabeLoading_i);
		}
		for(int watabeLoading_i=100;watabeLoading_i<=143;++watabeLoading_i){
			WatabeLoadingSprites[watabeLoading_i]=Resources.Load<Sprite>("wat_run/run_"+watabeLoading_i);
		}
		WatabeLoadingImage = gameObject.GetComponent<Image>();
		StartCoroutine (WatabeLoadingChange ());
	}
}
