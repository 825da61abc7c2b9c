/*
 * Drives one piece's visuals and behaviour. Awake caches the SpriteRenderer and Animation, and the
 * animation methods play named clips. Each gameplay call (damage, attack, wake-up, turn start and
 * end, final arrow action) is forwarded to the pieceState entry chosen by curState. DeleteState
 * changes that choice, kills DOTween tweens on the transform and resets its scale, which is what
 * stops the endless pulse that FinalBombAction starts. The GameObject needs both components, and
 * Awake must run before CurSprite or the animation methods are used.
 */
using UnityEngine;
using GameScene.Manager;
using System;
using DG.Tweening;

//ピースの状態を管理しているクラス。
//ピースの状態変化を行う。

namespace GameScene.Object
{
    public class PieceStateManager : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector and indexed by curState; every forwarding method throws if curState
        /// is outside its bounds.
        /// </summary>
        [SerializeField] private UsualPieceState[] pieceState;
        private SpriteRenderer render;
        private Animation anim;

        /// <summary>
        /// Starts at 0, so calls made before DeleteState go to the first entry.
        /// </summary>
        private int curState;

        public Sprite CurSprite
        {
            get { return render.sprite; }
            set { render.sprite = value; }
        }

        private void Awake()
        {
            render = GetComponent<SpriteRenderer>();
            anim = GetComponent<Animation>();
        }

        //変化したときのポコンアニメーション
        public void StartBounceAnimation()
        {
            anim.enabled = true;
            anim.Play("bounce");
        }

        //アニメーションをしながらもとの位置に戻ってくるときのアニメーション
        public void StartBackAnimation(Vector2 prePos , Vector2 curPos)
        {
            // The clip is chosen from prePos relative to curPos. For prePos (2,3) and curPos
            // (2,1), x matches and prePos.y is larger, so MoveBack_Up plays; equal positions fall
            // through to MoveBack_Down.
            anim.enabled = true;
            //元のピースを起点に　岩のある方向を計算し　アニメーション再生
            if ( prePos.x == curPos.x )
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
            else if(prePos.x > curPos.x)
            {
                anim.Play("MoveBack_Right");
            }
            else
            {
                anim.Play("MoveBack_Left");
            }
        }

        public void DeleteState(int state)
        {
            curState = state;
            transform.DOKill();
            gameObject.transform.localScale = Vector2.one;
        }

        public void FinalArrowAction()
        {
            pieceState[curState].FinalArrowAction();
        }

        public void FinalBombAction()
        {
            gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            // SetLoops(-1, Yoyo) repeats forever, swinging between 0.2 and 1.2 every 0.2 seconds
            // until DeleteState kills it.
            gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.2f).SetEase(Ease.InOutBounce).SetLoops(-1, LoopType.Yoyo);
        }

        public void MatchDamage(int x , int y)
        {
            pieceState[curState].MatchDamage(x,y);
        }

        public void Attack()
        {
            pieceState[curState].Attack();
        }

        public void PowerDamage()
        {
            pieceState[curState].PowerDamage();
        }

        public void SkillDamage()
        {
            pieceState[curState].SkillDamage();
        }

        public void GimmickDamage()
        {
            pieceState[curState].GimmickDamage();
        }

        public void WakeUpAction(Vector2 pos)
        {
            pieceState[curState].WakeUpAction(pos);
        }

        public void EndOfTurn()
        {
            pieceState[curState].EndOfTurn();
        }

        public void BeginOfTurn()
        {
            pieceState[curState].BeginOfTurn();
        }
    }
}
