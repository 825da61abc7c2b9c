/*
 * Passes 1 - num*count/100 as a float to StageManager.TargetCount, counting SubSkill entries
 * matching Attribute; num 10 with 2 matches gives 0.8.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
	public class AttributeTargetDown : LeaderSkill
	{
        public StageManager.Aff Attribute;
        public override void Action(int num)
        {
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                if (Attribute == StageManager.SubSkill[i].aff)
                {
                    count++;
                }
            }
            Debug.Log("numは" + num);
            Debug.Log("countは" + count);
            float i1 = 1 - num * count / 100f;
            string x = i1.ToString();
            Debug.Log("TargetCount is " + x);
            StageManager.TargetCount(1 - num * count / 100f);
        }
    }
}
