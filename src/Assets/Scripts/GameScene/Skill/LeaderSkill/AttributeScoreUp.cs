/*
 * Sets puzScoRate to 1 plus num percent per SubSkill entry matching Attribute; num 5 with 4
 * matches gives 1.2.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
    public class AttributeScoreUp : LeaderSkill
    {
        public StageManager.Aff Attribute;
        public override void Action(int num)
        {
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                if (StageManager.SubSkill[i].aff == Attribute)
                {
                    count++;
                }
            }
            Debug.Log("numは" + num);
            Debug.Log("countは" + count);
            GameManager.action.puzScoRate = 1 + num * count / 100f;
        }
    }
}
