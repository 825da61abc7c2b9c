/*
 * Passes 1 plus num percent to StageManager.TargetCount; num 20 passes 1.2.
 */
using System;

namespace GameScene.Skill
{
	public class TargetUp : LeaderSkill
	{
		public TargetUp ()
		{
		}

		override public void Action(int num)
        {
			GameScene.Manager.StageManager.TargetCount(1 + (float)num / 100.0f);
		}
	}
}
