/*
 * Loads the player's parties and cards from the server, sets up the party and card list views, and
 * saves the edited parties before leaving the scene. Start posts to partyListAPI. OnFinish records
 * the card and skill icon asset names, and RegistrationResource fills the shared data managers,
 * initialises the views and finishes the loading screen. back and save post the parties to
 * partyAPI. After a successful reply, PartyFinish unloads the recorded assets, clears the static
 * sprite caches and loads the next scene. The static icon dictionaries are cleared both on entry
 * and on exit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DataManager;
using LitJson;
using SimpleJSON;
using UnityEngine.SceneManagement;
using LoadAsset;
using multi;

namespace PartySelectScene
{
    public class PartySelectSceneManager : MonoBehaviour
    {
        public GameObject TutorialWinObj;
        public SoundManager soundManager;
        public ReplaceMenu replacemenu;
        public PartyViewManager PartyView;
        public CardListViewManager CardListView;
        public ButtonsSpriteManager PartySelectButtonsSprite;
        public static Dictionary<string, Sprite> CardIconl = new Dictionary<string, Sprite>();
        public static Dictionary<string, Sprite> CardIconlName = new Dictionary<string, Sprite>();
        public int SelectedParty; //現在選択中の編成番号
        public PartyDataManager Party; //パーティデータ
        public SkillExplanationWindow skillcheck;
        [SerializeField]
        private GameDataManager gameData;
        public PlayerDataManager playerData;

        public CardDataManager Card;
        public List<Card> CardList;
        public int HomeCharacter;

        public GameObject CardListParent;

        public AudioSource PartyBGM;

        private int NumberOfMember = 4; //現時点でのパーティメンバー数

        private JSONNode cardList;
        private List<string> skillIconName = new List<string>();
        private int skillIconCount;
        private int cardCount;
        private string[] cardName;
        private bool backTap;
        string _form;

        private void Start()
        {
            // The static caches are emptied first so sprites from an earlier visit are not reused.
            Resources.UnloadUnusedAssets();
            CardIconl.Clear();
            CardIconlName.Clear();
            check();
            
            //必ずDataからデータを取得する
            Card = SceneDataManager.Instance.CardData;
            Party = SceneDataManager.Instance.PartyData;
            playerData = SceneDataManager.Instance.PlayerData;
            
            // loadFinish is the completion callback given to the loading manager; it starts the
            // BGM.
            SceneLoadManager.Instance.StartLoadScene(loadFinish);
            SceneDataManager.Instance.GameData.CachePath = Application.temporaryCachePath + "/cache/";
           
            JsonData data = new JsonData();
            WWWForm form = new WWWForm();
            form.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);
            data[""] = "";
            form.AddField("params", data.ToJson());
            StartCoroutine(NetworkManager.Post(OnFinish, form, "partyListAPI"));
            // The tutorial window is shown whenever isTutorial is not 5.
            TutorialWinObj.SetActive(SceneDataManager.Instance.PlayerData.isTutorial != 5);
        }

        private void check()
        {
        }

        //API
        public void OnFinish(JSONNode data)
        {
            // On an API error nothing below runs, so no data is loaded and the loading screen is
            // not finished from here.
            if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.PartySelect, "", "")) return;
			cardList = data["cardList"];
            cardCount = data["cardList"].Count;
            cardName = new string[cardCount];
            for (int i = 0; i < cardCount; i++)
            {
                cardName[i] =  cardList[i]["systemName"];
                Debug.Log("cardName = " + cardName[i]);
                // Each card adds a skill icon name when a subSkill node is present and another
                // when leaderSkill parses as an object, so it contributes zero, one or two names.
                if (cardList[i]["subSkill"] != null)
                {
                    skillIconName.Add(cardList[i]["subSkill"]["icon"]);
                }

                var n = ((JSONNode) cardList[i]["leaderSkill"].AsObject == null) ? 0 : 1;
                if (n == 1)
                {
                    skillIconName.Add(cardList[i]["leaderSkill"]["icon"]);
                }
            }
            StartCoroutine(RegistrationResource(data));
        }

        /// <summary>
        /// All work runs before the single yield, so it completes inside the StartCoroutine call in
        /// OnFinish. skillIconCount is fixed here and bounds the unload loop in PartyFinish.
        /// </summary>
        IEnumerator RegistrationResource(JSONNode data)
        {
            int counter = 0;
            int iconCounter = 0;
            skillIconCount = skillIconName.Count;


            // プレイヤー編成情報取得
            Party.Init(data["party"]);
            // プレイヤーカード情報取得
            Card.Init(data["cardList"]);

            CardList = Card.GetCardAll();

			HomeCharacter = data["homeCharacter"]["id"].AsInt;

            SelectedParty = Party.SelectedParty;

            // PartyView and replacemenu receive Party only after Party.Init has filled it.
            CardListView.init();
            PartyView.init(Party);
            PartySelectButtonsSprite.SetButtonSprite(SelectedParty);
			replacemenu.init(Party);
			
			SceneLoadManager.Instance.FinishLoadScene();
            yield return 0;
        }
        //API終わり

        private void loadFinish(){
			partySelectLoadComplete();
        }

        //カードデータ取得
        public Card GetDataFromId(int Id)
        {
            return Card.GetCard(Id); // カードデータ返却
        }

        /// <summary>
        /// Stores the card's system name on the player data. The HomeCharacter field used by
        /// HomeCharacterAPI is not changed.
        /// </summary>
        public void SetHomeCharacter(int id)
        {
            playerData.homeChara = Card.GetCard(id).SystemName;
            
        }

        // パーティのメンバー登録
        public void SetPartyMember(int PartyNumber, int MemberNumber, Card data)
        {
            Debug.Log("uuid = " + data.Uuid);
            // Stores the card's Id, not its Uuid, in the member's uuid field; inMember compares
            // against this same Id.
            Party.PartyInfo[PartyNumber].member[MemberNumber].uuid = data.Id;
        }

        // パーティにメンバーがすでに登録されているか
        public int inMember(int party, Card data)
        {
            for (int i = 0; i < NumberOfMember; i++)
            {
                if (Party.PartyInfo[party].member[i].uuid == data.Id)
                {
                    return i;
                }
            }
            return NumberOfMember;
        }

        /// <summary>
        /// Its party array is serialised as the "party" field of the save request. save replaces
        /// the three-element default with Party.PartyInfo.
        /// </summary>
        public class APIParty
        {
            public PartyInfo[] party = new PartyInfo[3];
        }

        public void back()
        {
            // backTap is set on the first tap and not reset here, so later taps are ignored and
            // only one save is sent.
            if (backTap)
            {
                return;
            }
            backTap = true;
            PartyView.Sound.effectsound(0);
            save();
        }

        public void save()
        {
            APIParty Member = new APIParty();
            Member.party = Party.PartyInfo;
            WWWForm form = new WWWForm();
            form.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);
            form.AddField("params", JsonMapper.ToJson(Member));
            // The encoded form body is kept in _form and passed to the error check in PartyFinish.
            _form = System.Text.Encoding.UTF8.GetString(form.data);
            StartCoroutine(NetworkManager.Post(PartyFinish, form, "partyAPI"));
            // The selected party is written to Party and PlayerPrefs right away, before the server
            // replies.
            Party.SelectedParty = SelectedParty;
            PlayerPrefs.SetInt("selectedparty", SelectedParty); PlayerPrefs.Save();
        }
        public void HomeCharacterAPI()
        {
            // Posts the system name and character id of the HomeCharacter card, after sending an
            // analytics event with the same name.
            UnityAnalytics.HomeCharacterEvent(Card.GetCard(HomeCharacter).SystemName);
            WWWForm form = new WWWForm();
            JsonData data = new JsonData();
            data["characterCardName"] = Card.GetCard(HomeCharacter).SystemName;
            data["characterId"] = Card.GetCard(HomeCharacter).CharacterID;
            form.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);
            form.AddField("params", data.ToJson());
            StartCoroutine(NetworkManager.Post(HomeCharaFinish, form, "homeCharacterAPI"));
        }
        public void HomeCharaFinish(JSONNode data)
        {
            if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.PartySelect, "", "")) return;
        }
        public void PartyFinish(JSONNode data)
        {
            // Cleanup and the scene change happen only when the save reply passes this check. Each
            // card name is unloaded with its _card, _iconl and _icons suffixes.
            if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.PartySelect, _form, "")) return;

            for (int i = 0; i < cardCount; i++)
            {
                AssetBundleFile.Unload(cardName[i] + "_card", false);
                AssetBundleFile.Unload(cardName[i] + "_iconl", false);
                AssetBundleFile.Unload(cardName[i] + "_icons", false);
            }
            for (int i = 0; i < skillIconCount; i++)
            {
                AssetBundleFile.Unload(skillIconName[i], false);
            }

            CardIconl.Clear();
            CardIconlName.Clear();
            CardListViewManager.cardList.CardSpriteClear();
            SceneLoadManager.Instance.LoadNextSceneSpecial();
        }
		public void OpenSkillCheck () {
			skillcheck.OpenWindow(SelectedParty);
		}
		
		private void partySelectLoadComplete(){ 
			// Sets PartyBGM up as a BGM source before playing it.
			GameAudioManager.SetAudioSource(ref PartyBGM, GameAudioType.BGM);
			PartyBGM.Play();
		}
    }
}
