/*
 * Raises efValue of SubSkill entries matching Attribute by num percent, rounding down; num 20
 * turns 12 into floor(14.4) = 14.
 */
using GameScene.Manager;
using System;

namespace GameScene.Skill
{
	public class AttributeSkillUp : LeaderSkill
	{
        public StageManager.Aff Attribute;
        public override void Action(int num)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Attribute == StageManager.SubSkill[i].aff)
                {
                    StageManager.SubSkill[i].efValue = (int)Math.Floor(StageManager.SubSkill[i].efValue * (1 + num / 100f));
                }
            }
        }
    }
}
