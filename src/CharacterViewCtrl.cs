/*
 * Window with id 0 that owns the character row. On Start it unloads unused assets, turns off
 * multi-touch, reloads the story title sprites from cached asset bundles and posts to
 * "characterAPI". CharacterLoadFinish instantiates a button for every character whose storyStatus
 * is not 0. It initializes each button from its JSON entry, sorts the buttons by SortOrder, lays
 * them out a third of the viewport apart and lets CharacterScrollCtrl start. Open, Close and Hide
 * show or hide the window through its CanvasGroup, and Close also clears the title sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using LitJson;
using multi;
using torretroLib;

namespace SubStorySelectScene
{
    public class CharacterViewCtrl : WindowCtrl
    {
        [SerializeField]
        private RectTransform mParent;

        [SerializeField]
        private RectTransform mViewPort;

        /// <summary>
        /// Parent that a selected button moves under during CharacterButton.MoveAndScale.
        /// </summary>
        public Transform MSelectedCharaParent;

        private CanvasGroup groups;

        public GameObject TutorialWinObj;

        #region Overrides of WindowCtrl
        public override int id
        {
            get
            {
                return 0;
            }
        }

        public override void Start()
        {
            Resources.UnloadUnusedAssets();

            // Restored to true in OnTapBack when leaving for the Home scene.
            Input.multiTouchEnabled = false;

            // Emptied before downloadStoryTitle adds one entry for each title key.
            ResourceManager.StoryTitles.Clear();
            groups = GetComponent<CanvasGroup>();
            downloadStoryTitle();
            Init();
        }
        #endregion

        private void Init()
        {
            // The tutorial window is shown unless isTutorial equals 5.
            TutorialWinObj.SetActive(SceneDataManager.Instance.PlayerData.isTutorial == 5 ? false : true);
            WWWForm wwwForm = new WWWForm();
            JsonData paramJson = new JsonData();
            paramJson = "";
            wwwForm.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);
            wwwForm.AddField("params", paramJson.ToJson());

            StartCoroutine(NetworkManager.Post(CharacterLoadFinish, wwwForm, "characterAPI"));
        }

        private void downloadStoryTitle()
        {
            // Starts thirteen loads at once, for story_title01 through story_title13 ("00" pads to
            // two digits); their completion order is not fixed.
            for (int i = 1; i <= 13; i++)
            {
                StartCoroutine(setStoryTitle(i));
            }
        }

        private IEnumerator setStoryTitle(int i)
        {
            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + "story_title" + i.ToString("00")))
            {
                yield return www;
                var bundle = www.assetBundle;

                if (bundle != null)
                {
                    ResourceManager.StoryTitles.Add("story_title" + i.ToString("00"), bundle.LoadAsset<Sprite>(string.Format("{0}.png", "story_title" + i.ToString("00"))));
                    // Unload(false) releases the bundle but keeps the sprite that was already
                    // loaded from it.
                    bundle.Unload(false);
                }
                else
                {
                    // When a bundle cannot be read, its title is simply missing from StoryTitles.
                    Debug.LogError("CharacterViewCtrl: ");
                    print("Fail to Load: story_title" + i.ToString("00"));
                }
            }
        }

        #region Coroutine
        private void CharacterLoadFinish(JSONNode node)
        {
            GameObject			charaPaleb;
            Character			chara;

            int characterNum = node ["character"].Count; 
            float charaWidth = mViewPort.rect.width / 3f;
            
            List<GameObject> characterList = CharacterObjListManager.Instance.mCharacterList;
            // nIndex keeps the JSON index so that Init reads the right entry despite skipped ones;
            // for example, if only entries 0 and 2 have a non-zero storyStatus, the list holds
            // them at positions 0 and 1 with nIndex 0 and 2.
            for(int i = 0;i < characterNum ; i++)
            {
                if( node [ "character" ] [ i ] [ "storyStatus" ].AsInt == 0 )
                {
                    continue;
                }
                    
                charaPaleb = Instantiate( ResourceManager.CharacterButtonPrefab() ) as GameObject;
                characterList.Add( charaPaleb );

                // New buttons start disabled; CharacterScrollCtrl.Animate enables them once the
                // entry animation ends.
                characterList[characterList.Count-1].GetComponent<Button>().interactable = false;
                chara = characterList [characterList.Count - 1].GetComponent<Character> ( );
                chara.nIndex = i;
            }
            
            for (int i = 0; i < characterList.Count; i++)
            {
                Character c = characterList [i].GetComponent<Character> ();
                c.Init( node [ "character" ] [ c.nIndex ] );
                // worldPositionStays is true, but the layout loop below overwrites the local
                // positions anyway.
                characterList [i].transform.SetParent (mParent,true);
            }

            // Ascending SortOrder, compared by subtracting the two values.
            characterList.Sort((GameObject a, GameObject b)=>{ return a.GetComponent<Character>().SortOrder - b.GetComponent<Character>().SortOrder;});

            for(int i = 0; i < characterList.Count ; i++)
            {
                // With a viewport width of 900, buttons sit at local x 0, 300, 600 and so on.
                float nextPosX = charaWidth * i;
                characterList[i].transform.localPosition = new Vector3(nextPosX , 0 , 0);
            }

            // Lets CharacterScrollCtrl.Update start running while the buttons stay disabled until
            // Animate finishes.
            CharacterScrollCtrl.Instance.IsFinishInstanciate = true;
            CharacterObjListManager.Instance.SetInteractable( false );
            torretroLib.SingletonMonoBehaviour<SceneLoadManager>.Instance.FinishLoadScene();
            Debug.Log(node.ToString());
        }

        /// <summary>
        /// Finds the specified character's button (the first button if none matches, the last match
        /// if several do) and calls its OnTap as if it had been tapped.
        /// </summary>
        public void OpenScenarioWindow()
        {
            List<GameObject> characterList = CharacterObjListManager.Instance.mCharacterList;
            
            GameObject target = characterList [ 0 ];
            for(int i = 0; i < characterList.Count; i++)
            {
                if (characterList [i].GetComponent<Character> ().Id == SubstoryDataSender.characterId)
                {
                    target = characterList [i];
                }
            }
            
            target.GetComponent<CharacterButton>().OnTap();
        }
        #endregion

        #region Overrids of WindowCtrl
        public override void Open()
        {
            groups.alpha = 1.0f;
            groups.blocksRaycasts = true;
        }

        /// <summary>
        /// Besides hiding the window, Close drops the loaded title sprites; Hide leaves them in
        /// place.
        /// </summary>
        public override void Close()
        {
            groups.alpha = 0.0f;
            groups.blocksRaycasts = false;

            ResourceManager.StoryTitles.Clear();
        }

        public override void Hide(bool isOn)
        {
            Debug.Log("CharacterViewCtrl.Hide", this);
            if (!isOn)
            {
                groups.alpha = 1.0f;
                groups.blocksRaycasts = true;
            }
            else if (isOn)
            {
                groups.alpha = 0.0f;
                groups.blocksRaycasts = false;
            }
        }
        #endregion

        #region OnTap
        public void OnTapBack()
        {
            Input.multiTouchEnabled = true;
            torretroLib.SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadNextScene( SceneState.Home );
        }
        #endregion
    }
}
