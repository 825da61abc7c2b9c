/*
 * On time and evi stages, sets MoveCount to num and plays a recovery sound and particle. Other
 * stage types get no effect, but the skill still finishes and clears isSkillLaunch.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Skill{
	/*制限回数、制限時間の回復*/
	public class TimeRecover : SubSkill
    {
		public override void Action(int num)
		{
			if(StageManager.CurStageType == StageManager.StageType.time || StageManager.CurStageType == StageManager.StageType.evi){
				GameManager.action.MoveCount = num;
				AudioManager.PlaySoundEffect(AudioManager.GameSe.recovery);
				PieceManager.action.InstantiateParticleTest(new Vector2(-4.9f, 7.5f), 35, -5f, null);
			}
			FinishSkill();
			SkillManager.skillMana.isSkillLaunch = false;
			return;
		}

	}
}
