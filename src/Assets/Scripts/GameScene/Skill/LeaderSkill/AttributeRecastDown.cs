/*
 * For each SubSkill entry matching Attribute, subtracts num from recastTurn and restTurn, clamping
 * at 1, and does not scale by the match count.
 */
using GameScene.Manager;
using UnityEngine;
namespace GameScene.Skill
{
	public class AttributeRecastDown : LeaderSkill
	{
        public StageManager.Aff Attribute;
        public override void Action(int num)
        {
            Debug.Log("numは" + num);
            for (int i = 0; i < 4; i++)
            {
                if (Attribute == StageManager.SubSkill[i].aff)
                {
                    // num 3 turns recastTurn 4 into 1 and recastTurn 6 into 3.
                    if (StageManager.SubSkill[i].recastTurn <= num)
                    {
                        StageManager.SubSkill[i].recastTurn = 1;
                    }
                    else
                    {
                        StageManager.SubSkill[i].recastTurn -= num;
                    }
                        
                    if (StageManager.SubSkill[i].restTurn <= num)
                    {
                        StageManager.SubSkill[i].restTurn = 1;
                    }
                    else
                    {
                        StageManager.SubSkill[i].restTurn -= num;
                    }
                }
            }
        }
    }
}
