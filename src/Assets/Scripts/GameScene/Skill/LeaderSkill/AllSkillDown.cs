/*
 * Lowers efValue of all four SubSkill entries by num percent, rounding up; num 30 turns 15 into
 * ceil(10.5) = 11.
 */
using GameScene.Manager;
using UnityEngine;
using System;

namespace GameScene.Skill
{
	public class AllSkillDown : LeaderSkill
	{
        public override void Action(int num)
        {
            for (int i = 0; i < 4; i++)
            {
                StageManager.SubSkill[i].efValue = (int)Math.Ceiling(StageManager.SubSkill[i].efValue * (1 - num / 100f));
            }
        }
    }
}
