/*
 * Base state for a piece's visuals, holding the renderer, animation and grid position the
 * subclasses share. CurState reads and writes UsualPieceState.State when this object is a
 * UsualPieceState, and its own field otherwise, so one property serves both branches. The
 * animation helpers look up the Animation lazily and do nothing without one, and the layer methods
 * raise a moving piece to sorting order 30 and return it to 0.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Object
{
	//ピースの見た目と状態の基底クラス。
	//UsualPieceState (通常・パワーピース) と GimmickPieceState (ギミックピース) が継承する。
	//ハンドラはどれも何もしないのが既定で、必要なものだけ子クラスで上書きする。
	public abstract class PieceStateParent : MonoBehaviour
	{
		protected SpriteRenderer render;
		protected Animation anim;
		protected ParticleSystem particle;
		protected AudioSource audioSource;
		protected Vector2 pos;
		protected int hp;

		private PieceManager.PieceType curType;
		private PieceManager.PieceState curState;
		private int type;

		public PieceManager.PieceType CurType
		{
			get { return curType; }
			set { curType = value; }
		}

		//通常ピースの状態は UsualPieceState.state にある (PieceRender はこちらを読む)
		public PieceManager.PieceState CurState
		{
			// Example: on a NormalPieceState this returns its State, while a GimmickPieceState
			// returns curState.
			get { UsualPieceState usual = this as UsualPieceState; return usual != null ? usual.State : curState; }
			set { UsualPieceState usual = this as UsualPieceState; if (usual != null) usual.State = value; else curState = value; }
		}

		public int Type
		{
			get { return type; }
			set { type = value; }
		}

		// position プロパティ
		public Vector2 Position
		{
			get { return pos; }
			set { pos = value; }
		}

		//毎フレームの処理
		public virtual void Action(int num) { }

		//変化したときのポコンアニメーション
		public virtual void StartBounceAnimation()
		{
			// Falls back to an Animation on this object when a subclass did not set one.
			if (anim == null) anim = GetComponent<Animation>();
			if (anim == null) return;
			anim.enabled = true;
			anim.Play("bounce");
		}

		//アニメーションをしながらもとの位置に戻ってくるときのアニメーション
		public virtual void StartBackAnimation(Vector2 prePos, Vector2 curPos)
		{
			if (anim == null) anim = GetComponent<Animation>();
			if (anim == null) return;
			anim.enabled = true;
			//元のピースを起点に　岩のある方向を計算し　アニメーション再生
			if (prePos.x == curPos.x)
			{
				// Same column: a larger previous y plays MoveBack_Up, and an equal or smaller one
				// plays MoveBack_Down.
				if (prePos.y > curPos.y)
				{
					anim.Play("MoveBack_Up");
				}
				else
				{
					anim.Play("MoveBack_Down");
				}
			}
			else if (prePos.x > curPos.x)
			{
				// Example: prePos (3,2) and curPos (2,2) differ in x and the previous x is larger,
				// so MoveBack_Right plays.
				anim.Play("MoveBack_Right");
			}
			else
			{
				anim.Play("MoveBack_Left");
			}
		}

		/* パワーピースの最後の動き */
		public virtual void FinalArrowAction() { }
		public virtual void FinalBombAction() { }

		/* ヒントの揺れ */
		public virtual void CheckedAnimation() { }
		public virtual void CheckedAnimationStop() { }

		/* ダメージ */
		public virtual void MatchDamage(int x, int y) { }
		public virtual void Damage(int x, int y) { }
		public virtual void PowerDamage() { }
		public virtual void GimmickDamage() { }

		/* スキル */
		public virtual void SkillDamage() { }
		public virtual void SkillDelete() { }
		public virtual void SkillWait(int num) { }
		public virtual void SkillAction() { }

		/* 眠りから覚める */
		public virtual void WakeUpAction(Vector2 pos) { }

		/* ターンの始めと終わり */
		public virtual void BeginOfTurn() { }
		public virtual void EndOfTurn() { }

		/* ボスの攻撃 */
		public virtual void Attack() { }

		/* ハートボム・ダイナマイト */
		public virtual void ReturnHp() { }
		public virtual void ChangeStatus() { }
		public virtual void DynaChange(int state, int type) { }

		/* 描画順 (移動中は手前に) */
		public virtual void ChangeOrderInLayer()
		{
			if (render != null) render.sortingOrder = 30;
		}

		public virtual void ResetOrderInLayer()
		{
			if (render != null) render.sortingOrder = 0;
		}
	}
}
