/*
 * Startup splash. It makes sure the cache folders exist, sets the audio mixer, picks a random
 * voice clip and registers its callback with the scene loader. The callback waits 0.5 seconds,
 * plays the voice and waits for the clip's length. It then routes on the player data: tutorial
 * progress 0 with an empty Uid goes to DLSplash, progress 0 with a Uid goes to Title, and anything
 * else goes to Movie.
 */
using UnityEngine;
using System.Collections;
using torretroLib;
using System.Collections.Generic;
using System.IO;

namespace multi {
	public class Splash : MonoBehaviour {

		[SerializeField]
		AudioClip[] Voice;
		
		AudioSource audioSource;

		void Start () {
			//-------------- キャッシュディレクトリを作んなきゃ --------------
			if(!Directory.Exists(Application.temporaryCachePath + "/cache")){
				Directory.CreateDirectory(Application.temporaryCachePath + "/cache");
			}
			if(!Directory.Exists(Application.temporaryCachePath + "/cachever")){
				Directory.CreateDirectory(Application.temporaryCachePath + "/cachever");
			}
			if(!Directory.Exists(Application.persistentDataPath + "/data_cache")){
				Directory.CreateDirectory(Application.persistentDataPath + "/data_cache");
			}
			
			SceneDataManager.Instance.SetAudioMixer();
			audioSource = GetComponent<AudioSource>();
			audioSource.loop = false;
			// The integer Random.Range excludes its maximum, so with three clips num is 0, 1 or 2.
			int num = Random.Range(0, Voice.Length);
			audioSource.clip = Voice[num];
			torretroLib.SingletonMonoBehaviour<SceneLoadManager>.Instance.StartLoadScene( FinishLoadSplash );		
			torretroLib.SingletonMonoBehaviour<SceneLoadManager>.Instance.FinishLoadScene();
			
			
		}
		
		void FinishLoadSplash()
		{
			StartCoroutine( PlayVoice () );
		}
		
		IEnumerator PlayVoice()
		{
			yield return new WaitForSeconds (0.5f);
			audioSource.Play();	
			// With no clip, routing happens right after the 0.5 second delay.
			if(audioSource.clip != null){
				yield return new WaitForSeconds(audioSource.clip.length);
			}
			
			if(SceneDataManager.Instance.PlayerData.isTutorial == 0 &&
			   SceneDataManager.Instance.PlayerData.Uid == string.Empty){
				SceneLoadManager.Instance.LoadNextScene (SceneState.DLSplash);
			}else if (SceneDataManager.Instance.PlayerData.isTutorial == 0){
				SceneLoadManager.Instance.LoadNextScene (SceneState.Title);
			} else {
				SceneLoadManager.Instance.LoadNextScene (SceneState.Movie);
			}
		}
	}
}
