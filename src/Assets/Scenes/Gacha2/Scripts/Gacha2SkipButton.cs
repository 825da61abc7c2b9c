/*
 * Jumps straight to the gacha result scene when the skip button is tapped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gacha {
	public class Gacha2SkipButton : MonoBehaviour {

		public void OnTapSkipButton () {
			torretroLib.SingletonMonoBehaviour<multi.SceneLoadManager>.Instance.LoadNextScene(SceneState.GachaResult);
		}
	}
}
