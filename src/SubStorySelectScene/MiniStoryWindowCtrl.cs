/*
 * Shows the confirm window (id 3) for reading a story: its title image, cost currency icon, cost
 * and the player's balance. Open(StoryInfo) stores the story in m_storyInfo and the required
 * amount in the static Evi_need_num; MiniStoryButton reads both and also calls Fadeout and
 * setInteractable. The title and icon sprites load from cached asset bundles in coroutines, so
 * they can appear after the window is already shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Text;
using multi;

namespace SubStorySelectScene {
	public class MiniStoryWindowCtrl : WindowCtrl {
		[SerializeField]
		Image image_storyTitle;

		[SerializeField]
		Image image_cost;

		[SerializeField]
		Text text_costType;

		[SerializeField]
		Text text_costValue;

		[SerializeField]
		Text text_costValueUnit;

		[SerializeField]
		Text text_haveType;

		[SerializeField]
		Text text_haveValue;

		[SerializeField]
		Text text_haveValueUnit;

        [SerializeField]
        Button button_eviRead;

        [SerializeField]
        Button button_OK;

        [SerializeField]
        Button button_cancel;

        [SerializeField]
        RawImage filter;

		[SerializeField]
		Image curtain;

		[SerializeField]
		RectTransform costValue;

		[SerializeField]
		RectTransform haveValue;

		Vector3 CostPos;
		Vector3 HavePos;
		/// <summary>
		/// Positions captured on the first Open. Later opens shift from these values, so the
		/// offsets never add up.
		/// </summary>
		Vector3? CostBasePos, HaveBasePos; // 最初の位置 (開くたびにずれないように)

		public StoryInfo m_storyInfo = new StoryInfo();

		enum TitleType {
			/// <summary>
			/// 通常ストーリー、特別ストーリー、ミニストーリー
			/// </summary>
			normal,
			/// <summary>
			/// あんくまの会話
			/// </summary>
			special
		}

		public override int id {
			get{ 
				return 3;
			}
		}

		/// <summary>
		/// Shared with MiniStoryButton.Evi_Check; it is 0 when the story has already been read.
		/// </summary>
		public static int Evi_need_num;

		public override void Open () {
			base.Open();
		}

        IEnumerator setResource (string file) {
            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file)) {
                yield return www;

                var bundle = www.assetBundle;

                if (bundle != null) {
                    image_storyTitle.sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", file));
                    bundle.Unload(false);
                } else {
                    Debug.LogError ("MiniStoryWindowCtrl: ");
                    print("Fail to Load: "+ file);
                }
            }
        }

         IEnumerator setResource (string file,Image image) {
            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file)) {
                yield return www;

                var bundle = www.assetBundle;

                if (bundle != null) {
                    image.sprite = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", file));
                    // SetNativeSize sizes the icon to the loaded sprite, while the title overload
                    // keeps the image's layout size.
                    image.SetNativeSize();
                    bundle.Unload(false);
                } else {
                    Debug.LogError ("MiniStoryWindowCtrl: ");
                    print("Fail to Load: "+ file);
                }
            }
        }

        public void Open (StoryInfo storyInfo) {
			m_storyInfo = storyInfo;
			filter.enabled = true;

			Debug.Log("type = " + storyInfo.Type);
			switch (storyInfo.Type){
			case 1:
			case 4:
				// Types 1 and 4 use a numbered title; for example, No 3 gives story_title03.
				StartCoroutine(setResource("story_title" + storyInfo.No.ToString("00")));
				break;
			case 2:
                StartCoroutine(setResource("normal_end_title"));
				break;
			case 3:
                StartCoroutine(setResource("happy_end_title"));
				break;
			default:
				Debug.LogError("Not correct Type", this);
				break;
			}

            text_costType.text = "消費" + storyInfo.CostFileNameJpn + "：";
			text_haveType.text = "所持" + storyInfo.CostFileNameJpn + "：";

            StartCoroutine(setResource(storyInfo.CostFileName,image_cost));

			Evi_need_num = storyInfo.Cost;
            StringBuilder sb_CostValue = new StringBuilder();
			// Adds one full-width space for each character of the currency name beyond two, so a
			// four-character name adds two spaces; names of two characters or fewer add none.
			for(int i = 0; i < storyInfo.CostFileNameJpn.Length - 2; i++){
				sb_CostValue.Append( "　");
			}
            if (storyInfo.IsRead == 1)
            {
                sb_CostValue.Append("0");
                Evi_need_num = 0;
            }else
            {
                sb_CostValue.Append(storyInfo.Cost.ToString());
            }
            text_costValue.text = sb_CostValue.ToString();

            StringBuilder sb_CostValueUnit = new StringBuilder();
			for(int i = 0; i < storyInfo.CostFileNameJpn.Length - 2; i++){
				sb_CostValueUnit.Append( "　");
			}
            for(int i = 0; i < (text_costValue.text.Length * 2) + 1; i++){
                sb_CostValueUnit.Append(' ');
            }
            sb_CostValueUnit.Append('コ');
            text_costValueUnit.text = sb_CostValueUnit.ToString();

			//CostValueのPosition調整
			CostPos = (CostBasePos ?? (CostBasePos = costValue.localPosition)).Value;
			for(int i = 0; i < storyInfo.CostFileNameJpn.Length - 2; i++){
				CostPos.x -= 23.05f;
			}
			costValue.localPosition = CostPos;

            //持っているポイントを表示する
            StringBuilder sb_HaveEvi = new StringBuilder();
			for(int i = 0; i < storyInfo.CostFileNameJpn.Length - 2; i++){
				sb_HaveEvi.Append("　");
			}
			Debug.Log("CostType = " + storyInfo.CostType);
			// The balance shown follows the same currency rule as MiniStoryButton: event points
			// for cost type 2, Evi otherwise.
			if (storyInfo.CostType == 2) {
				sb_HaveEvi.Append(SceneDataManager.Instance.PlayerData.CurEventPoint.ToString());
			} else {
				sb_HaveEvi.Append(SceneDataManager.Instance.PlayerData.CurEvi.ToString());
			}
			text_haveValue.text = sb_HaveEvi.ToString();

			StringBuilder sb_HaveEviUnit = new StringBuilder();
			for(int i = 0; i < storyInfo.CostFileNameJpn.Length - 2; i++){
				sb_HaveEviUnit.Append("　");
			}
            int A = text_haveValue.text.Length * 2 + 1;
            for(int i = 0; i < A; i++){
                sb_HaveEviUnit.Append(' ');
            }
            sb_HaveEviUnit.Append('コ');
            text_haveValueUnit.text = sb_HaveEviUnit.ToString();

//			HavePositionの調整
			HavePos = (HaveBasePos ?? (HaveBasePos = haveValue.localPosition)).Value;
			for(int i = 0; i < storyInfo.CostFileNameJpn.Length - 2; i++){
				HavePos.x -= 23.05f;
			}
			haveValue.localPosition = HavePos;

			button_eviRead.gameObject.SetActive (false);
			button_OK.gameObject.SetActive (true);
            
			Open();			
		}

        public override void Close() {
            // Turns off, on every close, the filter that Open(StoryInfo) turned on.
            filter.enabled = false;
			base.Close();
        }


		public void OnTapBack(){
			Close();
		}

		public IEnumerator Fadeout()
		{
			// The curtain catches raycasts during the fade and blocks taps underneath it. Alpha
			// rises by 0.033 per frame, so starting from 0 it passes 1 after 31 frames.
			curtain.raycastTarget = true;
			Color diff = new Color( 0, 0, 0, 0.033f );
			while( curtain.color.a < 1.0f )
			{
				curtain.color += diff;
				yield return null;
			}
		}
        /// <summary>
        /// Only the Evi read and cancel buttons are toggled; button_OK keeps its state.
        /// </summary>
        public void setInteractable(bool flag){
            button_eviRead.interactable = flag;
            button_cancel.interactable = flag;
        }

}
}
