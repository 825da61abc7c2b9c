/*
 * Tapping disables this button and opens window 6; nothing here turns the button back on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SubStorySelectScene{
	public class StillGalleryButton : MonoBehaviour {

		public void OnTap () {
			GetComponent<Button>().interactable = false;
			WindowsManager.Instance.CtrlDic [6].Open ();
		}
	}
}
