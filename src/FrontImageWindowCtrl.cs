/*
 * Window with id 7 that shows a front image with a menu that slides up and down through
 * MenuAnimation's Animator. Tapping the image toggles the menu when no transition is running. Back
 * re-enables the gallery window (key 6), lowers the menu and closes the window. Save deletes any
 * earlier "images/screenshot.png" in persistentDataPath, toggles the menu, waits a second and
 * captures the screen. It then polls for the file for up to about ten seconds and reports the
 * result in debugLog, playing successSE on success.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using multi;
using System.IO;
using torretroLib;

namespace SubStorySelectScene
{
    public class FrontImageWindowCtrl : WindowCtrl 
    {
		public Image		mFrontImage;
		public AudioPlayer 	successSE;
        public Text debugLog;

        [SerializeField]
        private MenuAnimation mMenuAnimation;

        public override int id
        {
            get
            {
                return 7;
            }
        }

        public void OnTapFrontImage()
        {
            Animator animator = mMenuAnimation.gameObject.GetComponent<Animator>();
            // A non-zero normalized transition time means a transition is in progress, and the tap
            // is ignored until it ends.
            if(animator.GetAnimatorTransitionInfo(0).normalizedTime != 0)
                return;

            AnimatorStateInfo current = animator.GetCurrentAnimatorStateInfo(0);
            // Only the states "Base.G_Menu_Up" and "Base.G_Menu_Down" are handled; in any other
            // state the tap does nothing.
            if (current.IsName("Base.G_Menu_Up"))
            {
                mMenuAnimation.Down();
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base.G_Menu_Down"))
            {
                mMenuAnimation.Up();
            }
        }

        public void OnTapBack()
        {
            (WindowsManager.Instance.CtrlDic[6] as GalleryWindowCtrl).setInteractive(true);
            mMenuAnimation.Down();

            Close();
        }
        
        public void OnTapSave()
        {
            string folder = "images";
            string filename = "screenshot.png";

			string relativePath = System.IO.Path.Combine(folder, filename);//"images/screenshot.png";

			Debug.Log ("Application.dataPath: " + Application.dataPath);
			Debug.Log ("Application.temporaryCachePath: " + Application.temporaryCachePath);
			Debug.Log ("Application.persistentDataPath: " + Application.persistentDataPath);

			if (!Directory.Exists(System.IO.Path.Combine(Application.persistentDataPath, folder))) 
			{
                Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, folder));
            }

            //  同名ファイルが存在したら削除する 
            if (File.Exists(System.IO.Path.Combine(Application.persistentDataPath, relativePath))) 
			{
                File.Delete(System.IO.Path.Combine(Application.persistentDataPath, relativePath));
            }

			StartCoroutine (CaptureScreenshot (relativePath));
        }

		private IEnumerator CaptureScreenshot(string filename)
		{
			float elapsed = 0;
			float timeoutTime = 10f;
			string path = System.IO.Path.Combine(Application.persistentDataPath, filename);

			// Toggles the menu first; the capture happens only after the one-second wait that
			// follows.
			OnTapFrontImage();
            debugLog.text = string.Empty;

            yield return new WaitForSeconds(1);
            // On Android and iOS, CaptureScreenshot treats the name as relative to
            // persistentDataPath, so both branches write to the path the loop below polls.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.CaptureScreenshot(filename);
            }
            else
            {
                Application.CaptureScreenshot(path);
            }

            while (!File.Exists(path))
            {
                // elapsed adds up frame deltas, so the limit is about ten seconds of game time.
                if (elapsed > timeoutTime)
                {
                    Debug.Log("falied to save screenshot");
                    debugLog.text = "falied to save screenshot";
                    yield break;
                }

                elapsed += Time.deltaTime;
                yield return null;
			}

            successSE.AudioPlay();

            Debug.Log("save success!");
            debugLog.text = "save success!";
        }
		
    }
}
