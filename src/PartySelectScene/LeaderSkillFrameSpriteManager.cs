/*
 * Switches a skill frame between showing a leader skill and showing none by toggling the parts of
 * its LeaderSkill child.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PartySelectScene
{
    public class LeaderSkillFrameSpriteManager : MonoBehaviour
    {
        /// <summary>
        /// Does not reset the Name text that ToNoneSprite sets; SetDataInSkill writes the real name
        /// afterwards.
        /// </summary>
        public void ToNormalSprite()
        {
            var LeaderSkill = transform.FindChild("LeaderSkill");
            LeaderSkill.gameObject.SetActive(true);
            LeaderSkill.FindChild("Explanation").gameObject.SetActive(true);
            LeaderSkill.FindChild("LevelImage").gameObject.SetActive(true);
            LeaderSkill.FindChild("Image").gameObject.SetActive(true);
        }

        public void ToNoneSprite()
        {
            var LeaderSkill = GetComponent<Transform>().FindChild("LeaderSkill");
            // LeaderSkill itself stays active, so this "none" label remains visible.
            LeaderSkill.transform.FindChild("Name").GetComponent<Text>().text = "リーダースキルなし";
            LeaderSkill.transform.FindChild("Explanation").gameObject.SetActive(false);
            LeaderSkill.transform.FindChild("LevelImage").gameObject.SetActive(false);
            LeaderSkill.transform.FindChild("Image").gameObject.SetActive(false);
        }
    }
}
