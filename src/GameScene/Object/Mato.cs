/*
 * Gives the shooting-target gimmick one outcome for every kind of hit: each damage handler calls
 * Hit, which asks PieceManager.action to destroy the piece at its grid position.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Object
{
	//射的の的 (PieceState.mato, ピース id 156): CreateMato スキルが作るギミックピース。
	//色がないのでマッチしない。射的の弾 (GimmickDamage)、隣のマッチ、パワーピース、スキルの削除で当たると消える。
	public class Mato : GimmickPieceState
	{
		private bool dead;

		public override GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num)
		{
			render = GetComponent<SpriteRenderer>();
			anim = GetComponent<Animation>();
			transform.SetParent(parent, false);
			render.sprite = sprites[0];
			return this;
		}

		public override void GimmickDamage()
		{
			Hit();
		}

		public override void Damage(int matchX, int matchY)
		{
			Hit();
		}

		public override void PowerDamage()
		{
			Hit();
		}

		public override void SkillDelete()
		{
			Hit();
		}

		private void Hit()
		{
			// The dead flag stops a second hit from requesting the destruction again.
			if (dead) return;
			dead = true;
			PieceManager.action.PieceDestroyMarco((int)Position.x, (int)Position.y, false);
		}
	}
}
