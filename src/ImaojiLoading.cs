/*
 * Plays a looping 84-frame sprite animation on the required Image: Start loads the frames from
 * Resources, then a coroutine shows them in order forever, waiting ImaojiLoadingWait seconds after
 * each.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]

public class ImaojiLoading : MonoBehaviour {
	
	public float ImaojiLoadingWait;
	Image ImaojiLoadingImage;

	Sprite[] ImaojiLoadingSprites = new Sprite[84];

	IEnumerator ImaojiLoadingChange(){
		while(true){
			for(int imaojiLoading_i=0;imaojiLoading_i<=83;++imaojiLoading_i){ 
				ImaojiLoadingImage.sprite=ImaojiLoadingSprites[imaojiLoading_i];
				yield return new WaitForSeconds(ImaojiLoadingWait);
			}
		}
	}



	void Start () {
		// A wait left at zero becomes 0.017 s, so a full cycle lasts about 1.4 s.
		if (ImaojiLoadingWait==0.0f){
			ImaojiLoadingWait = 0.017f;
		}
		// Index is padded to three digits: 5 → run_005, 60 → run_060.
		for(int imaojiLoading_i=0;imaojiLoading_i<=9;++imaojiLoading_i){ 
			ImaojiLoadingSprites[imaojiLoading_i]=Resources.Load<Sprite>("ima_run/run_00"+imaojiLoading_i);
		}
		for(int imaojiLoading_i=10;imaojiLoading_i<=83;++imaojiLoading_i){ 
			ImaojiLoadingSprites[imaojiLoading_i]=Resources.Load<Sprite>("ima_run/run_0"+imaojiLoading_i);
		}
		ImaojiLoadingImage = gameObject.GetComponent<Image>();
		StartCoroutine (ImaojiLoadingChange ());
	}

}
