/*
 * Shows a character profile image (window 5) loaded from the cached asset bundle
 * "<systemName>_profiles". The window opens only after the load ends, whether or not the load
 * succeeded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using multi;
using torretroLib;
using LoadAsset;

namespace SubStorySelectScene {
	/// <summary>
	/// プロフィールWindowを見る為だけの責務.
	/// </summary>
	public class ProfileWindowCtrl : WindowCtrl {

		[SerializeField]
        Image profileImage;
        string sysName;

		public override int id {
			get {
				return 5;
			}
		}

        public override void Open ()
        {
            base.Open ();
        }

        public void Open(string systemName){
            // Kept in a field so that openProfile and Close use the same name.
            sysName = systemName;
            StartCoroutine(openProfile());
        }

        IEnumerator openProfile(){
            using (WWW www = new WWW ("file://" + SceneDataManager.Instance.GameData.CachePath + sysName + "_profiles")) {
                yield return www;
                
                var bundle = www.assetBundle;

                if (bundle != null) {
                    profileImage.sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", sysName + "_profiles"));
                    bundle.Unload(false);
                }
                else {
                    Debug.LogError ("ProfileWindowCtrl: ");
                    print("Fail to Load: "+ sysName + "_profiles");
                }
            }
            Open();
        }

        

        public override void Close() {
            base.Close();
            // The bundle name is rebuilt from sysName, so sysName must still hold the name that
            // Open used.
            AssetBundleFile.Unload(sysName + "_profiles",false);
        }


        /// <summary>
		/// タップした時に呼び出される.
		/// </summary>
		public void OnTapBack () {
            Close();
            // Going back shows window 1 again and calls Open(1) on window 4.
            WindowsManager.Instance.CtrlDic [ 1 ].Hide(false);
            WindowsManager.Instance.CtrlDic [ 4 ].Open(1);
		}
	}
}
