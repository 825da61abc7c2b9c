/*
 * Animates a popup window open and closed by changing its alpha and scale each frame. openPerform
 * resets the window and sets a counter that Update advances through the opentimes ranges.
 * closePerform moves the counter into the separate closetimes ranges starting at 201, so the two
 * ranges never overlap. When closing ends, the parent panel is deactivated. The parent is the
 * panel whose Image fades along with the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PartySelectScene{
	public class PartySelectSceneWindowAnimationManager : MonoBehaviour {
		
		private GameObject panel;
		/// <summary>
		/// defaultpanelalpha has no initialiser, so the panel starts every open at alpha 0.
		/// </summary>
		private float defaultpanelalpha,defaultalpha = 0.5f,defaultscale = 0.5f;
		private float alphaperframe = 0.25f;
		private float panelalphaperframe = 0.1f;
		private float closealphaperframe = 0.25f;
		private float scaleincreaseperframe = 0.1f;
		private float scaledecreaseperframe = 0.025f;
		private int counter = 0;
		private int[] opentimes,closetimes;
		
		
		void Start () {
			opentimes = new int[]{1,5,6,7,11};
			closetimes = new int[]{201,203,211};
		}
		/// <summary>
		/// Opening from scale 0.5, frames 1–6 grow by 0.1 each to 1.1 and frames 7–10 shrink by
		/// 0.025 each back to 1.0. Window alpha rises 0.25 per frame for frames 1–4 from 0.5, and
		/// panel alpha rises from 0 to 0.5 over frames 1–5. Closing from 1.0, frames 201–202 grow
		/// to 1.2, frames 203–210 shrink back to 1.0, alpha drops 0.25 per frame for ten frames,
		/// and at 211 the parent is deactivated.
		/// </summary>
		void Update () {
			if(counter >= opentimes[0] && counter < opentimes[1]){
				AlphaIncrease();
			}
			if(counter >= opentimes[0] && counter < opentimes[2]){
				PanelAlphaIncrease();
			}
			if(counter >= closetimes[0] && counter < closetimes[2]){
				AlphaDecrease();
			}
			if(counter >= opentimes[0] && counter < opentimes[3] || counter >= closetimes[0] && counter < closetimes[1]){
				ToBig();
			}
			else if(counter >= opentimes[3] && counter < opentimes[4] || counter >= closetimes[1] && counter < closetimes[2]){
				ToSmall();
			}
			if(counter == opentimes[4]){
				counter = 0;
			}
			if(counter == closetimes[2]){
				counter = 0;
				transform.parent.gameObject.SetActive(false);
			}
			if(counter != 0){
				counter++;

			}
		}
		
		private void AlphaIncrease(){
			AlphaIncrease(gameObject);
		}
		private void AlphaIncrease(GameObject g){
			if(g.GetComponent<Image>() != null){
				Color c = g.GetComponent<Image>().color;
				c.a += alphaperframe;
				g.GetComponent<Image>().color = c;
			}
			if(g.GetComponent<Text>() != null){
				Color c = g.GetComponent<Text>().color;
				c.a += alphaperframe;
				g.GetComponent<Text>().color = c;
			}
			foreach(Transform child in g.transform){
				AlphaIncrease(child.gameObject);
			}
		}
		
		private void PanelAlphaIncrease(){
			Color c = panel.GetComponent<Image>().color;
			c.a += panelalphaperframe;
			panel.GetComponent<Image>().color = c;
		}
		
		/// <summary>
		/// Starts from the panel; because this window is one of its children, the recursion fades
		/// the window too.
		/// </summary>
		private void AlphaDecrease(){
			AlphaDecrease(panel);
		}
		private void AlphaDecrease(GameObject g){
			if(g.GetComponent<Image>() != null){
				Color c = g.GetComponent<Image>().color;
				c.a -= closealphaperframe;
				g.GetComponent<Image>().color = c;
			}
			if(g.GetComponent<Text>() != null){
				Color c = g.GetComponent<Text>().color;
				c.a -= closealphaperframe;
				g.GetComponent<Text>().color = c;
			}
			foreach(Transform child in g.transform){
				AlphaDecrease(child.gameObject);
			}
		}
		
		private void AlphaInit(){
			Color c = panel.GetComponent<Image>().color;
			c.a = defaultpanelalpha;
			panel.GetComponent<Image>().color = c;
			AlphaInit(gameObject);
		}
		private void AlphaInit(GameObject g){
			if(g.GetComponent<Image>() != null){
				Color c = g.GetComponent<Image>().color;
				c.a = defaultalpha;
				g.GetComponent<Image>().color = c;
			}
			if(g.GetComponent<Text>() != null){
				Color c = g.GetComponent<Text>().color;
				c.a = defaultalpha;
				g.GetComponent<Text>().color = c;
			}
			foreach(Transform child in g.transform){
				AlphaInit(child.gameObject);
			}
		}
		
		private void ToBig(){
			Vector3 scale = gameObject.transform.localScale;
			scale.x += scaleincreaseperframe;
			scale.y += scaleincreaseperframe;
			gameObject.transform.localScale = scale;
		}
		private void ToSmall(){
			Vector3 scale = gameObject.transform.localScale;
			scale.x -= scaledecreaseperframe;
			scale.y -= scaledecreaseperframe;
			gameObject.transform.localScale = scale;
		}
		
		public void openPerform(){
			Vector3 scale = gameObject.transform.localScale;
			scale.x = defaultscale;
			scale.y = defaultscale;
			gameObject.transform.localScale = scale;
			// panel is assigned only here, so openPerform must run before any panel step in
			// Update.
			panel = transform.parent.gameObject;
			AlphaInit();
			counter = 1;
		}
		public void closePerform(){
			// Ignored while an open or close animation is running, because the counter is nonzero
			// then.
			if(counter == 0){
				counter = closetimes[0];
			}
		}
	}
}
