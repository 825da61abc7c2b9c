/*
 * Keeps the first-enabled instance as a static singleton and holds the currently selected
 * character, scenario button and story button objects.
 */
using UnityEngine;

public class SelectedObjectManager : MonoBehaviour {

	public static SelectedObjectManager Instance;

	// 選択されたキャラのオブジェクト
	public GameObject MCharacter;
	// 選択されたシナリオのボタン
	public GameObject MScenarioButton;
	// 選択されたストーリーのボタン
	public GameObject MStoryButton;
	public void OnEnable () {
		if (Instance == null) {
			Instance = this;
			// 先に入れた方が優先されるからOnDestroyはしない
		}
	}

}
