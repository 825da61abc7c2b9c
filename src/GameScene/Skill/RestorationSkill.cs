/*
 * Sets GameManager.action.SubskillRepeat to true, ignoring num; nothing here clears it.
 */
using System;

namespace GameScene.Skill
{
	public class RestorationSkill : LeaderSkill
	{
		public RestorationSkill ()
		{
		}

		override public void Action (int num)
		{
			GameScene.Manager.GameManager.action.SubskillRepeat = true;
		}
	}
}
