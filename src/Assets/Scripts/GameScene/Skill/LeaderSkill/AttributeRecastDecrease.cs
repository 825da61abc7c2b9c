/*
 * Counts SubSkill entries matching Attribute, then lowers recastTurn and restTurn of each leader
 * entry by num*count/100 using integer division, never below 1.
 */
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Skill
{
	public class AttributeRecastDecrease : LeaderSkill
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
            Debug.Log("countは" + count);
            Debug.Log("numは" + num);
            for (int j = 0; j < 4; j++)
            {
                if (StageManager.SubSkill[j].isLeader)
                {
                    // Integer division truncates: num 50 with count 3 gives 1, so recastTurn 5
                    // becomes 4 and recastTurn 1 becomes 1.
                    if (StageManager.SubSkill[j].recastTurn <= num * count / 100)
                    {
                        StageManager.SubSkill[j].recastTurn = 1;
                    }
                    else if (num * count / 100 < 1 && num * count != 0)
                    {
                        StageManager.SubSkill[j].recastTurn--;
                    }
                    else
                    {
                        StageManager.SubSkill[j].recastTurn -= Mathf.FloorToInt(num * count / 100);
                    }

                    if (StageManager.SubSkill[j].restTurn <= num * count / 100)
                    {
                        StageManager.SubSkill[j].restTurn = 1;
                    }
                    else if (num * count / 100 < 1 && num * count != 0)
                    {
                        StageManager.SubSkill[j].restTurn--;
                    }
                    else
                    {
                        StageManager.SubSkill[j].restTurn -= Mathf.FloorToInt(num * count / 100);
                    }
                }
            }
        }
    }
}
