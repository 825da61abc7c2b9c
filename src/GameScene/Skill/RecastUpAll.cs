/*
 * Adds num to both recastTurn and restTurn of the first four StageManager.SubSkill entries,
 * logging each recast before and after; SubSkill needs at least four entries.
 */
using System;

namespace GameScene.Skill
{
    public class RecastUpAll : LeaderSkill
    {
        public RecastUpAll()
        {
        }

        override public void Action(int num)
        {
			UnityEngine.Debug.Log("numは" + num);
			for (int i = 0; i < 4; i++) {
				UnityEngine.Debug.Log("増える前の"+ i +"のリキャストは" + GameScene.Manager.StageManager.SubSkill[i].recastTurn);
				// Example: num 2 on a recast of 5 gives 7, and restTurn rises by the same 2.
				GameScene.Manager.StageManager.SubSkill[i].recastTurn += num;
				GameScene.Manager.StageManager.SubSkill[i].restTurn += num;
				UnityEngine.Debug.Log("増えた後の" + i + "のリキャストは" + GameScene.Manager.StageManager.SubSkill[i].recastTurn);
			}
        }
    }
}
