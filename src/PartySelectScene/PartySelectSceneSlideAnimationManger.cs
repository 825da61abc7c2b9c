/*
 * Moves an object along x or y by a fixed step each frame for a set number of frames. SlideMinus
 * moves it toward positive coordinates and SlidePlus toward negative ones, each for time frames. A
 * full slide therefore covers time × distanceperframe, for example 10 × 5 = 50 units.
 */
using UnityEngine;
using LoadAsset;

namespace PartySelectScene{
	public class PartySelectSceneSlideAnimationManger : MonoBehaviour {
		
		public int time;
		public float distanceperframe;
		public float adjustdistance;
		/// <summary>
		/// Any value other than 0 selects the y axis.
		/// </summary>
		public int direction;//0 = x,1 = y
		private Transform trans;
		private int count;
		
		void Start() {
			trans = gameObject.transform;
        }
		void Update () {
			if(count > 0){
				
				var pos = trans.position;
				if(direction == 0){
					pos.x += distanceperframe;
				}
				else{
					pos.y += distanceperframe;
				}
				trans.position = pos;
				count--;
			}
			else if(count < 0){
				var pos = trans.position;
				if(direction == 0){
					pos.x -= distanceperframe;
				}
				else{
					pos.y -= distanceperframe;
				}
				trans.position = pos;
				count++;
			}
		}
		
		public void SlidePlus(){
			// Replaces any remaining count, so a slide in progress is cut short and reversed.
			count = -time;
		}
			
		public void SlideMinus(){
			count = time;
		}

		/// <summary>
		/// Uses gameObject.transform rather than trans, so it works even before this component's
		/// Start has run.
		/// </summary>
		public void init(){
            Vector3 pos = gameObject.transform.position;
			if(direction == 0){
				pos.x += adjustdistance;
			}
			else{
				pos.y += adjustdistance;
			}
			gameObject.transform.position = pos;
		}
	}
}
