/*
 * For all four SubSkill entries, subtracts num from recastTurn and restTurn, clamping each at 1.
 */
using GameScene.Manager;
using UnityEngine;
namespace GameScene.Skill
{
	public class RecastDecrease : LeaderSkill
	{
        public override void Action(int num)
        {
            for (int i = 0; i < 4; i++)
            {
                // num 2 turns recastTurn 5 into 3 and recastTurn 2 into 1.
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
