/*
 * Fills the gallery window (id 6) with one grid cell per still of each story that has stills, and
 * loads the selected scenario's character and background sprites from cached asset bundles. Open
 * builds the cells first, then reads the ScenarioInfo of the ScenarioButton held by
 * SelectedObjectManager, and shows the window last. Close destroys the cells and gives input back
 * to window 2. Tapping an unlocked cell runs StillButton, which copies its sprite into window 7's
 * front image, disables this window's buttons through setInteractive and opens window 7.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using torretroLib;

namespace SubStorySelectScene
{
	/// <summary>
	/// Still WindowのSpriteを配置するクラス.
	/// </summary>
	 public class GalleryWindowCtrl : WindowCtrl
	 {
        /// <summary>
		/// ResourceのpathはScenarioButtonから持ってくる.
		/// そのパスをもとに絵のプレハブをつくる.
		/// </summary>
		public override int id {
			get{ 
				return 6;
			}
		}
		[SerializeField]
		StoryInfosData storyInfosData_;
		[SerializeField]
		RectTransform prefab;
		[SerializeField]
		RectTransform BoxOfPrefab;
		[SerializeField]
		Image mBgImage;
		[SerializeField]
		Text mTitleText;
		[SerializeField]
		Image mCharaImage;
		[SerializeField]
		Image mYajirusiUpImage;
		[SerializeField]
		Image mYajirusiDownImage;
		[SerializeField]
		Sprite mStillNone;
		/// <summary>
		/// Holds every still cell made by CreateStill; Close destroys and clears them, so a new
		/// Open never adds to cells left from an earlier one.
		/// </summary>
		List<RectTransform> rectList = new List<RectTransform>();
		public void OnTapBack(){
			WindowsManager.Instance.CtrlDic [ 6 ].Close();
		}

		/// <summary>
		/// Open function
		/// GridLayoutGroupが参照するPrefabのカウントのためにrectListを常に削除する
		/// </summary>
		public override void Open ()
		{
			makeStills (storyInfosData_.Infos);
			// The sprite loads run as coroutines, so base.Open shows the window before the
			// character and background sprites arrive.
			setCharacter (SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton> ().MScenarioInfo);
			setBackGround (SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton> ().MScenarioInfo);
			setTitle (SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton> ().MScenarioInfo);
			base.Open ();
		}

		public override void Close (){
			base.Close ();
			for (int i = 0; i < rectList.Count; i++) {
				Destroy ( rectList [ i ].gameObject);
			}
			rectList.Clear ();
            // Window 2 is cast to StoryWindowCtrl and made interactive again once the gallery is
            // gone.
            StoryWindowCtrl storyWindowCtrl = WindowsManager.Instance.CtrlDic [ 2 ] as StoryWindowCtrl;
            storyWindowCtrl.setInteractive(true);
		}

		/// <summary>
		/// Makes the still.
		/// </summary>
		/// <param name="storyList">Story list.</param>
		private void makeStills ( List<StoryInfo> storyList ) {
			// activeCount counts only read (unlocked) stills. More than 6 turns on both arrow
			// images: 7 read stills show them, 6 hide them.
			activeCount = 0;
			for (int i = 0; i < storyList.Count; i++) {
				CreateStill (storyList [i]);
			}
			if (activeCount > 6) {
				mYajirusiUpImage.enabled = true;
				mYajirusiDownImage.enabled = true;
			} else {
				mYajirusiUpImage.enabled = false;
				mYajirusiDownImage.enabled = false;
			}
		}

		Image stillImage;
		int activeCount;
		/// <summary>
		/// Creates the story.
		/// </summary>
		private void CreateStill ( StoryInfo storyInfo ) {
			// Stories with IsStill 0 or with no file list add no cells.
			if (storyInfo.IsStill == 0 || storyInfo.StillFiles == null) {
				return;
			}
			int j = 0;
			int num = storyInfo.StillFiles.Length;
			do {				
				RectTransform rect = Instantiate ( prefab );
				rect.SetParent ( BoxOfPrefab );
				// SetParent keeps the world scale by default, which can change the local scale;
				// resetting it to one keeps each cell at the prefab's size inside the grid.
				rect.transform.localScale = Vector3.one;
				rectList.Add ( rect );
				stillImage = rect.gameObject.GetComponent<Image>();
				// A read story gives a framed, clickable cell with its real still. An unread one
				// gets the mStillNone placeholder and a disabled Button.
				if ( storyInfo.IsRead != 0) {
					Debug.Assert ( ResourceManager.Still(storyInfo.StillFiles[j]) != null, this );
					Debug.Log("StillFile: " + storyInfo.StillFiles[j]);
					stillImage.sprite = ResourceManager.Still ( storyInfo.StillFiles [ j ] );
					rect.GetComponent<StillButton>().SetActiveFrame(true);
					activeCount++;
				} else {
					rect.GetComponent<Button> ().interactable = false;
					stillImage.sprite = mStillNone;
				}
				j++;
			} while (j < num);
		}

        /// <summary>
        /// Toggles each Button under this window, the still cells included; GetComponentsInChildren
        /// called with only a list skips inactive children.
        /// </summary>
        public void setInteractive(bool b){
			int cnt = 0;
			List<Button> buttonList = new List<Button>();
			GetComponentsInChildren<Button>(buttonList);
            foreach (Button button in buttonList)
            {
                button.interactable = b;
				cnt++;
            }
			Debug.Log("gallery button foreach num = " + cnt);
        }


		enum SpriteType {galleryChara, galleryTitle, galleryBackground};
		IEnumerator setGalleryResource (string file, SpriteType type) {			
			// Each sprite comes from an asset bundle file named after the key under the cache
			// path, and the sprite inside is looked up as "<key>.png".
			using ( WWW www = new WWW ( "file://" + SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + file )) {
				yield return www;
				var bundle = www.assetBundle;

				if ( bundle != null ) {
					switch
					(type) {
					case SpriteType.galleryChara:
						mCharaImage.sprite = bundle.LoadAsset<Sprite> ( string.Format ( "{0}.png", file ));
						break;
					case SpriteType.galleryBackground:
						mBgImage.sprite = bundle.LoadAsset<Sprite> ( string.Format ( "{0}.png", file ));
						break;
					}
					// Unload(false) frees the bundle but keeps the sprite just loaded, so the
					// image stays valid.
					bundle.Unload ( false );
				} else {
					Debug.LogError ( "GalleryWindowCtrl: " );
					print ( "Fail to Load: " + file );
				}
			}
		}
        
		void setCharacter (ScenarioInfo scenarioInfo) {
			StartCoroutine (setGalleryResource(scenarioInfo.GalleryCharacter, SpriteType.galleryChara));	
		}

		void setTitle (ScenarioInfo scenarioInfo) {
			mTitleText.text = scenarioInfo.TitleJpn;
		}
		void setBackGround (ScenarioInfo scenarioInfo) {
			StartCoroutine (setGalleryResource(scenarioInfo.BackgroundFile, SpriteType.galleryBackground));		
		}


	}

/// <summary>
/// 絵ボタンの管理を行う
/// フレームImageの表示非表示やGalleryウィンドウのOpen/Close
/// </summary>
public class StillButton : MonoBehaviour {
    Image mFrontImage;
	Button mButton;
    Image mImage;
    [SerializeField]
	Image mFrameImage;
    
    void Start () {
        // Window 7's front image is fetched once at Start, so the window dictionary must already
        // hold entry 7 by then.
        mFrontImage = (WindowsManager.Instance.CtrlDic[7] as FrontImageWindowCtrl).mFrontImage;
		mButton = GetComponent<Button> ();
        mImage = GetComponent<Image>();
		Debug.Assert ( mFrameImage != null, this );
		mButton.onClick.AddListener ( OnTap );
    }

	public void SetActiveFrame(bool isOn){
		mFrameImage.enabled = isOn;
	}
    
	void OnTap () {		
        Debug.Log(mImage.sprite.name, this);
        // A cell showing a sprite named imgNone opens nothing.
        if(mImage.sprite.name == "imgNone") return;
		mFrontImage.sprite = mImage.sprite;
        ( WindowsManager.Instance.CtrlDic[6] as GalleryWindowCtrl).setInteractive(false);
		WindowsManager.Instance.CtrlDic[7].Open();
	}
}
}
