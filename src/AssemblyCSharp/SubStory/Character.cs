/*
 * Shows one character entry on a sub-story select screen. Init reads the entry's fields from a
 * JSON node and starts loading its sprite from a cached asset bundle. Update keeps the image
 * transparent until that sprite arrives. The new badge is re-synced to isNew every frame, and two
 * coroutines fade its alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using torretroLib;
using torretroLib.UI;
using multi;
using SimpleJSON;

namespace SubStorySelectScene
{
	public class Character : MonoBehaviour
	{
		private Image image;
		
		[System.NonSerialized]
		public int Id;
		[System.NonSerialized]
		public string SystemName;
		[System.NonSerialized]
		public int StoryStatus;
		[System.NonSerialized]
		public int SortOrder;
		
		public bool isNew;
		[System.NonSerialized]
		public int nIndex;
		
		[SerializeField]
		public Image newImage;

		static Color alphaZero = new Color(1.0f, 1.0f, 1.0f, 0);
		static Color alphaMax = new Color(1.0f, 1.0f, 1.0f, 1);

		/// <summary>
		/// Must run before the first Update, because image is only assigned here and Update reads
		/// it.
		/// </summary>
		public void Init(JSONNode data)
		{
			image = GetComponent<Image>();
			
			Id = data["id"].AsInt;
			SystemName = data["systemName"];
			StoryStatus = data["storyStatus"].AsInt;
			SortOrder = data["sort_order"].AsInt;
			// Only a value of 1 marks the entry as new; a missing key or any other number gives
			// false.
			isNew = data["isNew"].AsInt == 1 ? true : false;
			newImage.enabled = isNew;
			StartCoroutine(loadResource ());
		}
		
		void Update ()
		{
			if (image.sprite == null){
				image.color = alphaZero;
			}else{
				image.color = alphaMax;
			}
			// Because enabled is reassigned from isNew every frame here and in LateUpdate, other
			// code must clear isNew to hide the badge.
			newImage.enabled = isNew;
		}

		void LateUpdate ()
		{
			newImage.enabled = isNew;
		}

		IEnumerator loadResource () 
		{
			using(WWW www = new WWW("file://" + torretroLib.SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + SystemName + "_select")){
				yield return www;
				var bundle = www.assetBundle;
				if (bundle != null){
					image.sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", SystemName + "_select"));
					// Unload(false) frees the bundle but keeps the sprite just loaded, so
					// image.sprite stays usable.
					bundle.Unload (false);
				} else {
					Debug.LogError("Character: ");
					print ("Fail to Load: " + SystemName);
				}
			}
		}
		
		public IEnumerator FadeoutNewImage ( float alpha, float time )
		{
			newImage.enabled = isNew;
			if( !newImage.enabled ){
				yield break;
			}
			
			float elapsed = 0.0f;

			while(elapsed < time){
				// Alpha falls linearly from 1 to the target: with alpha 0.2 and time 2, after one
				// second it is 1 - 0.8 / 2 * 1 = 0.6.
				newImage.color = new Color(1.0f, 1.0f, 1.0f, 1 - (1.0f - alpha) / time * elapsed);
				elapsed += Time.deltaTime;
				yield return null;
			}
			// The loop ends before elapsed reaches time, so the exact target alpha is set here.
			newImage.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			Debug.Log("Fadeout");
		}
		
		public IEnumerator FadeinNewImage ( float time )
		{
			newImage.enabled = isNew;
			if( !newImage.enabled ){
				yield break;
			}
			float elapsed = 0.0f;
			float initAlpha = newImage.color.a;

			while(elapsed < time){
				// Rises linearly from the badge's current alpha to 1 over time seconds.
				newImage.color = new Color(1.0f, 1.0f, 1.0f, initAlpha + (1.0f - initAlpha) / time * elapsed);
				elapsed += Time.deltaTime;
				yield return null;
			}
			newImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}
}
