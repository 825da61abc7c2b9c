/*
 * Plays a squash-and-stretch animation on a UI button when it is pressed and fires its Event
 * partway through. PointerDown starts a frame counter, and Update advances it once per frame until
 * it wraps back to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PartySelectScene{
	public class PartySelectSceneButtonAnimationManager : MonoBehaviour {
		
		public UnityEvent Event; 
		public UnityEvent SetBool;
		private Color dark = new Color(0.7843f, 0.7843f, 0.7843f, 1f);
		private Color defaultcolor = new Color(1f, 1f, 1f, 1f);
		public bool locked = false;
		private float scaleperframex = 0.05f,scaleperframey = 0.05f;
		private int[] times;
		private int counter = 0;
		public bool onlyy;
		
		/// <summary>
		/// Re-enabling the object restores scale 1 and cancels any animation in progress. With
		/// onlyy set, the x step becomes 0, so only the height changes.
		/// </summary>
		void OnEnable() {
			Vector3 scale = gameObject.transform.localScale;
			scale.x = 1f;
			scale.y = 1f;
			gameObject.transform.localScale = scale;
			counter = 0;
			if(onlyy){
				scaleperframex = 0f;
			}
		}
		void Start () {
			times = new int[]{1,6,11,13,16,21};
		}
		
		/// <summary>
		/// With times {1,6,11,13,16,21}, frames 1–5 widen (x+0.05, y−0.05), frames 6–15 stretch
		/// tall, and frames 16–20 widen again, so x and y each end with no net change. The colour
		/// darkens at frame 1 and is restored at 11, Event fires at 13, and the counter resets at
		/// 21.
		/// </summary>
		void Update () {
			if(counter == times[0]){
				ToDark();
			}
			if(counter == times[2]){
				ToDefaultColor();
			}
			if(counter == times[3]){
				PerformButton();
			}
			 if(counter >= times[0] && counter < times[1] || counter >= times[4] && counter < times[5]){
				ToFat();
			}
			else if(counter >= times[1] && counter < times[4]){
				ToTall();
			}
			if(counter == times[5]){
				counter = 0;
			}
			if(counter > 0){
				counter++;
			}
		}
		/// <summary>
		/// SetBool is invoked on every press, even when the button is locked or already animating.
		/// A new animation starts only when the counter is idle.
		/// </summary>
		public void PointerDown(){
			SetBool.Invoke();
			if(!locked && counter == 0){
				counter = 1;
			}
		}
		
		private void ToDark(){
			GetComponent<Image>().color = dark;
		}
		private void ToDefaultColor(){
			GetComponent<Image>().color = defaultcolor;
		}
		private void ToTall(){
			Vector3 scale = gameObject.transform.localScale;
			scale.y += scaleperframey;
			scale.x -= scaleperframex;
			gameObject.transform.localScale = scale;
		}
		private void ToFat(){
			Vector3 scale = gameObject.transform.localScale;
			scale.y -= scaleperframey;
			scale.x += scaleperframex;
			gameObject.transform.localScale = scale;
		}
		private void PerformButton(){
			Event.Invoke();
		}
	}
}
