/*
 * Sprite state for the horizontal arrow piece. Init loads the sprite and material for the given
 * type, starts the particle and loops the two child markers up and down. FinalArrowAction sends
 * the markers far off along local Y, and DeleteState hides everything again. CheckedAnimation and
 * CheckedAnimationStop wobble the piece and then return it to upright.
 */
using UnityEngine;
using DG.Tweening;
using GameScene.Manager;

namespace GameScene.Object
{
	//Xボタン
	public class ArrowHorizontalState : UsualPieceState
    {
        public GameObject left;
        public GameObject right;

        public Material myMaterial;

        private bool start;

		[SerializeField]
		ParticleSystem particle1;
        /// <summary>
        /// The Animation is taken from a parent object, while the particle comes from the
        /// serialized particle1 in Init.
        /// </summary>
        private void Awake()
        {
			render = GetComponent<SpriteRenderer>();
			anim = GetComponentInParent<Animation>();
		}

        public override UsualPieceState Init(Vector2 pos, int type, int num)
        {
			particle = particle1;
			transform.localScale = Vector3.one;
            this.pos = pos;
            state = PieceManager.PieceState.arrowHorizontal;
            CurType = (PieceManager.PieceType)type;

            render.sprite = PieceManager.GetSprite(PieceManager.PieceState.arrowHorizontal, type);

            render.sharedMaterial = myMaterial;
            particle.Play();
            start = true;
            if (left && right)
            {
                left.SetActive(true);
                right.SetActive(true);

                // Killing earlier tweens first keeps a repeated Init from stacking a second
                // infinite loop on the same transforms.
                left.transform.DOKill();
                right.transform.DOKill();
                left.transform.DOLocalMoveY(0.3f, 0.8f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Restart);
                right.transform.DOLocalMoveY(-0.3f, 0.8f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Restart);
            }
            return this;
        }

        public override void FinalArrowAction()
        {
            if (left && right)
            {
                left.transform.DOLocalMoveY(20,0.7f).SetEase(Ease.InOutCubic);
                right.transform.DOLocalMoveY(-20, 0.7f).SetEase(Ease.InOutCubic);
            }
        }

        public override void DeleteState()
        {
            render.sprite = null;
            if (left && right)
            {
                left.SetActive(false);
                right.SetActive(false);
            }
            // start guards Stop, so the particle is stopped only once per Init even if DeleteState
            // is called again.
            if (start)
            {
                start = false;
                particle.Stop();
            }
        }

        /// <summary>
        /// Turns to -25 degrees in 0.25 s, then DoLoopRotateAnimation swings to +25 over 0.5 s and
        /// back forever, so the piece rocks between -25 and +25 until CheckedAnimationStop.
        /// </summary>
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
            // Passing false kills the running rotation without jumping it to its end value, so the
            // 0.5 s return starts from the current angle.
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
