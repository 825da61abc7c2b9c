/*
 * Cuts efValue of isLeader slots among the first four SubSkill entries by num percent.
 */
using System;

namespace GameScene.Skill
{
	public class SkillDown : LeaderSkill
	{
		public SkillDown ()
		{
		}

		override public void Action(int num)
        {
			for (int i = 0; i < 4; i++) {
				// Rounds up: efValue 15 with num 30 gives 10.5, stored as 11.
				if (GameScene.Manager.StageManager.SubSkill [i].isLeader)
					GameScene.Manager.StageManager.SubSkill [i].efValue = (int)Math.Ceiling (GameScene.Manager.StageManager.SubSkill [i].efValue * (1 - (float)num / 100.0f));
			}
		}
	}
}
