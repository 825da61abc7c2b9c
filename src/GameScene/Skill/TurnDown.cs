/*
 * Only on move stages, assigns -num to StageManager.MoveCount; other stage types are left
 * unchanged.
 */
using System;

namespace GameScene.Skill
{
	public class TurnDown : LeaderSkill
	{
		public TurnDown ()
		{
		}

		override public void Action(int num)
        {
			if (GameScene.Manager.StageManager.CurStageType == GameScene.Manager.StageManager.StageType.move) {
				GameScene.Manager.StageManager.MoveCount = -num;
			}
		}
	}
}
