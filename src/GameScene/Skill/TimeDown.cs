/*
 * Only on time stages, assigns -num to StageManager.TimeCount; other stage types are left
 * unchanged.
 */
using System;

namespace GameScene.Skill
{
	public class TimeDown : LeaderSkill
	{
		public TimeDown ()
		{
		}

		override public void Action(int num)
        {
			if (GameScene.Manager.StageManager.CurStageType == GameScene.Manager.StageManager.StageType.time) {
				GameScene.Manager.StageManager.TimeCount = -num;
			}
		}
	}
}
