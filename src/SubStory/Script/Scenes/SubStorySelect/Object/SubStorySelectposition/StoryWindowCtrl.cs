/*
 * Drives the story selection window: it turns a JSON response into a row of story buttons, loads
 * each button's sprite and the still images from cached asset bundles, and returns control to the
 * scenario window on close. Open(JSONNode) is the entry point. It clears ResourceManager's still
 * collections, lets storyInfosData_ parse the data (which refills stillName) and starts the still
 * loads. It then waits for setContents, orders the buttons, sets the title and gallery badge, and
 * finally shows the window. setContents fills storyButtons keyed by story number, which the Find
 * helpers, isLoadedAllContents and arrangeContents all read afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using multi;
using SimpleJSON;

namespace SubStorySelectScene
{
    public class StoryWindowCtrl : WindowCtrl
    {

        [SerializeField]
        private StoryInfosData storyInfosData_;
        [SerializeField]
        private Text mScenarioTitleText;
        [SerializeField]
        private Image mStillGalleryButtonIsNewImage;
        [SerializeField]
        private GameObject mPrefab;
        [SerializeField]
        private GameObject mVacant;
        [SerializeField]
        private GameObject mContentsParent;
        /// <summary>
        /// Each story button, placeholder or real, is added here so destroyContents can remove them
        /// on Close.
        /// </summary>
        private List<GameObject> mContents = new List<GameObject>();

        /// <summary>
        /// Keyed by StoryInfo.No. The Find helpers probe keys 1, 2, 3 and so on, which matches the
        /// gap-free numbering StoryInfosData.Set builds by inserting vacant entries.
        /// </summary>
        Dictionary<int, GameObject> storyButtons = new Dictionary<int, GameObject>();
        public override int id { get { return (int)Win_ID.Story; } }
        public override void Start()
        {
            base.Start();
        }

        public override void Open()
        {
            base.Open();
        }

        /// <summary>
        /// 追加情報もらってからの処理
        /// </summary>
        public IEnumerator Open(JSONNode data)
        {
            // Both static collections are cleared before Set refills stillName, so stills from a
            // previously opened scenario do not carry over.
            ResourceManager.stillName.Clear();
            ResourceManager.Stilles.Clear();
            storyInfosData_.Set(data);
            // The still loads are started but not awaited; only setContents is yielded on, so the
            // window can open before every still is in Stilles.
            for (int j = 0; j < ResourceManager.stillName.Count; j++)
                StartCoroutine(setStillFile(ResourceManager.stillName[j]));
            yield return StartCoroutine(setContents());
            arrangeContents();
            setTitle();
            setStillGalleryButtonIsNew();
            Open();
        }

        /// <summary>
        /// Unlike StoryListManager.setStill, this skips names already in Stilles, so a still listed
        /// by two stories is stored once. The bundle is unloaded either way.
        /// </summary>
        private IEnumerator setStillFile(string file)
        {
            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {

                    if (!ResourceManager.Stilles.ContainsKey(file))
                    {
                        Debug.Log("Still 追加");
                        ResourceManager.Stilles.Add(file, bundle.LoadAsset<Sprite>(file + ".jpg"));
                        Debug.Log("Still key 一覧");
                        foreach (string key in ResourceManager.Stilles.Keys)
                        {
                            Debug.Log(key);
                        }
                    }
                    bundle.Unload(false);
                }
                else
                {
                    Debug.LogError("StoryWindowCtrl: ");
                    print("Fail to Load: " + file);
                }
            }
        }


        /// <summary>
        /// Destroys the built buttons, then clears the shared storyInfosData_ list; the next
        /// Open(JSONNode) refills it through Set.
        /// </summary>
        public override void Close()
        {
            base.Close();

            // 生成したコンテンツを削除
            destroyContents();
            storyInfosData_.Infos.Clear();
            // Turns input back on in the scenario window, so its buttons respond again once this
            // window is gone.
            ScenarioWindowCtrl scenarioWindowCtrl = WindowsManager.Instance.CtrlDic[(int)Win_ID.Scenario] as ScenarioWindowCtrl;
            scenarioWindowCtrl.setInteractive(true);
        }

        public void OnTapBack()
        {
            Close();
            // ScenarioWindowCtrlに戻してScenarioButtonのログを取ってくる
            WindowsManager.Instance.CtrlDic[(int)Win_ID.Scenario].Hide(false);
            // Runs after Close, so the story buttons are already being destroyed when the Log
            // window is opened with the scenario window's id.
            WindowsManager.Instance.CtrlDic[(int)Win_ID.Log].Open((int)Win_ID.Scenario);
        }

        private void setTitle()
        {
            Debug.Assert(mScenarioTitleText != null);
            // The title comes from the currently selected scenario button, not from the JSON
            // passed to Open.
            mScenarioTitleText.text = SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>().MScenarioInfo.TitleJpn;
        }

        /// <summary>
        /// コンテンツの生成、読み込む部分
        /// </summary>
        /// <returns>The contents.</returns>
        private IEnumerator setContents()
        {

            // With no entries, no buttons are built and storyButtons keeps whatever it held
            // before.
            if (storyInfosData_.Infos.Count <= 0)
                yield break;
            storyButtons.Clear();
            // An off-screen template whose only job is to obtain the "story01" sprite.
            // Placeholders made in the loop copy that sprite instead of loading their own.
            GameObject vacantContent = Instantiate(mVacant);
            vacantContent.transform.position = new Vector3(100000.0f, 100000.0f, 0.0f);
            // Yielding here ensures the template's load has finished, successfully or not, before
            // any placeholder copies vacantImage.sprite.
            yield return StartCoroutine(readBtn("story01", vacantContent));
            Image vacantImage = vacantContent.GetComponent<Image>();
            Debug.Log("Ending exists:" + EndingExists());
            // i starts at 1 so it can go straight into the two-digit file name, while the entry
            // read is Infos[i - 1]. For example, the third entry with type 1 loads "story03".
            for (int i = 1; i <= storyInfosData_.Infos.Count; i++)
            {
                // A button is real only when the entry is active and ShowFlag is 1. Anything else,
                // including the vacant entries inserted by StoryInfosData.Set, becomes a
                // placeholder.
                bool isActive = (storyInfosData_.Infos[i - 1].IsActive && (storyInfosData_.Infos[i - 1].ShowFlag == 1))? true : false;
                GameObject content = !isActive ? Instantiate(mVacant) : Instantiate(mPrefab);
                StoryInfo storyInfo = content.GetComponent<StoryButton>().mStoryInfo;
                StoryInfoUtil.ValueCopy(storyInfo, storyInfosData_.Infos[i - 1]);
                // Dictionary.Add requires a new key, so each story number must appear once in
                // Infos.
                storyButtons.Add(storyInfo.No, content);

                if (!isActive) {
                    // Placeholders are parented, scaled, shown and tracked here because they never
                    // pass through readBtn, which does this for real buttons.
                    content.GetComponent<Image>().sprite = vacantImage.sprite;

                    content.transform.SetParent(mContentsParent.transform);
                    content.transform.localScale = Vector3.one;
                    content.SetActive(true);
                    mContents.Add(content);
                    continue;
                }
                StringBuilder sBuilder = new StringBuilder();
                switch (storyInfo.Type)
                {
                    case 1://通常サブ
                    case 4://特別サブストーリー
                        sBuilder.Append("story");
                        sBuilder.Append(i.ToString("00"));
                        break;
                    case 2://通常エンド
                        sBuilder.Append("normalend");
                        break;
                    case 3://ハッピーエンド
                        sBuilder.Append("happyend");
                        break;
                }

                //解放条件を優先して表示する
                if(storyInfo.Type == 3 && EndingExists()){
                    StoryInfo lastNormalButtonInfo = FindLastNormalButton().GetComponent<StoryButton>().mStoryInfo;
                    StoryInfo happyEndButtonInfo = FindHappyEndButton().GetComponent<StoryButton>().mStoryInfo;                    
                    // Worked case: a current intimacy of 80 against a happy end requirement of 100
                    // fails the unlock test below.
                    int currentIntimacy = SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>().MScenarioInfo.Intimacy;
                    Debug.Log("現在の親密度 " + currentIntimacy + "/" + happyEndButtonInfo.Intimacy);
                    // Unlock rule: the last type 1 story before an ending has been read, the happy
                    // end is unread, and intimacy meets its requirement. OpenHappyEnd then loads
                    // the unread sprite and badge. The continue skips the loads and interactable
                    // checks below for this entry.
                    if (lastNormalButtonInfo.IsRead == 1 && happyEndButtonInfo.IsRead == 0 && currentIntimacy >= happyEndButtonInfo.Intimacy)
                    {
                        Debug.Log("lastNormalButtoninfo.no = " + lastNormalButtonInfo.No);
                        OpenHappyEnd();
                        continue;
                    }
                }
                
                // Below the intimacy requirement, the happy end hides its badge and cost.
                // Otherwise an entry that is new and unread shows both, and its sprite name gets a
                // trailing "b"; for example, "story03" becomes "story03b".
                if (storyInfo.Type == 3 && (SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>().MScenarioInfo.Intimacy < FindHappyEndButton().GetComponent<StoryButton>().mStoryInfo.Intimacy))
                {//親密度加算条件
                    content.transform.FindChild("storyIsNewImage").GetComponent<Image>().enabled = false;
                    content.transform.Find("costText").GetComponent<Text>().enabled = false;
                }
                else if (storyInfo.IsNew == 1 && storyInfo.IsRead == 0)
                {//赤文字表示(ハピエンには出ない)
                    content.transform.FindChild("storyIsNewImage").GetComponent<Image>().enabled = true;
                    sBuilder.Append("b");//未読の場合 ファイル名にbを付加
                    content.transform.Find("costText").GetComponent<Text>().enabled = true;
                }

                // The sprite load starts without waiting; completion is checked by the wait loop
                // after this loop ends.
                StartCoroutine(readBtn(sBuilder.ToString(), content, storyInfo));
                // An entry that is neither new nor read stays visible but cannot be tapped.
                if (storyInfo.IsNew == 0 && storyInfo.IsRead == 0)
                {
                    content.GetComponent<Button>().interactable = false;
                }
                // Repeats the intimacy test after the load has started, so a locked happy end is
                // also made non-tappable.
                if (storyInfo.Type == 3 && (SelectedObjectManager.Instance.MScenarioButton.GetComponent<ScenarioButton>().MScenarioInfo.Intimacy < FindHappyEndButton().GetComponent<StoryButton>().mStoryInfo.Intimacy))
                {//親密度加算条件
                    content.transform.FindChild("storyIsNewImage").GetComponent<Image>().enabled = false;
                    content.GetComponent<Button>().interactable = false;
                }
            }
            //読み込みが終わるまで待つ
            float timeoutTime = 0.1f;
            float elapsed = 0.0f;

            // Waits at most about 0.1 seconds of accumulated frame time, then returns whether or
            // not every sprite has arrived. Sprites still loading are assigned whenever their
            // coroutines finish.
            while (elapsed < timeoutTime)
            {
                if (isLoadedAllContents())
                    break;//読み込み終了

                Debug.Log("Loading...");
                elapsed += Time.deltaTime;

                yield return null;

            }
        }

        /// <summary>
        /// Looks up the happy end button in storyButtons, turns on its badge and cost, and loads
        /// the "happyendb" sprite into it through readBtn.
        /// </summary>
        private void OpenHappyEnd()
        {
            GameObject happyEndButton = FindHappyEndButton();
            happyEndButton.transform.FindChild("storyIsNewImage").GetComponent<Image>().enabled = true;
            happyEndButton.transform.Find("costText").GetComponent<Text>().enabled = true;
            StartCoroutine(readBtn("happyendb", happyEndButton, happyEndButton.GetComponent<StoryButton>().mStoryInfo));
        }
        /// <summary>
        /// True as soon as any entry has type 2 or 3.
        /// </summary>
        private bool EndingExists()
        {
            foreach (StoryInfo info in storyInfosData_.Infos)
            {
                if ((info.Type == 2) || (info.Type == 3))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Compares consecutive numbers (1 and 2, then 2 and 3, and so on) and returns the first
        /// type 1 button whose successor has type 2 or 3. For types 1, 1, 2, 3 it returns story 2.
        /// If no such pair exists, it logs an error and returns null.
        /// </summary>
        private GameObject FindLastNormalButton()
        {
            for (int i = 0; i < storyButtons.Count - 1; i++)
            {
                StoryInfo info = storyButtons[i + 1].GetComponent<StoryButton>().mStoryInfo;
                StoryInfo nextInfo = storyButtons[i + 2].GetComponent<StoryButton>().mStoryInfo;
                if (info.Type == 1)
                {
                    if ((nextInfo.Type == 2) || (nextInfo.Type == 3))
                    {
                        return storyButtons[i + 1];
                    }
                }
            }
            Debug.LogError("LastNormalButton not found");
            return null;
        }
        /// <summary>
        /// Returns the lowest-numbered type 3 button by probing keys 1 up to Count; returns null
        /// after logging if there is none.
        /// </summary>
        private GameObject FindHappyEndButton()
        {
            for (int i = 0; i < storyButtons.Count; i++)
            {
                Debug.Log(i);
                StoryInfo info = storyButtons[i + 1].GetComponent<StoryButton>().mStoryInfo;
                if (info.Type == 3)
                {
                    return storyButtons[i + 1];
                }
            }
            Debug.LogError("HappyEndButton not found");
            return null;
        }
        /// <summary>
        /// Only entries with IsActive are checked; one active button whose Image sprite is still
        /// null makes the result false.
        /// </summary>
        private bool isLoadedAllContents()
        {
            foreach (GameObject go in storyButtons.Values)
            {
                if (!go.GetComponent<StoryButton>().mStoryInfo.IsActive)
                    continue;
                else if (go.GetComponent<Image>().sprite == null)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// The attribute also makes this callable from the component's Inspector menu.
        /// </summary>
        [ContextMenu("Sort Contents")]
        private void arrangeContents()
        {
            // Moves each button to the last sibling position in order of number, from 1 to
            // MaxStoryNo, so the layout ends up sorted by story number whatever order the loads
            // finished in. Missing numbers are logged and skipped.
            for (int i = 0; i < storyInfosData_.MaxStoryNo(); i++)
            {
                if (!storyButtons.ContainsKey(i + 1))
                {
                    Debug.Log("such a storyButton not found!!");
                    continue;
                }
                storyButtons[i + 1].transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Parents, scales, shows and records the button before the download, so it appears at
        /// once. The PNG sprite of the same name is assigned when the bundle arrives; on failure
        /// the sprite is left as it was.
        /// </summary>
        private IEnumerator readBtn(string btnName, GameObject content, StoryInfo info)
        {

            // コストを表示
            content.transform.Find("costText").GetComponent<Text>().text = info.Cost.ToString();

            content.transform.SetParent(mContentsParent.transform);
            content.transform.localScale = Vector3.one;
            content.SetActive(true);
            mContents.Add(content);

            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + btnName))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {
                    content.GetComponent<Image>().sprite = bundle.LoadAsset<Sprite>(btnName + ".png");
                    bundle.Unload(false);
                }
                else
                {
                    Debug.LogError("StoryWindowCtrl: ");
                    print("Fail to Load: " + btnName);
                }
            }
        }
        /// <summary>
        /// The same bundle load without cost text or parenting; it is used for the off-screen
        /// template.
        /// </summary>
        private IEnumerator readBtn(string btnName, GameObject content)
        {

            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + btnName))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {
                    content.GetComponent<Image>().sprite = bundle.LoadAsset<Sprite>(btnName + ".png");
                    bundle.Unload(false);
                }
                else
                {
                    Debug.LogError("StoryWindowCtrl: ");
                    print("Fail to Load: " + btnName);
                }
            }
        }

        /// <summary>
        /// スチルギャラリー
        /// </summary>
        private void setStillGalleryButtonIsNew()
        {
            // The badge is shown when at least one entry has been read and has stills.
            bool show = false;
            for (int i = 0; i < storyInfosData_.Infos.Count; i++)
            {

                if (storyInfosData_.Infos[i].IsRead == 1 && storyInfosData_.Infos[i].IsStill == 1) // 読んでるシーン全部
                {
                    show = true;
                }
            }

            if (show == false) mStillGalleryButtonIsNewImage.enabled = false;
            else mStillGalleryButtonIsNewImage.enabled = true;

        }

        /// <summary>
        /// コンテンツを削除する
        /// </summary>
        private void destroyContents()
        {

            // コンテンツを削除する
            foreach (GameObject go in mContents)
            {
                // Destroy takes effect at the end of the current frame.
                Destroy(go);
            }
        }

        /// <summary>
        /// トランジション中ボタンを押せないように
        /// </summary>
        public void setInteractive(bool b)
        {
            // Applies b to every Button under StoryPanel except story buttons that are neither new
            // nor read, so enabling input never unlocks those. cnt counts only the buttons
            // changed, for the log.
            int cnt = 0;
            List<Button> buttons = new List<Button>();
            transform.FindChild("StoryPanel").GetComponentsInChildren<Button>(buttons);
            foreach (Button button in buttons)
            {
                if (button.gameObject.GetComponent<StoryButton>())
                {
                    if (button.gameObject.GetComponent<StoryButton>().mStoryInfo.IsNew == 0 && button.gameObject.GetComponent<StoryButton>().mStoryInfo.IsRead == 0)
                        continue;
                }

                button.interactable = b;
                cnt++;
            }

            Debug.Log("story button foreach num = " + cnt);
        }

    }

}
