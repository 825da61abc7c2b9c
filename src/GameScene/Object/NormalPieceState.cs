/*
 * Sets a plain sprite for the state chosen by myState and runs the hint wobble tween. Init picks
 * the sprite from PieceManager by state and type, and DeleteState and CheckedAnimationStop kill
 * the transform's tweens and reset its rotation so a reused object starts upright.
 */
using UnityEngine;
using DG.Tweening;
using GameScene.Manager;

namespace GameScene.Object
{
	//通常ピース・レインボー・SLEの見た目 (スプライトを出すだけの状態)
	//UsualPiece.CurPieceState の 0 (normal), 4 (rainbow), 6 (sle) に置く。myState でどれかを決める
	public class NormalPieceState : UsualPieceState
	{
		[SerializeField]
		private PieceManager.PieceState myState = PieceManager.PieceState.normal;

		private void Awake()
		{
			render = GetComponent<SpriteRenderer>();
			anim = GetComponentInParent<Animation>();
		}

		public override UsualPieceState Init(Vector2 pos, int type, int num)
		{
			if (type < 0)
			{
				type = 0;
			}
			transform.localScale = Vector3.one;
			this.pos = pos;
			state = myState;
			CurType = (PieceManager.PieceType)type;
			render.sprite = PieceManager.GetSprite(myState, type);
			return this;
		}

		public override void DeleteState()
		{
			render.sprite = null;
			DOTween.Kill(transform);
			transform.localRotation = Quaternion.identity;
		}

		//ヒントのゆらゆら
		public override void CheckedAnimation()
		{
			// Rotates to -25 degrees in 0.25 s and back, looping until a tween kill stops it.
			transform.DORotate(new Vector3(0.0f, 0.0f, -25f), 0.25f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		}

		public override void CheckedAnimationStop()
		{
			DOTween.Kill(transform);
			transform.localRotation = Quaternion.identity;
		}
	}
}
