/*
 * Passes 1 minus num percent to StageManager.TargetCount; num 20 passes 0.8.
 */
using System;

namespace GameScene.Skill
{
	public class TargetDown : LeaderSkill
	{
		public TargetDown ()
		{
		}

		override public void Action(int num)
        {
			GameScene.Manager.StageManager.TargetCount(1 - (float)num / 100.0f);
		}
	}
}
