/*
 * Fills a card detail panel from the Card field and handles leaving it. SetData writes the name,
 * skills, experience gauge, level and copy count into named child objects, and starts coroutines
 * that load the card picture and skill icons from asset bundle files in the local cache, so those
 * images appear a few frames later. clicked returns to the party view or the card list depending
 * on From, AppearBigImage and DisappearBigImage drive a full-size card view, and ToStory records
 * the card's character for the story scene and loads the next scene. Card and From must be
 * assigned before SetData or clicked run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DataManager;
using multi;
using torretroLib;

namespace PartySelectScene
{
    public class DetailMenuManager : MonoBehaviour
    {
        public PartySelectSceneAnimationManager AnimationManager;
        public PartySelectSceneManager Manager;
        public PartyViewManager ViewManager;
        public Sprite[] SkillLevelNumbers;
        public Sprite[] LevelNumbers;
        public Sprite[] GaugeNumbers;
        public Sprite[] SkillPowerNumbers;
        public Sprite[] ForNumberOfCard;
        public int From;
        public Card Card;
        public BelongingSpriteManager Belonging;
        public Image picture;
        public int NumberOfGaugeNumbers;
        public GameObject Menu;
        public GameObject Cardlist;
        public GameObject BigImage;
        public SoundManager sound;

        public void clicked()//Menuを閉じる
        {
            // While the big image is still animating, the click is ignored, so the panel cannot
            // close mid-animation.
            if (!BigImage.GetComponent<DetailMenuBigImageAnimationManager>().Moving()) //高速での押下不正防止
            {
                sound.effectsound(1);
                // Any From other than 0 is treated as coming from the card list.
                if (From == 0) //From = 0 -> PartySelectからDetail , 1 -> CardListからdetail
                    ToPartyView();
                else
                    ToCardListView();
            }
        }
        public void AppearBigImage()
        {
            sound.effectsound(5);
            // The big image's parent is switched on first so the image is visible while its open
            // animation runs; the sprite arrives later from the coroutine.
            BigImage.transform.parent.gameObject.SetActive(true);
            StartCoroutine(getSprite(Card.SystemName + "_card"));
            BigImage.GetComponent<DetailMenuBigImageAnimationManager>().openPerform();
        }

        /// <summary>
        /// Loads the asset bundle file named cardl from GameData.CachePath and takes the sprite
        /// named cardl plus ".png" from it, e.g. "abc_card" gives "abc_card.png". Unload(false)
        /// releases the bundle while the sprite already assigned stays loaded. If the bundle cannot
        /// be read, only log lines are written and the big image keeps its previous sprite.
        /// </summary>
        private IEnumerator getSprite(string cardl) {
            // The path is CachePath joined straight to the name, unlike the other loaders here,
            // which build temporaryCachePath plus "/cache/".
            using(  var www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + cardl))
            {
				yield return www;

                // なんらかの事情で読み込みに失敗したとき
                var assetBundle = www.assetBundle;
                if ( assetBundle != null )
				{
                    BigImage.GetComponent<Image>().sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", cardl));
					assetBundle.Unload(false);
				}
				else
				{
                    Debug.LogError("DetailMenuManager: ");
					print("Fail to Load: " + cardl);
                	yield break;
				}
            }
        }

        public void DisappearBigImage()
        {
            sound.effectsound(6);
            BigImage.GetComponent<DetailMenuBigImageAnimationManager>().closePerform();
        }

        private void ToPartyView()
        {
            // Clearing Locked lets the party view accept taps again; EventTriggerManager ignores
            // party-side taps while it is set.
            ViewManager.Locked = false;
            AnimationManager.DetailToPartySelect();
        }

        private void ToCardListView()
        {
            AnimationManager.DetailToCardList();
        }

        /// <summary>
        /// Records the card's character as the subject of a Kizuna scenario in SubstoryDataSender's
        /// static fields and in PlayerPrefs under "substoryCharacterID", then picks the scene:
        /// UtageDialogue only when isTutorial is 5 and isUtageLoadEnd is not 1, ScenarioSelect in
        /// every other case.
        /// </summary>
        public void ToStory()
        {
            sound.effectsound(1);
            SubstoryDataSender.characterIsSpecified = true;
            SubstoryDataSender.characterId = Card.CharacterID;
            SubstoryDataSender.scenarioType = SubstoryDataSender.ScenarioType.Kizuna;
            PlayerPrefs.SetInt("substoryCharacterID", Card.CharacterID);
            if (SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isTutorial == 5) {
                if (SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isUtageLoadEnd == 1) {
                    SceneLoadManager.Instance.LoadNextScene(SceneState.ScenarioSelect);
                } else {
                    SceneLoadManager.Instance.LoadNextScene(SceneState.UtageDialogue);
                }
            } else {
                SceneLoadManager.Instance.LoadNextScene(SceneState.ScenarioSelect);
            }
            // The shared card list's sprites are cleared after the scene load has been requested.
            CardListViewManager.cardList.CardSpriteClear();
        }

        /// <summary>
        /// The Story button is shown only when StoryStatus is exactly 1. Text and gauges are set at
        /// once, but the card picture and skill icons load in coroutines started from here, so they
        /// update after this returns.
        /// </summary>
        public void SetData() // カードの情報をもとにスプライトを入れていく
        {
            //Storyボタンが表示されるかされないか
            if (Card.StoryStatus == 1)
            {
                gameObject.transform.FindChild("StoryButton").gameObject.SetActive(true);
            }
            else
            {
                gameObject.transform.FindChild("StoryButton").gameObject.SetActive(false);
            }
            //帰属スプライトのセット
            Belonging.SetSprite(Card.affiliation);
            //キャラの名前のセット
            Menu.transform.FindChild("CharacterName").GetComponent<Text>().text = Card.Name;
            
            // The overload is picked by declared type: LeaderSkill here, which may be null, and
            // SubSkill on the next call.
            SetDataInSkill(Menu.transform.FindChild("LeaderSkillFrame").gameObject, Card.LeaderSkill);
            
            SetDataInSkill(Menu.transform.FindChild("SubSkill").gameObject, Card.SubSkill);
            //ゲージの情報のセット
            SetGauge(Menu.transform.FindChild("Gauge").gameObject, Card.Exp, Card.ExpNext);
            //レベルのスプライトのセット
            SetNumbersForLevel(Card.Level, Card.LevelMax, Menu.transform.FindChild("Level").gameObject);
            // The value shown is OverLapCount plus one; see SetNumberOfCards.
            SetNumberOfCards(Card.OverLapCount, Menu.transform.FindChild("NumberofCard").gameObject);
            //カードリソースのセット
            StartCoroutine(setCardResource());
        }

        /// <summary>
        /// Same loading pattern as getSprite, but reads temporaryCachePath + "/cache/" + SystemName
        /// + "_card" and assigns the sprite "&lt;SystemName&gt;_card.png" to picture.
        /// </summary>
        private IEnumerator setCardResource() {
            using(  var www = new WWW("file://" + Application.temporaryCachePath + "/cache/" + Card.SystemName + "_card"))
            {
				yield return www;

                // なんらかの事情で読み込みに失敗したとき
                var assetBundle = www.assetBundle;
                if ( assetBundle != null )
				{
                    picture.sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", Card.SystemName + "_card"));
					assetBundle.Unload(false);
				}
				else
				{
                    Debug.LogError("DetailMenuManager: ");
					print("Fail to Load: " + Card.SystemName);
                	yield break;
				}
            }
        }

        /// <summary>
        /// A null leader skill switches the frame to its empty look and hides the power display.
        /// Otherwise the frame is restored, and the name, description, power and level are written.
        /// The icon loads in a coroutine, so the Image keeps its previous sprite until that load
        /// ends.
        /// </summary>
        private void SetDataInSkill(GameObject skill, LeaderSkill skilldata)
        {
            if (skilldata == null)
            {
                skill.GetComponent<LeaderSkillFrameSpriteManager>().ToNoneSprite();
                skill.transform.FindChild("LeaderSkill/SkillPower").gameObject.SetActive(false);
            }
            else
            {
                skill.GetComponent<LeaderSkillFrameSpriteManager>().ToNormalSprite();
                GameObject LeaderSkill = skill.transform.FindChild("LeaderSkill").gameObject;
                StartCoroutine(setSkillIconResource(skill, skilldata.icon));
                LeaderSkill.transform.FindChild("Image").gameObject.SetActive(true);
                LeaderSkill.transform.FindChild("Name").GetComponent<Text>().text = skilldata.Name;
                LeaderSkill.transform.FindChild("Explanation").gameObject.SetActive(true);
                LeaderSkill.transform.FindChild("Explanation").GetComponent<Text>().text = skilldata.Desc;
                LeaderSkill.transform.FindChild("SkillPower").gameObject.SetActive(true);
                SetPower(skilldata, LeaderSkill.transform.FindChild("SkillPower").gameObject);
                SetNumbersForSkillLevel(skilldata.Level, LeaderSkill);
            }
        }
        
        private IEnumerator setSkillIconResource(GameObject skill, string iconName) {
            // Looked up before the first yield, so this runs as soon as the coroutine is started.
            GameObject LeaderSkill = skill.transform.FindChild("LeaderSkill").gameObject;
            // Reads the icon bundle named iconName from the cache folder and assigns the sprite
            // iconName + ".png" to LeaderSkill/Image.
            using(  var www = new WWW("file://" + Application.temporaryCachePath + "/cache/" + iconName))
            {
				yield return www;

                // なんらかの事情で読み込みに失敗したとき
                var assetBundle = www.assetBundle;
                if ( assetBundle != null )
				{
                    LeaderSkill.transform.FindChild("Image").GetComponent<Image>().sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", iconName));
					assetBundle.Unload(false);
				}
				else
				{
                    Debug.LogError("DetailMenuManager: ");
					print("Fail to Load: " + iconName);
                	yield break;
				}
            }
        }

        /// <summary>
        /// The sub skill is not checked for null. The recast count is appended to the explanation,
        /// e.g. Desc "Heal" with Recast 3 shows "Heal(3ターン)".
        /// </summary>
        private void SetDataInSkill(GameObject skill, SubSkill skilldata)
        {
            StartCoroutine(setSubSkillIconResource(skill, skilldata.icon));
            skill.transform.FindChild("Name").GetComponent<Text>().text = skilldata.Name;
            skill.transform.FindChild("Explanation").GetComponent<Text>().text = skilldata.Desc + "(" + skilldata.Recast + "ターン)";
            SetPower(skilldata, skill.transform.FindChild("SkillPower").gameObject);
            SetNumbersForSkillLevel(skilldata.Level, skill);
        }

        /// <summary>
        /// Like setSkillIconResource, but the icon goes to the Image child of the sub skill object
        /// itself rather than under LeaderSkill.
        /// </summary>
        private IEnumerator setSubSkillIconResource(GameObject skill, string iconName) {
            using(  var www = new WWW("file://" + Application.temporaryCachePath + "/cache/" + iconName))
            {
				yield return www;

                // なんらかの事情で読み込みに失敗したとき
                var assetBundle = www.assetBundle;
                if ( assetBundle != null )
				{
                    skill.transform.FindChild("Image").GetComponent<Image>().sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", iconName));
					assetBundle.Unload(false);
				}
				else
				{
                    Debug.LogError("DetaiMenuManager: ");
					print("Fail to Load: " + iconName);
                	yield break;
				}
            }
        }

        /// <summary>
        /// Writes the level number as text into the Text at LevelImage/LevelImage under the given
        /// object. That object is the LeaderSkill child for leader skills and the SubSkill object
        /// for sub skills. The first LevelImage lookup is not checked, so that child must exist.
        /// </summary>
        private void SetNumbersForSkillLevel(int i, GameObject skill)
        {
            skill.transform.FindChild("LevelImage").gameObject.SetActive(true);
            var img = skill.transform.FindChild("LevelImage/LevelImage");
            if (img)
            {
                var levelImage = img.GetComponent<Text>();
                if (levelImage)
                {
                    levelImage.text = i.ToString();
                }
                else
                {
                    Debug.Log("DetailMenuManager: Fail Loading SkillLevelImage");
                }
            }
        }
        

        /// <summary>
        /// Shows level l and max in the left and right texts and fills KizunaGauge by l / max, e.g.
        /// 15 of 60 fills 0.25. The division is done in float, so a max of 0 gives infinity or NaN
        /// instead of an exception. Missing children are passed over; only missing Text components
        /// are logged.
        /// </summary>
        private void SetNumbersForLevel(int l ,int max ,GameObject level)
        {
            Transform lLeftLevelImage = level.transform.FindChild("LevelImageLeft");
            Transform lRightLevelImage = level.transform.FindChild("LevelImageRight");
            if (lLeftLevelImage && lRightLevelImage)
            {
                Text leftLevelImage = lLeftLevelImage.GetComponent<Text>();
                Text rightLevelImage = lRightLevelImage.GetComponent<Text>();
                if (leftLevelImage && rightLevelImage)
                {
                    leftLevelImage.text = l.ToString();
                    rightLevelImage.text = max.ToString();
                }
                else
                {
                    Debug.Log("DetailMenuManager: Fail Loading LevelImage");
                }
            }
            float num = (float)l / (float)max;
            Transform gaugeImage = level.transform.FindChild("KizunaGauge");
            if (gaugeImage)
            {
                Image gaugeNumber = gaugeImage.GetComponent<Image>();
                if (gaugeNumber)
                {
                    gaugeNumber.fillAmount = num;
                }
            }
        }

        /// <summary>
        /// Fills the gauge image by left / right and writes "left/right", e.g. Exp 30 and ExpNext
        /// 120 fill 0.25 and show "30/120". Uses the same float division as SetNumbersForLevel.
        /// </summary>
        private void SetGauge(GameObject g, int left , int right)//1/max→left/right
        {
            g.GetComponent<Image>().fillAmount = (float)left/(float)right;
            //ゲージの残りの画像のセット
            Transform gaugeImage = g.transform.FindChild("gaugeImage");
            if (gaugeImage)
            {
                Text gaugeNumber = gaugeImage.GetComponent<Text>();
                if (gaugeNumber)
                {
                    gaugeNumber.text = left.ToString() + "/" + right.ToString();
                }
                else
                {
                    Debug.Log("DetailMenuManager: Fail Loading LevelImage");
                }
            }
        }

        /// <summary>
        /// Type 2 shows the value as a percentage and any other type gets a "k" suffix, e.g. Value
        /// 15 gives "15%" for type 2 and "15k" otherwise.
        /// </summary>
        private void SetPower(LeaderSkill skill , GameObject SkillPower)
        {
            Transform PowerImg = SkillPower.transform.FindChild("LevelImage");
            if (PowerImg)
            {
                Text powernum = PowerImg.GetComponent<Text>();
                if (powernum)
                {
                    if (skill.type == 2)
                    {
                        powernum.text = skill.Value.ToString() + '%';
                    }
                    else
                    {
                        powernum.text = skill.Value.ToString() + 'k';
                    }
                }
                else
                {
                    Debug.LogWarning("DetailMenuManager: Fail to Load PowerImg");
                }
            }
        }

        /// <summary>
        /// Same formatting rule as the LeaderSkill overload, applied to a SubSkill.
        /// </summary>
        private void SetPower(SubSkill skill , GameObject SkillPower)
        {
            Transform PowerImg = SkillPower.transform.FindChild("LevelImage");
            if (PowerImg)
            {
                Text powernum = PowerImg.GetComponent<Text>();
                if (powernum)
                {
                    if (skill.type == 2)
                    {
                        powernum.text = skill.Value.ToString() + '%';
                    }
                    else
                    {
                        powernum.text = skill.Value.ToString() + 'k';
                    }
                }
                else
                {
                    Debug.LogWarning("DetailMenuManager: Fail to Load PowerImg");
                }
            }
        }

        /// <summary>
        /// Shows the overlap count plus one, so a count of 0 displays "1".
        /// </summary>
        private void SetNumberOfCards(int num , GameObject NumberOfCards)
        {
            Transform CardNum = NumberOfCards.transform.FindChild("num");
            if (CardNum)
            {
                Text CardNumber = CardNum.GetComponent<Text>();
                    if (CardNumber)
                    {
                        CardNumber.text = (num + 1).ToString();
                    }
                    else
                    {
                        Debug.Log("DetailMenuManager: Fail Loading SetCardImg");
                    }
                
            }
        }
    }
}
