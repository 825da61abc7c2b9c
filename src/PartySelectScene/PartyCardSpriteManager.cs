/*
 * Fills the four party card slots from a PartyInfo. For each slot, init looks up the member's Card
 * by uuid, writes its level as text, and starts two coroutines that load the card icon and the
 * name image from asset bundle files in the cache folder, so the images appear after the loads
 * finish. Slots are matched by index across partyCards, partyCardName and party.member.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace PartySelectScene
{
    public class PartyCardSpriteManager : MonoBehaviour
    {
        /// <summary>
        /// Fixed at 4, so party.member, partyCards and partyCardName each need at least four
        /// entries.
        /// </summary>
        private int NumberofCards = 4;
        public Image[] partyCards;

        public Image[] partyCardName;
        public GameObject[] CardLevelImage;

        void SetPartyCardSprite(int i, string name, int level)
        {
            StartCoroutine(setPartCardIcon(i, name));
            StartCoroutine(setPartyCardNameIcon(i, name));
            // LevelImage must exist as a child of the slot image; only a missing Text component is
            // logged.
            Text levelImg = partyCards[i].transform.FindChild("LevelImage").GetComponent<Text>();
            if (levelImg)
            {
                levelImg.text = level.ToString();
            }
            else {
                Debug.LogWarning("PartyCardSpriteManager: cannot load levelImg");
            }
        }

        private IEnumerator setPartCardIcon(int i, string name) {
            // Reads "<name>_iconl" from temporaryCachePath/cache and assigns its
            // "<name>_iconl.png" sprite. On failure it only logs, and the slot keeps its old
            // sprite.
            using(  var www = new WWW("file://" + Application.temporaryCachePath + "/cache/" + name + "_iconl"))
            {
				yield return www;

                // なんらかの事情で読み込みに失敗したとき
                var assetBundle = www.assetBundle;
                if ( assetBundle != null )
				{
                    partyCards[i].sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", name + "_iconl"));
					assetBundle.Unload(false);
				}
				else
				{
                    Debug.LogError("PartyCardSpriteManager: ");
					print("Fail to Load: " + name + "_iconl");
                	yield break;
				}
            }
        }

        private IEnumerator setPartyCardNameIcon(int i, string name) {
            using(  var www = new WWW("file://" + Application.temporaryCachePath + "/cache/" + name + "_iconl_name"))
            {
				yield return www;

                // なんらかの事情で読み込みに失敗したとき
                var assetBundle = www.assetBundle;
                if ( assetBundle != null )
				{
                    partyCardName[i].sprite = assetBundle.LoadAsset<Sprite>(string.Format("{0}.png", name + "_iconl_name"));
                    // Resizes the Image to the new sprite's own pixel size instead of keeping the
                    // previous rectangle.
                    partyCardName[i].SetNativeSize();
					assetBundle.Unload(false);
				}
				else
				{
                    Debug.LogError("PartyCardSpriteManager: ");
					print("Fail to Load: " + name + "_iconl_name");
                	yield break;
				}
            }
        }

        public void init(PartyInfo party, PartySelectSceneManager mana)
        {
            for (int i = 0; i < NumberofCards; i++)
            {
                var data = mana.GetDataFromId(party.member[i].uuid);
                SetPartyCardSprite(i, data.SystemName, data.Level);
            }
        }
    }
}
