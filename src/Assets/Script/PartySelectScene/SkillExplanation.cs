/*
 * Button handlers that use ViewManager.Locked as a modal lock. Opening the skill window only works
 * while unlocked, and it sets the lock. CloseSkillWindow releases the lock and plays sounds.
 * ForSkillCheckButtonState copies the lock onto the button's animation manager.
 */
using UnityEngine;
using DataManager;

namespace PartySelectScene {
	public class SkillExplanation : MonoBehaviour {
		
		public PartySelectSceneManager SceneManager;
		public PartyViewManager ViewManager;
		
		public GameObject SkillCheckButton;
		
		int NumberOfMember = 4;
		
		public void ForSkillCheckButton () {
			if (!ViewManager.Locked) {
				GetComponent<SkillExplanationWindow>().OpenSkillWindow(SceneManager.Party.PartyInfo[SceneManager.SelectedParty], SceneManager.Card);
				ViewManager.Sound.effectsound(0);
				ViewManager.Locked = true;
			}
		}
		
		public void ForSkillCheckButtonState () {
			SkillCheckButton.GetComponent<PartySelectSceneButtonAnimationManager>().locked = ViewManager.Locked;
		}
		
		public void CloseSkillWindow () {
			ViewManager.Sound.effectsound(0);
			ViewManager.Sound.effectsound2(4);
			ViewManager.Locked = false;
		}
		

		
	}
}
