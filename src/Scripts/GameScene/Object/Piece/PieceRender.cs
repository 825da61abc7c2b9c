/*
 * Rendering front end of a piece. Awake caches the sprite renderer, Animation and ParticleSystem
 * on its object. The state and type properties forward reads and writes to the current
 * PieceStateParent, and Update ticks that state each frame. It also plays the sleep particle and
 * the bounce or move-back clips on request.
 */
using UnityEngine;
using GameScene.Manager;

namespace GameScene.Object
{
    public class PieceRender : MonoBehaviour
    {
        private SpriteRenderer render;
        private Animation anim;
        private ParticleSystem particle;

        [SerializeField]
        private UsualPieceState[] states;

		[SerializeField]
		private ParticleSystem[] particles;

		[SerializeField]
		GameObject NumberRenderObj;

        private PieceStateParent curState;
        public PieceStateParent CurState
        {
            get
            {
                return curState;
            }
        }

        /// <summary>
        /// Reads and writes go straight to curState, so a current state object has to be set before
        /// these are used.
        /// </summary>
        public PieceManager.PieceState CurPieceState {
            get {
                return curState.CurState;
            }
            set
            {
                curState.CurState = value;
            }
        }

        public PieceManager.PieceType CurPieceType {
            get {
                return curState.CurType;
            }
            set
            {
                curState.CurType = value;
            }
        }

        private void Awake()
        {
            render = GetComponent<SpriteRenderer>();
            anim = GetComponent<Animation>();
            particle = GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// Each frame the current state's Action runs with argument 0; nothing runs while curState
        /// is unset.
        /// </summary>
        private void Update()
        {
            if (curState)
            {
                curState.Action(0);
            }
        }
        public enum ParticleType
        {
            /// <summary>
            /// Matches the int state that ChangeState switches on: 6 plays particles[0], and any
            /// other value plays nothing.
            /// </summary>
            Sleep = 6
        }

        public void ChangeState(int state,int type)
        {
            switch (state)
            {
                case (int)ParticleType.Sleep:
                    particles[0].Play();
                    break;
                default:
                    break;
            }
        }


        public void StartBounceAnimation()
        {
            anim.enabled = true;
            anim.Play("bounce");
        }

        /// <summary>
        /// The same x picks a vertical clip; otherwise the x comparison picks the side. For
        /// example, prePos (2,5) to curPos (2,4) plays MoveBack_Up, and prePos (3,1) to curPos
        /// (1,1) plays MoveBack_Right.
        /// </summary>
        public void StartBackAnimation(Vector2 prePos,Vector2 curPos)
        {
            anim.enabled = true;
            if (prePos.x == curPos.x)
            {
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
                anim.Play("MoveBack_Right");
            }

            else
            {
                anim.Play("MoveBack_Left");
            }
        }
    }
}
