/*
 * Sprite state for the bomb piece. Init plays the particle on its own object, sets the bomb sprite
 * and material, and resets the transform. FinalBombAction starts an endless pulse, and DeleteState
 * clears the sprite and stops the particle once.
 */
using UnityEngine;
using DG.Tweening;
using GameScene.Manager;

namespace GameScene.Object
{
	//Cボタン

	public class BombPieceState : UsualPieceState
	{
		public Material myMaterial;
		private void Awake()
		{
			render = GetComponent<SpriteRenderer>();
			anim = GetComponentInParent<Animation>();
			particle = GetComponent<ParticleSystem>();
		}

		private bool parti;
		public override UsualPieceState Init(Vector2 pos, int type, int num)
		{
			particle.Play();
			parti = true;
			this.pos = pos;
			state = PieceManager.PieceState.bomb;
			CurType = (PieceManager.PieceType)type;

			render.sprite = PieceManager.GetSprite(PieceManager.PieceState.bomb, type);
			render.sharedMaterial = myMaterial;
			// 重要
			DOTween.Kill(gameObject.transform);

			// The DOTween.Kill just above removes tweens on this transform, such as the endless
			// scale pulse or the wobble, so the scale set here is not overwritten by a tween left
			// from an earlier use.
			gameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			return this;
		}

		public override void FinalBombAction()
		{
			// Starts from 0.2 scale and pulses to 1.2 every 0.2 s with yoyo looping, forever until
			// the transform's tweens are killed.
			gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 1);
			gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.2f).SetEase(Ease.InOutBounce).SetLoops(-1, LoopType.Yoyo);

		}

		public override void DeleteState()
		{
			render.sprite = null;
			if (parti)
			{
				parti = false;
				particle.Stop();
			}
		}

		public override void CheckedAnimation()
		{
			float angle = 25;
			float time = 0.25f;

			transform.DORotate(new Vector3(0.0f, 0.0f, -angle), time).SetEase(Ease.Linear).
			OnComplete(DoLoopRotateAnimation);
		}

		public override void CheckedAnimationStop()
		{
			bool complete = false;
			transform.DOKill(complete);
			transform.DORotate(new Vector3(0.0f, 0.0f, 0.0f), 0.5f).SetEase(Ease.Linear);
		}

		private void DoLoopRotateAnimation()
		{
			float angle = 25;
			float time = 0.25f;
			transform.DORotate(new Vector3(0.0f, 0.0f, angle), time * 2).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		}
	}	
}
