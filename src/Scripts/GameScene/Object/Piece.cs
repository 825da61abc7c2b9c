/*
 * Abstract base for every grid piece. It stores the piece state and type as ints behind enum
 * properties and carries the public flags that other code reads and sets during a turn. It also
 * declares a long set of empty virtual hooks that concrete pieces override for turns, damage,
 * destruction, skills and animation. Its own logic is match detection: ruleChecker joins the row
 * and column results for this piece's type, and at three or more pieces listProcess picks the
 * member with the largest group and passes that group to PieceManager.action.PieceProcess.
 * IncreaseSpeed is a coroutine that ramps the speed field over time.
 */
using GameScene.Manager;
using GameScene.Utility;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameScene.Object
{

    /// <summary>
    /// Position, used by every match helper below, is inherited rather than declared in this class.
    /// </summary>
    public abstract class Piece : GridObject
    {
        /// <summary>
        ///     PieceState
        /// </summary>
        protected int state;

        /// <summary>
        ///     PieceType
        /// </summary>
        protected int type;

        /// <summary>
        ///     むかしの活かしてた機能、今は使わない
        /// </summary>
        protected int acquisition;

        protected List<Vector2> moveListPos;

		public PieceManager.PowerType powerType;

        public bool IsPowerAction;

        public bool IsDoubleRakka;

        public bool IsAnimationfinish;

        public bool IsAbsoluteFinish;

        public bool isWaiting;

        [HideInInspector] public Collider2D myCollider;

        [HideInInspector] public SpriteRenderer myRender;

        protected Animation myAnim;
        protected GridManager grid;
        protected ParticleSpawnerManager particle;

        protected int positionNum;

        /// <summary>
        /// 毎回の動きで使われるからおすすめしない
        /// </summary>
        protected List<Vector2> listTmp = new List<Vector2>();

        protected const float DELAY = 0.2f;

        public int ID;

		public bool IsDestory;

        public bool IsLincked;

        public bool IsLinckedPiece;

        public bool Istandart;

        public bool PowerActivated;

        public bool AlreadyPower;

        private bool timeSpeed;

        /// <summary>
        /// Rewritten by IncreaseSpeed, which resets it to PieceManager.action.SPEED on each run and
        /// then multiplies it upward, so 0.21 only holds until the first run.
        /// </summary>
        public float speed = 0.21f;
		/// <summary>
		/// pieceStateのgetter/seeter
		/// 数字で管理するのもわかりずらいし、長ったらしいと使いたくないのでこの処理入れる
		/// </summary>
		public PieceManager.PieceState State
        {
            // Cast from the stored int, so an int outside PieceState's members still comes back as
            // an unnamed enum value rather than failing.
            get
            {
                return (PieceManager.PieceState)state;
            }
            set
            {
                state = (int)value;
            }
        }

        /// <summary>
        ///     peiceTypeのgetter/seeter
        /// </summary>
        public PieceManager.PieceType Type
        {
            get
            {
                return (PieceManager.PieceType)type;
            }
            set
            {
                type = (int)value;
            }
        }

        /// <summary>
        /// myAcquisition.
        /// </summary>
        public int Acquisition {
            get { return acquisition; }
            set { acquisition = value; }
        }

        /// <summary>
        /// myAnimation
        /// </summary>
        public bool IsAnimationFinish
        {
            // Wraps the public IsAnimationfinish field, so writes through either name change the
            // same flag; listProcess reads the field directly.
            get { return IsAnimationfinish; }
            set { IsAnimationfinish = value; }
        }

        public bool IsWaiting
        {
            get { return isWaiting; }
            set { isWaiting = value; }
        }

        #region Abstruct method

        /// <summary>
        /// Each concrete piece sets itself up from its grid cell, parent transform, playfield
        /// position and JSON data, and returns a Piece.
        /// </summary>
        public abstract Piece Init(
            Vector2 piecePos, //Piece position in grid
            Transform parent, //For grouped pieces
            Vector2 localPosition, //Transform position in playfield
			JSONNode data);

        #endregion //Abstruct method

        #region virtual method 
		/// <summary>
		///     戻るアニメーション
		/// </summary>
		public virtual void SetBackAnimation(Vector2 pos)
        {
        }

		/// <summary>
		/// 連鎖をするときのアニメーション
		/// </summary>
        public virtual void ChangeState(PieceManager.PieceState state, int type, int num ,bool eviBomb)
        {
        }

        /// <summary>
        /// 変化するときに呼ぶ
        /// </summary>
        public virtual void ChangeState(int state, int type, int num = 0)
        {
        }

        /// <summary>
        /// 変化するときに呼ぶ
        /// </summary>
        public virtual void ChangeState(PieceManager.PieceState state, int type, int num = 0)
        {
        }

        /// <summary>
        /// 変化するときに呼ぶ
        /// </summary>
        public virtual void ChangeState(PieceManager.PieceState state, PieceManager.PieceType type, int num = 0)
        {
        }

        /// <summary>
        /// 変化するときに呼ぶ
        /// </summary>
        public virtual void ChangeState(PieceManager.PieceState state, int num = 0)
        {
        }

        /// <summary>
        /// 変化するときに呼ぶ
        /// </summary>
        public virtual void ChangeState(PieceManager.PieceType type, int num = 0)
        {
        }

        /// <summary>
        /// Like every virtual hook in this region, the base body is empty, so a piece that does not
        /// override it ignores the call.
        /// </summary>
        public virtual void ChangeID(int newID)
        {
        }

        public virtual void ReGroup(Vector2 pos)
        {
        }

        /// <summary>
        /// piecesを落とす
        /// </summary>
        public virtual void PieceDrop()
        {
        }

        /// <summary>
        /// piecesを落とす前に
        /// </summary>
        public virtual void StartMove()
        {
        }
        /// <summary>
        /// piecesを落とした後に
        /// </summary>
        public virtual void FinishMove()
        {
        }
        public virtual void ChangeOrderInLayer()
        {
        }

        public virtual void ResetOrderInLayer()
        {
        }
        /// <summary>
        /// ターンが終わったときに
        /// </summary>
        public virtual void EndOfTurn()
        {
        }
        /// <summary>
        /// ターンが始まった時に
        /// </summary>
        public virtual void BeginOfTurn()
        {
        }
        /// <summary>
        /// エネミーが攻撃した時に
        /// </summary>
        public virtual void Attack()
        {
        }

        /// <summary>
        ///     ピースを壊すとき
        /// </summary>
        public virtual void MatchDamage(int x,int y)
        {
        }

        /// <summary>
        /// ピースにダメージを与えるとき
        /// </summary>
        public virtual void Damage(int x,int y)
        {
        }

        /// <summary>
        /// 起きるときにしきい値になる処理
        /// </summary>
        public virtual void WakeUpAction(Vector2 pos)
        {
        }

        /// <summary>
        /// スキルが発動したときに呼ばれる
        /// </summary>
        public virtual void SkillAction()
        {
        }
        /// <summary>
        /// スキルダメージを与えるときに呼ばれる
        /// </summary>
        public virtual void SkillDamage()
        {
        }
        /// <summary>
        /// スキルで削除したときに呼ばれる
        /// </summary>
        public virtual void SkillDelete()
        {
        }
        /// <summary>
        /// スキルで
        /// </summary>
        public virtual void SkillWait(int num)
        {
        }
        public virtual void GimmickDamage()
        {
        }
        public virtual void DynaChange(int state, int type)
        {
        }
        public virtual void KeyCheck()
        {
        }

        /// <summary>
        /// StartDestroyProcessで使われる。
        /// </summary>
        public virtual void Destory(
            bool special = false,
            bool gimmick = false,
            bool power = false,
            bool byGimmick = false)
        {
        }

        /// <summary>
        /// ギミックピースがあたり判定がある周りのピースからでストロイされたときにコールする
        /// </summary>
		/// <param name="gimmickPiece">Gimmick piece.</param>
		public virtual void Destory(int gimmickPiece, bool noRemove = false)
        {
        }

        /// <summary>
        ///     StageManagerのFinishProセッスで使われる
        /// </summary>
        public virtual void FinishBoomDestory(bool special = false)
        {
        }

        /// <summary>
        /// 矢印とか爆弾が出た時点で消す
        /// </summary>
        public virtual void ArrowDestroy()
        {
        }

		/// <summary>
		///     startの後でアニメーションでコールバックで呼ばれる。
		/// マフィンのルールを再確認する
		/// ピースを壊し終えたら、マフィンがいるか確認する。
		/// 特にマフィン関連のゲッターを呼ぶ。
		/// </summary>
		public virtual void RuleCheck()
        {
        }
        /// <summary>
        ///     pieceManagerで壊れるピースのラインを壊す回数をカウントしていたのが減ったので、直接呼べるようにした。
        /// </summary>
        public virtual void StartDestroyProcess()
        {
        }

        public virtual void CheckedAnimation()
        {
        }

        public virtual void CheckedAnimationStop()
        {
        }

        public virtual void ReturnHp()
        {
        }

        public virtual void ChangeStatus()
        {
        }

        #endregion
        #region method
        /// <summary>
        /// Builds the candidate group from this piece's row and column results plus the piece
        /// itself, and only hands it to listProcess when it holds three or more entries.
        /// </summary>
        protected void ruleChecker()
        {
            List<Piece> list = Util.ListPlus(GetRaw(Position,Type), GetCollumn(Position,Type), this);

            // Cleared before the size check, so it is reset whether or not a match follows.
            IsAnimationFinish = false;

            if (list.Count >= 3)
            {
                listProcess(list);
            }
        }

        /// <summary>
        /// Each group member recomputes its own row-plus-column group, and the member with the
        /// largest count wins; ties go to the earliest member because IndexOf returns the first
        /// match. That winner's group, not the caller's, is what gets processed.
        /// </summary>
        private void listProcess(List<Piece> list)
        {
            List<int> count = new List<int>();

            for(int i =0; i < list.Count; i++)
            {
                count.Add(list[i].getListCount());
            }
             
            // The array is non-empty here because ruleChecker only calls in with three or more
            // pieces.
            int maxValue = Mathf.Max(count.ToArray());

            int index = count.IndexOf(maxValue);

            List<Piece> maxPeice = list[index].getList();


            // If any piece in the chosen group has IsAnimationfinish set, this piece flags itself
            // as waiting and returns without linking or processing anything.
            foreach (Piece empty in maxPeice)
            {
                if(empty.IsAnimationfinish)
                {
                    IsWaiting = true;
                    return;
                }
            }

            // The piece is marked as linked before the hand-off, and the group is rebuilt through
            // getList for the call instead of reusing maxPeice.
            IsLincked = true;

            PieceManager.action.PieceProcess(list[index].getList(), this.gameObject);
        }
        /// <summary>
        /// Resets speed, then multiplies it every 0.01 s until it reaches the cap. It ends on the
        /// first step at or above the cap, so speed can overshoot. For example, in the fast
        /// profile, starting from 1.0 gives 1.25, 1.5625 and 1.953, and the loop stops after three
        /// steps.
        /// </summary>
        protected IEnumerator IncreaseSpeed(float subspeed = 0.3f)
        {
            speed = PieceManager.action.SPEED;
            // StageManager.timeSpeed selects the fixed fast profile, ×1.25 up to 1.8, instead of
            // PieceManager's ACCELLERATION and LIMIT values.
            if (!StageManager.timeSpeed)
            {
                while (speed < PieceManager.action.LIMIT)
                {
                    yield return new WaitForSeconds(0.01f);
                    speed *= PieceManager.action.ACCELLERATION;
                }
            }
            else
            {
                while (speed < 1.8f)
                {
                    yield return new WaitForSeconds(0.01f);
                    speed *= 1.25f;
                }
            }
        }

        /// <summary>
        /// applicationと変数名が被のでgetListを使用する。
        /// if文で使われるために、既存のgetterを使用せずにListを取得する。
        /// </summary>
        private List<Piece> getList()
        {
            List<Piece> list = Util.ListPlus(GetRaw(Position,Type), GetCollumn(Position,Type), this);
            return list;
        }


		/// <summary>
		/// Used by listProcess to rank group members; it builds the full list only to count it.
		/// </summary>
		private int getListCount()
		{
			List<Piece> list = Util.ListPlus(GetRaw(Position,Type), GetCollumn(Position,Type), this);
			return list.Count;
		}

        /// <summary>
        ///     null 連鎖が終了した影響なので、ピースがnullになる可能性
        /// </summary>
        public virtual List<Piece> GetCollumn(Vector2 pos, PieceManager.PieceType type ,Piece bouns = null)
        {
            // A column only counts when top and bottom together hold more than one piece. For
            // example, top 1 + bottom 1 = 2 returns the joined list, while top 1 + bottom 0
            // returns an empty list. This piece's Position is passed to PieceManager alongside
            // pos.
            List<Piece> top = PieceManager.GetTop(pos, type, Position);
            List<Piece> bot = PieceManager.GetBot(pos, type, Position);
            if (top.Count + bot.Count > 1) return Util.ListPlus(top, bot, bouns);
            return new List<Piece>();
        }

        /// <summary>
        /// null 連鎖が終了した影響なので、ピースがnullになる可能性
        /// </summary>
        public virtual List<Piece> GetRaw(Vector2 pos,PieceManager.PieceType type, Piece bouns = null)
        {
            // Row counterpart of GetCollumn with the same more-than-one rule; callers in this
            // class pass no bouns, so only left and right are joined.
            List<Piece> left = PieceManager.GetLeft(pos, type, Position);
            List<Piece> right = PieceManager.GetRight(pos, type, Position);
            if (left.Count + right.Count > 1) return Util.ListPlus(left, right, bouns);
            return new List<Piece>();
        }
        #endregion
    }
}
