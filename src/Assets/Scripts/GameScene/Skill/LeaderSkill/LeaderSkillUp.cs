/*
 * Raises efValue of leader SubSkill entries by num percent, rounding down; num 25 turns 10 into
 * floor(12.5) = 12.
 */
using GameScene.Manager;
using System;

namespace GameScene.Skill
{
	public class LeaderSkillUp : LeaderSkill
	{
        public override void Action(int num)
        {
            for (int i = 0; i < 4; i++)
            {
                if (StageManager.SubSkill[i].isLeader)
                {
                    StageManager.SubSkill[i].efValue = (int)Math.Floor(StageManager.SubSkill[i].efValue * (1 + num / 100f));
                }
            }
        }
    }
}
