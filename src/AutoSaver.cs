/*
 * Stores the given title name in PlayerPrefs under "preTitleName"; the page text handler does
 * nothing.
 */
using UnityEngine;
using UtageExtensions;

public class AutoSaver : MonoBehaviour
{

	[SerializeField]
	UtageUguiMainGame mUtageMainGame;

	public static void SaveTitle(string preTitleName)
	{
		PlayerPrefs.SetString("preTitleName", preTitleName);
	}

	public void OnPageTextChange()
	{

	}
}
