/*
 * Sprite state for the vertical arrow piece, set up and torn down like the horizontal one but with
 * its own sprite and material. The up and down markers loop along local X to -0.3 and 0.3 over 0.8
 * s, and FinalArrowAction moves them 50 units apart along local Y over 0.5 s.
 */
using DG.Tweening;
using GameScene.Manager;
using UnityEngine;

namespace GameScene.Object
{
	//Vボタン

	public class ArrowVerticalState : UsualPieceState
	{
		public GameObject up;
		public GameObject down;

		public Material myMaterial;

		[SerializeField]
		ParticleSystem particle1;

		private void Awake()
		{
			render = GetComponent<SpriteRenderer>();
			anim = GetComponentInParent<Animation>();
		}

		/// <summary>
		/// Set by Init and cleared by DeleteState, so particle.Stop runs at most once per Init.
		/// </summary>
		private bool start = false;
		public override UsualPieceState Init(Vector2 pos, int type, int num)
		{
			particle = particle1;
			transform.localScale = Vector3.one;
			this.pos = pos;
			state = PieceManager.PieceState.arrowVertical;
			CurType = (PieceManager.PieceType)type;

			render.sprite = PieceManager.GetSprite(PieceManager.PieceState.arrowVertical, type);
			render.sharedMaterial = myMaterial;
			particle.Play();
			start = true;
			// Both markers must be assigned; if either is missing, the piece still shows its
			// sprite and particle, only without moving markers.
			if (up && down)
			{
				up.SetActive(true);
				down.SetActive(true);

				up.transform.DOKill();
				down.transform.DOKill();
				up.transform.DOLocalMoveX(-0.3f, 0.8f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Restart);
				down.transform.DOLocalMoveX(0.3f, 0.8f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Restart);
			}
			return this;
		}

		public override void FinalArrowAction()
		{
			if (up && down)
			{
				up.transform.DOLocalMoveY(-50, 0.5f).SetEase(Ease.InOutCubic);
				down.transform.DOLocalMoveY(50, 0.5f).SetEase(Ease.InOutCubic);
			}
		}

		public override void DeleteState()
		{
			render.sprite = null;
			if (up && down)
			{
				up.SetActive(false);
				down.SetActive(false);
			}
			if (start)
			{
				start = false;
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

		/// <summary>
		/// Stops the wobble without completing it and rotates back to 0 over 0.5 s.
		/// </summary>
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
