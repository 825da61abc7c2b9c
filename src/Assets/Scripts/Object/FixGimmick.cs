/*
 * Base for gimmicks fixed on the grid: subclasses set up from a position and JSON data and
 * override damage and turn hooks, which do nothing by default.
 */
using UnityEngine;
using multi;
using GameScene.Manager;
using SimpleJSON;

namespace GameScene.Object 
{
	/* 固定ギミックの親 */
	public abstract class FixGimmick : Gimmick 
	{
        public abstract void Init(Vector3 pos, JSONNode data);

		public GimmickManager.FixGimmickState state;

		// Gimmick Function.
		/* 手前の配置物 */
		public virtual void Damage(int matchX, int matchY, PieceManager.PieceType type) {}

		/* マッチでの攻略 */
		public virtual void MatchDamage(){}

		/* スキルでの攻略 */
		public virtual void SkillDamage() {}

		/* スキルによる配置物ピースの破壊 */
		public virtual void SkillDelete() {}


		public void ChangeOrderInLayer() {
			// Order 30 draws this sprite above those at lower orders; ResetOrderInLayer restores
			// 0.
			spriteRenderer.sortingOrder = 30;
		}

		public void ResetOrderInLayer() {
			spriteRenderer.sortingOrder = 0;
		}

		/* ターンの始め */
		public virtual void BeginOfTurn() {}

		/* ターンの終わり */
		public virtual void EndOfTurn() {}

        // 動くギミックの音を発する
        public void SetAudioSourceMixer() { GameAudioManager.SetAudioSource(ref audioSource, multi.GameAudioType.SE); }

	}
}
