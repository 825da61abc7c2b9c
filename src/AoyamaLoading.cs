/*
 * Plays a looping 144-frame sprite animation on the required Image: Start loads the frames from
 * Resources, then a coroutine shows them in order forever, waiting AoyamaLoadingWait seconds after
 * each.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]

public class AoyamaLoading : MonoBehaviour {

	public float AoyamaLoadingWait;
	Image AoyamaLoadingImage;

	Sprite[] AoyamaLoadingSprites = new Sprite[144];

	IEnumerator AoyamaLoadingChange(){
		
		while(true){
			for (int aoyamaLoading_i=0;aoyamaLoading_i<=143;++aoyamaLoading_i){
				AoyamaLoadingImage.sprite = AoyamaLoadingSprites[aoyamaLoading_i];
				yield return new WaitForSeconds (AoyamaLoadingWait);
			}
		}

	}



	void Start () {
		// A wait left at zero becomes 0.017 s, so one full cycle of 144 frames lasts about 2.4 s.
		if (AoyamaLoadingWait==0.0f){
			AoyamaLoadingWait = 0.017f;
		}
		// The three loops pad the index to three digits, e.g. 7 → Aoyama_007, 42 → Aoyama_042, 120
		// → Aoyama_120.
		for(int aoyamaLoading_i=0;aoyamaLoading_i<=9;++aoyamaLoading_i){
			AoyamaLoadingSprites[aoyamaLoading_i] = Resources.Load<Sprite>("ao_run/Aoyama_00"+aoyamaLoading_i);
		}
		for(int aoyamaLoading_i=10;aoyamaLoading_i<=99;++aoyamaLoading_i){
			AoyamaLoadingSprites[aoyamaLoading_i] = Resources.Load<Sprite>("ao_run/Aoyama_0"+aoyamaLoading_i);
		}
		for(int aoyamaLoading_i=100;aoyamaLoading_i<=143;++aoyamaLoading_i){
			AoyamaLoadingSprites[aoyamaLoading_i] = Resources.Load<Sprite>("ao_run/Aoyama_"+aoyamaLoading_i);
		}

		AoyamaLoadingImage = gameObject.GetComponent<Image>();
		StartCoroutine (AoyamaLoadingChange ());
	}

}
