/*
 * Drives one character button in the sub-story selection view. A tap saves the character id to
 * PlayerPrefs, disables the button and posts the id to "scenarioAPI". OnFinish then takes one of
 * two paths. On an API error it restores the button. Otherwise it slides the button into the
 * selected slot, opens the scenario window with the returned "scenario" node and switches the tap
 * handler to OnTapSelectedCharaButton. CharacterScrollCtrl.IsSelectingScenario stays true while a
 * selection is in progress, which pauses the carousel, and SelectedObjectManager.MCharacter holds
 * the selected button until this object is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using torretroLib;
using multi;
using SimpleJSON;

namespace SubStorySelectScene
{
    public class CharacterButton : MonoBehaviour
    {
        private Character character;
        /// <summary>
        /// World position the selected button slides to; its x depends on the screen's
        /// width-to-height ratio, while y and z are fixed.
        /// </summary>
        private Vector3 selectedPosition;

        void Start()
        {
            // -340f * Screen.width is a float, so the division by Screen.height is not integer
            // division; at 1920x1080 this gives -340 * 1920 / 1080 / 1.78 ≈ -339.6.
            selectedPosition = new Vector3 (-340f * Screen.width/ Screen.height / 1.78f, -360, 0);
            gameObject.GetComponent<Button>().onClick.AddListener(OnTap);
            character = gameObject.GetComponent<Character>();
            // Opens the window stored under key 4 with argument 0; OnFinish later closes it and
            // reopens it with argument 1.
            WindowsManager.Instance.CtrlDic[4].Open(0);
        }

        public void OnDestroy()
        {
            // Releases the shared selection so that the reference does not outlive this button.
            SelectedObjectManager.Instance.MCharacter = null;
        }
        
        //選択後、シナリオ一覧を非同期通信で取得する処理
        public void OnTap()
        {
            // The button stays disabled until MoveAndScale finishes, or until OnFinish re-enables
            // it after an API error, so repeated taps cannot start a second request.
            gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt ("substoryCharacterID", character.Id);

            // The sound plays only on a real tap; when a character was specified in advance,
            // OpenScenarioWindow calls OnTap directly and no sound plays.
            if (!SubstoryDataSender.characterIsSpecified) {
                gameObject.GetComponent<AudioPlayer>().AudioPlay();
            }
            
            // While this flag is true, CharacterScrollCtrl.Update skips wrapping, snapping and
            // rescaling, so the row does not move under the selection.
            CharacterScrollCtrl.Instance.IsSelectingScenario = true;
            // OnFinish later adds back either OnTap (after an error) or OnTapSelectedCharaButton
            // (after success).
            gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            WWWForm wwwForm = new WWWForm ();
            JsonData paramJson = new JsonData ();
            paramJson ["characterId"] = GetComponent<Character>().Id;
            wwwForm.AddField ("uid",SceneDataManager.Instance.PlayerData.Uid);
            wwwForm.AddField ("params",paramJson.ToJson ());
            // NetworkManager.Post runs as a coroutine on this object and hands the response node
            // to OnFinish.
            StartCoroutine(NetworkManager.Post (OnFinish,wwwForm,"scenarioAPI"));
        }

        public void OnFinish(SimpleJSON.JSONNode data)
        {
            // When APIErrorCheck returns false, the flag, the listener and interactability are all
            // put back to their pre-tap state so the user can tap again.
            if (!SceneDataManager.Instance.checkError.APIErrorCheck (data,SceneState.ScenarioSelect,string.Empty,string.Empty))
            {
                CharacterScrollCtrl.Instance.IsSelectingScenario = false;
                GetComponent<Button>().onClick.AddListener(OnTap);
                GetComponent<Button>().interactable = true;
                return;
            }
         
            SimpleJSON.JSONNode node = data ["scenario"];

            // The move starts before the windows switch, and the button only becomes interactable
            // again when the move ends.
            StartCoroutine(MoveAndScale());

            SelectedObjectManager.Instance.MCharacter = gameObject;

            // The window under key 1 is the scenario window; its Open coroutine receives the
            // "scenario" node.
            ScenarioWindowCtrl scenario = WindowsManager.Instance.CtrlDic[1] as ScenarioWindowCtrl;
            StartCoroutine(scenario.Open(node));
            WindowsManager.Instance.CtrlDic[4].Close ();
            WindowsManager.Instance.CtrlDic[4].Open(1);
            // Key 0 is the CharacterViewCtrl, whose Hide(true) sets its CanvasGroup alpha to 0 and
            // stops it blocking raycasts.
            WindowsManager.Instance.CtrlDic[0].Hide(true);

            // From now on, taps on the selected button open the profile instead of requesting
            // scenarios again.
            GetComponent<Button>().onClick.AddListener(OnTapSelectedCharaButton);
        }

        public void Hide(bool isOn)
        {
            // Switches every Image under this button, the button's own included: true hides them
            // and false shows them.
            if(!isOn)
                foreach (var item in this.GetComponentsInChildren<Image>())
                    item.enabled = true;
            else if(isOn)
                foreach (var item in this.GetComponentsInChildren<Image>())
                    item.enabled = false;
        }
        
        /// <summary>
        /// Plays the sound, opens the profile window (key 5) for this character's SystemName, and
        /// hides the scenario window and the window under key 4.
        /// </summary>
        public void OnTapSelectedCharaButton()
        {
            gameObject.GetComponent<AudioPlayer>().AudioPlay();
            ProfileWindowCtrl profile = WindowsManager.Instance.CtrlDic[5] as ProfileWindowCtrl;
            profile.Open(character.SystemName);
            WindowsManager.Instance.CtrlDic[1].Hide(true);
            WindowsManager.Instance.CtrlDic[4].Hide(true);
        }

        #region Coroutine

        /// <summary>
        /// Slides the button toward selectedPosition at 2300 units per second; its scale blends
        /// from the starting value toward 1 + coef as the remaining x distance shrinks.
        /// </summary>
        IEnumerator MoveAndScale()
        {
            if(character.isNew)
            {
                StartCoroutine(character.FadeoutNewImage(0, 0.2f));
            }
            
            float aspectRatio = ( float )Screen.width / ( float )Screen.height;
            // At a width-to-height ratio of 1.73, coef is 0 and the final scale is 1; at a ratio
            // of 2.0, coef is -(0.27)*0.6 = -0.162 and the final scale is 0.838.
            float coef       = - (aspectRatio - 1.73f) * 0.60f;
            // The distance is measured before SetParent, which keeps the world position by
            // default, so the loop starts from the same point; if the distance is 0.5 or less the
            // loop never runs, so the division below never divides by zero.
            var distance = Mathf.Abs(transform.position.x - selectedPosition.x);
            var scale = gameObject.GetComponent<RectTransform>().localScale;
            
            transform.SetParent(( WindowsManager.Instance.CtrlDic[0] as CharacterViewCtrl ).MSelectedCharaParent);

            float speed = 2300f;
            while ( Mathf.Abs( transform.position.x - selectedPosition.x ) > 0.5f )
            {
                float step = Time.deltaTime * speed;
                transform.position = Vector3.MoveTowards(transform.position,selectedPosition,step);

                // percent goes from 0 at the start to 1 at the target; for example, a start
                // distance of 400 with 100 left gives 0.75, so the scale is 0.75*(1+coef) +
                // 0.25*(starting scale).
                var percent = (distance - Mathf.Abs( transform.position.x - selectedPosition.x )) / distance;
                var newScale = percent * (1 + coef) + (1-percent) * scale.x; 
                gameObject.GetComponent<RectTransform>().localScale = new Vector3 (newScale, newScale, 1);
                
                yield return 0;
            }

            // Re-enables the button that OnTap disabled.
            gameObject.GetComponent<Button>().interactable = true;
        }
        #endregion
    }
}
