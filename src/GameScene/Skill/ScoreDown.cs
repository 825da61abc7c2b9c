/*
 * Sets puzScoRate to 1 minus num percent; num 20 gives 0.8, num 100 gives 0.
 */
using System;

namespace GameScene.Skill
{
	public class ScoreDown : LeaderSkill
	{
		public ScoreDown ()
		{
		}

		override public void Action(int num)
        {
			UnityEngine.Debug.Log("numは" + num);
            GameScene.Manager.GameManager.action.puzScoRate = 1 - (float)num / 100.0f;
		}
	}
}
