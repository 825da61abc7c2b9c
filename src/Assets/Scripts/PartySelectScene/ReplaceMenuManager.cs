/*
 * Handles the outcome of the ReplaceMenu window: plays the sounds, unlocks the party view and sets
 * the card list's isView to 1. On OK it also copies the menu's updated party or home character
 * into the scene manager and views.
 */
using UnityEngine;
using SimpleJSON;

namespace PartySelectScene
{
	public class ReplaceMenuManager : MonoBehaviour {

		public ReplaceMenu menu;
		public SoundManager sound;
		public PartyViewManager ViewManager;
		public PartySelectSceneManager Manager;
		public HomeCharacterInfo HomeCharacter;
		public CardListViewManager CardListManager;
		public PartySelectSceneAnimationManager animationmanager;

		public void ReplaceForParty(){
			// OKclicked runs first and starts the return animation; the party sprites are rebuilt
			// after that.
			OKclicked();
			Manager.Party = menu.Party;
			ViewManager.SetPartySprite(menu.Party);
		}

		public void ReplaceForHomeCharacter() {
			OKclicked ();
			HomeCharacter.SetData (menu.HomeCharacter);
		}

		public void OnFinish(JSONNode data)
		{
			Debug.Log ("data = " + data.ToString());
		}

		public void CancelClicked(){
			ViewManager.Locked = false;
			sound.effectsound (0);
			sound.effectsound2 (4);
			CardListManager.isView = 1;
		}

		public void OKclicked(){
			sound.effectsound (0);
			sound.effectsound2 (4);
			ViewManager.Locked = false;
			animationmanager.CardListToPartySelect ();
			CardListManager.isView = 1;
		}
	}
}
