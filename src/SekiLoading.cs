/*
 * Plays a looping 144-frame sprite animation on the required Image: Start loads the frames from
 * Resources, then a coroutine shows them in order forever, waiting SekiLoadingWait seconds after
 * each.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]

public class SekiLoading : MonoBehaviour {

	public float SekiLoadingWait;
	Image SekiLoadingImage;

	Sprite[] SekiLoadingSprites = new Sprite[144];

	IEnumerator SekiLoadingChange(){
		while(true){
			for(int sekiLoading_i=0;sekiLoading_i<=143;++sekiLoading_i){ 
				SekiLoadingImage.sprite=SekiLoadingSprites[sekiLoading_i];
				yield return new WaitForSeconds(SekiLoadingWait);
			}
		}
	}

	void Start () {
		// A wait left at zero becomes 0.017 s, so a full cycle lasts about 2.4 s.
		if (SekiLoadingWait==0.0f){
			SekiLoadingWait = 0.017f;
		}
		for(int sekiLoading_i=0;sekiLoading_i<=9;++sekiLoading_i){
			SekiLoadingSprites[sekiLoading_i]=Resources.Load<Sprite>("seki_run/run_00"+sekiLoading_i);
		}
		for(int sekiLoading_i=10;sekiLoading_i<=99;++sekiLoading_i){
			SekiLoadingSprites[sekiLoading_i] = Resources.Load<Sprite>("seki_run/run_0"+sekiLoading_i);
		}
		for(int sekiLoading_i=100;sekiLoading_i<=143;++sekiLoading_i){
			SekiLoadingSprites[sekiLoading_i] = Resources.Load<Sprite>("seki_run/run_"+sekiLoading_i);
		}
		// The Image is fetched before the coroutine starts because its first step assigns a sprite
		// at once.
		SekiLoadingImage = gameObject.GetComponent<Image> ();
		StartCoroutine (SekiLoadingChange ());
	}
}
