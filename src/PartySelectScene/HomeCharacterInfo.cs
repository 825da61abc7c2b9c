/*
 * Shows the home character's icon and forwards taps on it to EventTriggerManager. The character is
 * identified by manager.HomeCharacter, and every GetData call first passes that id to
 * SetHomeCharacter and then looks up its Card. SetData stores a new id, starts the icon load and
 * calls HomeCharacterAPI.
 */
using UnityEngine;
using System.Collections;
using DataManager;
using UnityEngine.UI;
using torretroLib;
using multi;

namespace PartySelectScene
{
    public class HomeCharacterInfo : MonoBehaviour
    {
        public PartySelectSceneManager manager;
        public EventTriggerManager eventtrigger;

        private Card GetData() {
            manager.SetHomeCharacter(manager.HomeCharacter);
            return manager.GetDataFromId(manager.HomeCharacter);
        }

        public void clicked()
        {
            eventtrigger.HomeCharacterChangeFor(GetData());
        }
        public void SetData(int i)
        {
            manager.HomeCharacter = i;
            SetSprite();
            
            manager.HomeCharacterAPI();
        }

        public void SetSprite()
        {
            StartCoroutine(setSprite());
        }

        /// <summary>
        /// Loads the bundle at CachePath + SystemName + "_icons" and assigns its
        /// "&lt;SystemName&gt;_icons.png" sprite to this object's Image. GetData, and so
        /// SetHomeCharacter, runs again each time the name is built.
        /// </summary>
        private IEnumerator setSprite() {
            using (var www = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + GetData().SystemName + "_icons"))
            {
                yield return www;

                // なんらかの事情で読み込みに失敗したとき
                var assetBundle = www.assetBundle;
                if (assetBundle != null)
                {
                    GetComponent<Image>().sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", GetData().SystemName + "_icons"));
                    assetBundle.Unload(false);
                }
                else
                {
                    Debug.LogError("HomeCharacterInfo: ");
                    print("Fail to Load: " + GetData().SystemName);
                    yield break;
                }
            }
        }
    }
}
