/*
 * Persistent singleton that holds the game's data managers, audio mixer references and error and
 * quit windows across scene loads. On startup it restores player, party and stage settings from
 * PlayerPrefs, with defaults, and hides both loading overlays. The save methods write values back
 * and flush them. Both NowLoadingCtrl overlays are shown and hidden through this class, and an
 * active download overlay keeps the regular one from appearing. On Android the Escape key opens
 * the quit window when it is not already showing.
 */
using UnityEngine;
using Stores;
using multi;
using UnityEngine.Audio;
using DataManager;

namespace multi
{
    public class SceneDataManager: torretroLib.SingletonMonoBehaviour<SceneDataManager>
    {
        [Header("データ")]
        
        public NowLoadingCtrl nowloadWin;
        public NowLoadingCtrl downloadWin;
        public PlayerDataManager PlayerData;
        public StageDataManager  StageData;
        public GameDataManager GameData;
        public PartyDataManager PartyData;
        public CardDataManager CardData;
        public NovelDataManager NovelData;
        public StoryInfosData StoryInfo;


        [Header("オーディオ")]
        public AudioMixer AudioMaster;
        public AudioMixerGroup BGMMix;
        public AudioMixerGroup SEMix;
        public AudioMixerGroup VoiceMix;

        [Header("エラーウインドウ")]
        public GameErrorProcess checkError;
        public ErrorWindow ErrorWindow;
        public ApplicationQuitWin QuitWindow;

        void Awake()
        {
            // Set before the duplicate check, so even a duplicate instance applies it.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            if (this != SceneDataManager.Instance)
            {
                Destroy(gameObject);
                return;
            }
            
            // Only the first instance survives scene changes, so the data managers referenced
            // above keep their state.
            DontDestroyOnLoad(gameObject);


            CheckData();

        }

        void Update()
        {
            if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) && QuitWindow.gameObject.activeInHierarchy == false)
            {
                QuitWindow.SetWindow_Active();
            }

        }
        /// <summary>
        ///  たまにプレイヤー情報が消失することがあるため、再ロードさせるメソッド
        /// </summary>
        private void CheckData()
        {
            // Each key falls back to its default when absent. On a fresh install this gives empty
            // ids and names, BGM 0.3, SE 0.4, voice 0.5, isTutorial 0, party 0 and sort kind 2.
            PlayerData.Did = PlayerPrefs.GetString("did", string.Empty);
            PlayerData.Uid = PlayerPrefs.GetString("uid", string.Empty);
            PlayerData.FirstName = PlayerPrefs.GetString("first", string.Empty);
            PlayerData.LastName = PlayerPrefs.GetString("last", string.Empty);
            PlayerData.NickName = PlayerPrefs.GetString("nick", string.Empty);
            PlayerData.BGMVolume = PlayerPrefs.GetFloat("bgm",0.3f);
            PlayerData.SEVolume = PlayerPrefs.GetFloat("se",0.4f);
            PlayerData.VoiceVolume = PlayerPrefs.GetFloat("voice",0.5f);
            PlayerData.isTutorial = PlayerPrefs.GetInt("istutorial", 0);
            PlayerData.isPuzzleReplay = PlayerPrefs.GetInt("ispuzzlereplay", 0);
            PlayerData.isUtageLoadEnd = PlayerPrefs.GetInt("isutageloadend", 0);
            PartyData.SelectedParty = PlayerPrefs.GetInt("selectedparty", 0);
            PartyData.SortKind = PlayerPrefs.GetInt("sortkind",2);
            StageData.CharIconPos = PlayerPrefs.GetInt("mappos", 1);
            StageData.CharEventIconPos = PlayerPrefs.GetInt("eventpos", 1);
            // Both overlays start hidden, and their OnEnable fade-in only runs when they are later
            // activated.
            nowloadWin.gameObject.SetActive(false);
            downloadWin.gameObject.SetActive(false);
        }

        //  プレイヤー情報をセーブする
        //  タイミングとしてはNovel終了時、城の会話終了時など、情報が更新された時にセーブする
        //   海外 : プレイヤー情報(名前、称号など)が変わったタイミングのみでいいと思います
        public void SaveDID(string did)
        {
            PlayerPrefs.SetString("did", did);
            // Updates the in-memory copy as well, so later reads see the new id without reloading.
            PlayerData.Did = did;
            PlayerPrefs.Save();
        }

        public void SaveData(string uid,string first,string last,string nick)
        {
            PlayerPrefs.SetString("uid", uid);
            PlayerPrefs.SetString("first", first);
            PlayerPrefs.SetString("last", last);
            PlayerPrefs.SetString("nick", nick);
            // Save writes the changed PlayerPrefs to disk right away instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }
        
        public void SaveMapData(int charMapPos,int charEventPos)
        {
            PlayerPrefs.SetInt("mappos", charMapPos);
            PlayerPrefs.SetInt("eventpos", charEventPos);
            PlayerPrefs.Save();
        }

        //チュートリアル終了時に呼び出す
        public void TutorialFinish()
        {
            // 5 marks the tutorial as done, and MovieManager checks for this value to choose
            // between the title scene and the tutorial.
            PlayerPrefs.SetInt("istutorial", 5);
            PlayerData.isTutorial = 5;
            PlayerPrefs.Save();
            Debug.Log("Tutorial is finished !!");
            //adjustクリアイベント
            com.adjust.sdk.AdjustEvent baseEvent = new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
            com.adjust.sdk.Adjust.trackEvent(baseEvent);
        }

        //  オーディオミキサーにボリューム設定を反映させます
        //  セーブの機能は今は無い
        public void SetAudioMixer()
        {
            Debug.Log("Audio Init");
            GameAudioManager.Instance.InitAudioMixer();
        }

        public void NowLoadingAppear()
        {
            // The regular overlay is not shown while the download overlay is active, so the two do
            // not stack.
            if (!downloadWin.gameObject.activeInHierarchy)
            {
                nowloadWin.gameObject.SetActive(true);
            }
        }

        public void NowLoadingHide()
        {
            // StopLoading fades out and then deactivates the overlay, so hiding an overlay that is
            // already inactive does nothing.
            if (nowloadWin.gameObject.activeInHierarchy)
            {
                nowloadWin.StopLoading();
            }
        }

        public void DownLoadingAppear()
        {
            // Unlike NowLoadingAppear, this shows regardless of the other overlay, and a regular
            // overlay that is already visible stays up.
            downloadWin.gameObject.SetActive(true);
        }

        public void DownLoadingHide()
        {
            if (downloadWin.gameObject.activeInHierarchy)
            {
                downloadWin.StopLoading();
            }
        }

    }
}
