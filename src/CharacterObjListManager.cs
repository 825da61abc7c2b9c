/*
 * Keeps the global list of character button objects that CharacterViewCtrl builds, and lets
 * callers enable or disable every Button in the list at once. The first instance to be enabled
 * becomes Instance, and later instances leave it unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharacterObjListManager : MonoBehaviour {

	public static CharacterObjListManager Instance;
	public  	List<GameObject>	mCharacterList = new List<GameObject> ();

	private void OnEnable()
	{
		if( Instance == null )
		{
			Instance = this;
		}
	}

	public void SetInteractable(bool b)
	{
		foreach (GameObject character in mCharacterList) {
			character.GetComponent<Button> ().interactable = b;
		}
	}
}
