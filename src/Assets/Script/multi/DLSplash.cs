/*
 * Hands FinishLoadSplash to the scene loader as its callback. Once that callback runs, it waits
 * 1.5 seconds and then loads the tutorial.
 */
using UnityEngine;
using System.Collections;

namespace multi{
	public class DLSplash : MonoBehaviour {
		
		void Start () {
			torretroLib.SingletonMonoBehaviour<SceneLoadManager>.Instance.StartLoadScene( FinishLoadSplash );		
			torretroLib.SingletonMonoBehaviour<SceneLoadManager>.Instance.FinishLoadScene();
		}
		
		void FinishLoadSplash()
		{
			StartCoroutine( callScene () );
		}
		
		IEnumerator callScene()
		{
			yield return new WaitForSeconds(1.5f);
			torretroLib.SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadTutorial ();
		}
	}
}
