/*
 * Shows the title card before a story starts and then hands control to the novel scene. Open
 * records the story's start file, number and type in NovelData, loads the background and, for some
 * types, a title image from the cached bundles, and then starts Display. Display holds black,
 * fades the curtain out to reveal the card, waits, and fades back to black. It then calls
 * StartUtage, which loads the Novel scene.
 */
using torretroLib;
using multi;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SubStorySelectScene
{
    public class UtageStarterCtrl : MonoBehaviour
    {
        [SerializeField] private Image background;
        [SerializeField] private Image storyName;
        [SerializeField] private Image curtain;

        [SerializeField] private float blackTime = 0.3f;
        [SerializeField] private float waitTime = 3.0f;
        /// <summary>
        /// Alpha change per frame in both fades. At 0.033 a fade takes 31 frames: 30 steps leave
        /// 0.01, and the 31st passes zero. The value must be positive, or the fade loops never end.
        /// </summary>
        [SerializeField] private float fadeSpeed = 0.033f;


        public void Open(StoryInfo storyInfo)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha           = 1;
            canvasGroup.blocksRaycasts  = true;

            var novelData = SceneDataManager.Instance.NovelData;
            novelData.StartFile     = storyInfo.StartFile;
            novelData.ScenarioNo    = storyInfo.No;
            novelData.StoryType     = storyInfo.Type;

            Debug.Log("storyInfo : " + storyInfo.StartFile + " " + storyInfo.No);

            // The sprite loads run alongside Display rather than before it, so the card may fade
            // in before its images arrive.
            StartCoroutine(getSprite(storyInfo.StartFile, 0));

            switch (storyInfo.Type)
            {
                case 1:
                    // Types 1 and 4 pick the title image by story number padded to two digits; for
                    // example, No 7 loads "cover_title_story07".
                    StartCoroutine(getSprite("cover_title_story" + storyInfo.No.ToString("00"), 1));
                    break;
                case 2:
                    // Types 2 and 3 hide the title and clear its sprite, so a title from an
                    // earlier Open does not linger. Other types leave it as it is.
                    storyName.gameObject.SetActive(false);
                    storyName.sprite = null;
                    break;
                case 3:
                    storyName.gameObject.SetActive(false);
                    storyName.sprite = null;
                    break;
                case 4:
                    StartCoroutine(getSprite("cover_title_story" + storyInfo.No.ToString("00"), 1));
                    break;
                default:
                    break;
            }

            Debug.Log("Display()");
            StartCoroutine(Display());
        }


        // 画像切り替えのコルーチン
        // file => file Name
        // state => 0 : Background, 1 : StoryName
        private IEnumerator getSprite(string file, int state)
        {
            using (var www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle == null) yield break; // 素材がないときは黒のまま
                
                if (state == 0)
                {
                    background.sprite = (bundle.LoadAsset<Sprite>(string.Format("{0}.png", file)));
                }
                else
                {
                    storyName.sprite = (bundle.LoadAsset<Sprite>(string.Format("{0}.png", file)));
                }

                bundle.Unload(false);
            }
        }


        // いろんな条件分岐してから宴へ合流する
        public void StartUtage()
        {
            Input.multiTouchEnabled = true;
            // NovelData.Init runs before Fetch, so SubstoryDataSender copies the character and
            // scenario type as they stand after Init.
            SceneDataManager.Instance.NovelData.Init();
            SubstoryDataSender.Fetch(); SubstoryDataSender.Display();
            SceneDataManager.Instance.GameData.loadToUtage = true;
            SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadNextScene(SceneState.Novel);

            Debug.Log("ここで宴に移動");
        }

        IEnumerator Display()
        {
            curtain.color = new Color(0, 0, 0, 1);
            yield return new WaitForSeconds(blackTime);

            Debug.Log("Fadein()");
            yield return StartCoroutine(Fadein());
            yield return new WaitForSeconds(waitTime);

            Debug.Log("Fadein()");
            yield return StartCoroutine(Fadeout());
        }

        IEnumerator Fadein()
        {
            Color diff = new Color(0, 0, 0, fadeSpeed);
            curtain.color = new Color(0, 0, 0, 1);
            while (curtain.color.a > 0)
            {
                curtain.color -= diff;
                yield return null;
            }
            // Snaps alpha to exactly 0, because the last step usually overshoots below zero.
            curtain.color = new Color(0, 0, 0, 0);
        }

        IEnumerator Fadeout()
        {
            Color diff = new Color(0, 0, 0, fadeSpeed);
            curtain.color = new Color(0, 0, 0, 0);
            while (curtain.color.a < 1)
            {
                curtain.color += diff;
                yield return null;
            }
            curtain.color = new Color(0, 0, 0, 1);
            // The scene change starts only once the curtain is fully black.
            StartUtage();
        }


        private void OnFinish(JSONNode data)
        {
            if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.ScenarioSelect)) { return; }

            Debug.Log(data);
        }
    }
}
