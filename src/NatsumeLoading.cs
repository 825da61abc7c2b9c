/*
 * Plays a looping 114-frame sprite animation on the required Image: Start loads the frames from
 * Resources, then a coroutine shows them in order forever, waiting NatsumeLoadingWait seconds
 * after each.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]

public class NatsumeLoading : MonoBehaviour {

	public float NatsumeLoadingWait;

	Image NatsumeLoadingImage;

	Sprite[] NatsumeLoadingSprites = new Sprite[114];

	IEnumerator NatsumeLoadingChange(){
		while(true){

			for(int natsumeLoading_i=0;natsumeLoading_i<=113;++natsumeLoading_i){
				NatsumeLoadingImage.sprite=NatsumeLoadingSprites[natsumeLoading_i];
				yield return new WaitForSeconds (NatsumeLoadingWait);
			}
		}
	}

	void Start () {
		// A wait left at zero becomes 0.017 s, so a full cycle lasts about 1.9 s.
		if (NatsumeLoadingWait==0.0f){
			NatsumeLoadingWait = 0.017f;
		}
		// Index is padded to three digits: 4 → run_004, 56 → run_056, 110 → run_110.
		for(int natsumeLoading_i=0;natsumeLoading_i<=9;++natsumeLoading_i){
			NatsumeLoadingSprites[natsumeLoading_i]=Resources.Load<Sprite>("nat_run/run_00"+natsumeLoading_i);
		}
		for(int natsumeLoading_i=10;natsumeLoading_i<=99;++natsumeLoading_i){
			NatsumeLoadingSprites[natsumeLoading_i]=Resources.Load<Sprite>("nat_run/run_0"+natsumeLoading_i);
		}
		for(int natsumeLoading_i=100;natsumeLoading_i<=113;++natsumeLoading_i){
			NatsumeLoadingSprites[natsumeLoading_i]=Resources.Load<Sprite>("nat_run/run_"+natsumeLoading_i);
		}
		NatsumeLoadingImage = gameObject.GetComponent<Image>();
		StartCoroutine (NatsumeLoadingChange ());
	}
}
