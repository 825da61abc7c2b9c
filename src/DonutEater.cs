/*
 * Drives a board gimmick that walks one cell per turn toward the nearest donut mark, eats it, and
 * is then respawned at its starting cell. At the end of each turn EndOfTurn runs a breadth-first
 * search from each of the four neighbouring cells. move picks at random among the directions with
 * the lowest cost and swaps into that cell, and WaitforCheck then looks for an adjacent mark.
 * Eating and being damaged both end in tellDeath, which notifies one donut mark, and Reborn, which
 * recreates the eater at originPos and a cell where it stood. BeginOfTurn must run before
 * EndOfTurn each turn, and SkillWait can hold the eater still for several turns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using SimpleJSON;

namespace GameScene.Object
{
    public class DonutEater : MoveGimmick
    {
        /// <summary>
        /// Marks a grid cell in costOfWay that the search has not reached yet, and is also the
        /// starting value of waitRound, meaning no pending wait.
        /// </summary>
        private const int NO_SEARCH = -1;
        /// <summary>
        /// Cost returned when no path leads next to a donut mark; it is also the starting value in
        /// getMinCost, so any reachable cost is lower.
        /// </summary>
        private const int NOT_FOUND_GOAL = 9999;
        private const int MAX_HP = 99;

        enum Direct {UP, RIGHT, DOWN, LEFT}
        public Material myMaterial;
        /// <summary>
        /// Breadth-first search frontier, cleared and seeded by initSearch for each of the four
        /// searches made in setFourSideGoalCosts.
        /// </summary>
        private Queue<Vector3> postQue  = new Queue<Vector3>();
        /// <summary>
        /// Turns left before the eater may move again; SkillWait sets it, BeginOfTurn counts it
        /// down, and EndOfTurn does nothing while it is above zero.
        /// </summary>
        private int waitRound = NO_SEARCH;

        /// <summary>効果音のオーディオクリップ名の配列</summary>
        public string[] audioClipFiles = { "eater_damage",
                                           "eat",
                                           "siren" 
                                         };

        [SerializeField] private ParticleSystem chain;
        private ParticleSystem particle;
        /// <summary>
        /// Steps from the search start for each grid cell, indexed as x * Grid.Width + y by
        /// setWayCost and getWayCost, and overwritten on every search.
        /// </summary>
        private int[] costOfWay = new int[Grid.Width * Grid.Height];
        /// <summary>
        /// Goal cost for each of the four neighbouring cells, filled by setFourSideGoalCosts and
        /// read by getMinCost and move.
        /// </summary>
        private Dictionary<Direct, int> goalCosts = new Dictionary<Direct, int>();
        /// <summary>
        /// Set when the eater is damaged this turn so that EndOfTurn skips the move; BeginOfTurn
        /// clears it.
        /// </summary>
        private bool isDamaged;
        private bool doesPassBegin;
        private bool isExtraMove;
        /// <summary>
        /// Set once the eater has eaten, so a later check in WaitforCheck cannot start a second
        /// eating sequence.
        /// </summary>
        private bool isDeath;
        /// <summary>
        /// Guards tellDeath so that each instance notifies a donut mark at most once.
        /// </summary>
        bool die;
        Vector3 originPos;
        /// <summary>
        /// Keeps Update from sending the eater back to originPos more than once after
        /// GameManager.PushContinue; BeginOfTurn clears it.
        /// </summary>
        bool Continue;
        /// <summary>
        /// True while the chain particle started by SkillWait is playing, so that it is stopped
        /// only once.
        /// </summary>
        bool startParticle;

        /// <summary>効果音のオーディオクリップの配列</summary>
        private static AudioClip[] se = new AudioClip[3];

        /// <summary>効果音のロードが終わったかどうかのフラグ</summary>
        private static bool SELoad = false;

        /// <summary>
        /// Set when EndOfTurn runs, so the eater moves at most once per turn; BeginOfTurn clears
        /// it.
        /// </summary>
        private bool isEnd;

        /// <summary>
        /// Callback passed to LoadSECo. It copies the clip at idx from gimmickSE into the static se
        /// array shared by all eaters, in audioClipFiles order. Because SELoad is static, only the
        /// first instance to run Init starts the load.
        /// </summary>
        private void SELoadFinish(int idx)
        {
            if(se == null){ se = new AudioClip[gimmickSE.Length]; }
            se[idx] = gimmickSE[idx];
        }

        /// <summary>
        /// Reads hp and target from the stage JSON and caches the components. It stores pos as
        /// originPos, the cell that Reborn later recreates the eater on.
        /// </summary>
        public override void Init(Vector3 pos, JSONNode data, bool createdBlast = false)
        {
            position = pos;
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;
            Debug.Log("hp :" + hp);
            isDeath = false;
            spriteRenderer = GetComponent<SpriteRenderer>();
            anim = GetComponent<Animation>();
            animator = GetComponent<Animator>();
            audioSource = GetComponent<AudioSource>();
            IsAnimationFinish = false;

            particle = chain;
            
            die = false;
            originPos = pos;
            // Preloads the three particle types that this class spawns in Init, WaitforCheck and
            // WaitDie.
            PieceManager.action.LoadParticle((int)EffectManager.ParticleType.EaterDeath);
            PieceManager.action.LoadParticle((int)EffectManager.ParticleType.EaterEat);
            PieceManager.action.LoadParticle((int)EffectManager.ParticleType.EaterDead);
            if(!SELoad)
            {
                SELoad = true;
                StartCoroutine(
                    LoadSECo("DonutEater", 
                             audioClipFiles, 
                             new UnityEngine.Events.UnityAction<int>(SELoadFinish)));
            }
            SetAudioSourceMixer();
            // Plays the EaterDead effect on the spawn cell as the eater appears.
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), (int)EffectManager.ParticleType.EaterDead, (float)JudgeBoardAction.Fall.ParticlePos.backGround_3, null);
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            Debug.Log("ダメージ");
        }

        /// <summary>
        /// Adds one to round because BeginOfTurn decrements before EndOfTurn checks. With round 1,
        /// waitRound becomes 2; the next BeginOfTurn makes it 1 and stops the chain particle, that
        /// turn's EndOfTurn still skips, and the eater moves again the turn after.
        /// </summary>
        public override void SkillWait(int round)
        {
            waitRound = round + 1;
            Debug.Log("スキルWait");
            audioSource.clip = se[2];
            audioSource.Play();
            startParticle = true;
            particle = chain;
            particle.Play();

        }

        public override void SkillDelete()
        {
            Debug.Log("デリート");
            StartCoroutine(WaitDie());
            animator.SetTrigger("exit");
        }

        public override void PowerDamage()
        {
            Debug.Log("パワーダメージ");
            damageAction();
        }

        /// <summary>
        /// A partner in the hiyama state pushes the eater one step toward a donut mark instead of
        /// damaging it; any other partner kills it.
        /// </summary>
        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            if (statePartner == GimmickManager.MoveGimmickState.hiyama)
            {
                moveToDonutsMark();
                return;
            }
            damageAction();
        }

        /// <summary>
        /// ダメージ内容
        /// </summary>
        void damageAction()
        {
            // isDamaged keeps this turn's EndOfTurn from also moving the eater.
            isDamaged = true;
            IsAnimationFinish = true;
            StartCoroutine(WaitDie());
            animator.SetTrigger("exit");
        }

        /// <summary>
        /// Finds the first move gimmick in the donutMark state and passes it this eater's state.
        /// Only one mark is notified, even when several exist.
        /// </summary>
        void tellDeath()
        {
            if (die)
            {
                return;
            }
            die = true;
            for (int i = 0; i < GimmickManager.moveGimmicks.Length; ++i)
            {
                if (GimmickManager.moveGimmicks[i].state == GimmickManager.MoveGimmickState.donutMark)
                {
                    GimmickManager.moveGimmicks[i].GimmickDamage(state);
                    break;
                }
            }
        }

        /// <summary>
        /// Ends the animation wait and calls BeCell on this gimmick.
        /// </summary>
        public void exitAnim()
        {
            IsAnimationFinish = false;
            BeCell();
        }

        /// <summary>
        /// ターン開始
        /// </summary>
        public override void BeginOfTurn()
        {
            doesPassBegin = true;
            isDamaged      = false;
            isEnd         = false;
            Continue = false;
            GameManager.PushContinue = false;
            // waitRound stays at NO_SEARCH (-1) or 0 when no wait is pending, so only positive
            // values are counted down.
            if(waitRound  > 0){waitRound--;}
            if(waitRound == 1)
            {
                // If the particle was already stopped, for example by WaitDie, nothing more is
                // done.
                if(!startParticle){return;}
                startParticle = false;
                particle.Stop();
                Debug.Log("Wait Round: " + waitRound);
            }
        }

        /// <summary>
        /// ターン終了
        /// </summary>
        public override void EndOfTurn()
        {
            // The eater is held in place while a SkillWait count is pending.
            if(waitRound > 0){return;}
            // isEnd blocks a second call in the same turn, and doesPassBegin blocks a call that
            // has no preceding BeginOfTurn.
            if(isEnd || !doesPassBegin){ return;}

            doesPassBegin = false;
            isEnd = true;
            // A damaged eater has already started WaitDie, so it does not also move.
            if (isDamaged) return;
            // Set before moving; move clears it itself when no goal can be reached.
            IsAnimationFinish = true;
            moveToDonutsMark();
        }

        /// <summary>
        /// ドーナツマークに移動
        /// </summary>
        void moveToDonutsMark()
        {
            // Costs are measured from each neighbour, so a cost of 1 means that neighbour already
            // touches a donut mark.
            setFourSideGoalCosts();
            int minCost = getMinCost();
            StartCoroutine(move(minCost));
        }

        /// <summary>
        /// 4方向のゴールコストの取得
        /// </summary>
        void setFourSideGoalCosts()
        {
            goalCosts[Direct.UP]    = getGoalCost(position + Vector2.up);
            goalCosts[Direct.RIGHT] = getGoalCost(position + Vector2.right);
            goalCosts[Direct.DOWN]  = getGoalCost(position + Vector2.down);
            goalCosts[Direct.LEFT]  = getGoalCost(position + Vector2.left);
        }

        /// <summary>
        /// ゴールが4方向の中で一番近いゴールコスト取得
        /// </summary>
        /// <returns>一番近いゴールのコスト</returns>
        int getMinCost()
        {
            // If all four neighbours are blocked or cannot reach a mark, the result stays
            // NOT_FOUND_GOAL.
            int minCost = NOT_FOUND_GOAL;
            foreach(KeyValuePair<Direct, int> pair in goalCosts)
            {
                if(minCost > pair.Value) minCost = pair.Value;;
            }
            return minCost;
        }

        IEnumerator move(int minCost)
        {
            // No mark can be reached, so the animation wait is released and the eater stays put.
            if(minCost == NOT_FOUND_GOAL)
            {
                IsAnimationFinish = false;
                yield break;
            }
            Direct direct = Direct.UP;
            Vector3 nextPos = new Vector3();
            // Draws random directions until one matches minCost, which breaks ties at random. The
            // loop ends because minCost was taken from goalCosts, so at least one direction
            // matches.
            while(true)
            {
                direct = GimmickManager.RandEnum<Direct>();
                if(goalCosts[direct] == minCost)
                {
                    getDirectPosition(direct, out nextPos);
                    GimmickManager.gimSwapTime = 0.1f;
                    yield return new WaitForSeconds(GimmickManager.gimSwapTime);
                    // The target cell can be filled during the 0.1 second wait. In that case the
                    // costs are recomputed and a new move coroutine starts from the current cell.
                    if(!GimmickManager.isGimmick(nextPos))
                    {
                        GimmickManager.SwapGimmickPiece(this, position, nextPos);
                    }
                    else
                    {
                        moveToDonutsMark();
                    }
                    EndSwapAnimation(0.3f);
                    // WaitforCheck waits the same 0.3 seconds given to EndSwapAnimation before
                    // checking for an adjacent mark.
                    StartCoroutine(WaitforCheck());
                    break;
                }
            }
        }

        IEnumerator WaitforCheck()
        {
            yield return new WaitForSeconds(0.3f);
            // isDeath keeps any second check from eating again.
            if(isDonutMarkAround(position) && !isDeath)
            {
                animator.SetTrigger("eat");
                PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), (int)EffectManager.ParticleType.EaterEat, (float)JudgeBoardAction.Fall.ParticlePos.backGround_3, null);
                audioSource.clip = se[1];
                audioSource.Play();
                isDeath = true;
                GameManager.action.MoveCount = -2;
                // The eating animation plays for one second before the mark is told and the eater
                // respawns.
                yield return new WaitForSeconds(1f);
                tellDeath();
                PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), (int)EffectManager.ParticleType.EaterDeath, (float)JudgeBoardAction.Fall.ParticlePos.backGround_3, null);
                animator.SetTrigger("exit");
                IsAnimationFinish = false;
                Reborn();

            }
        }


        /// <summary>
        /// Maps a direction to its neighbouring cell, using the same offsets as
        /// setFourSideGoalCosts, so nextPos is the cell whose cost was compared.
        /// </summary>
        void getDirectPosition(Direct direct, out Vector3 nextPos)
        {
            switch (direct)
            {
                case Direct.UP:
                    nextPos = position + Vector2.up;
                    break;
                case Direct.RIGHT:
                    nextPos = position + Vector2.right;
                    break;
                case Direct.DOWN:
                    nextPos = position + Vector2.down;
                    break;
                case Direct.LEFT:
                    nextPos = position + Vector2.left;
                    break;
                default:
                    // Not reached for the four defined directions.
                    direct = Direct.UP; // エラー防止
                    nextPos = position + Vector2.up;
                    break;
            }

        }

        /// <summary>
        /// ゴールまでの最小コスト取得の初期化
        /// </summary>
        /// <param name="startPos">開始位置</param>
        void initSearch(Vector3 startPos)
        {
            // costOfWay is shared by all four searches, so every cell is reset to NO_SEARCH before
            // the start cell gets cost 0.
            postQue.Clear();
            postQue.Enqueue(startPos);  // 始点を登録
            for(int i = 0; i < costOfWay.Length; ++i)
            {
                costOfWay[i] = NO_SEARCH;
            }
            setWayCost(startPos, 0);
        }

        /// <summary>
        /// ゴールしたときのコストを求める
        /// </summary>
        /// <param name="startPos">開始位置</param>
        /// <returns>ゴールしたときのコスト</returns>
        int getGoalCost(Vector3 startPos)
        {
            // A neighbour that is off the board or holds a gimmick cannot be entered, so its
            // direction is never taken.
            if(!GimmickManager.checkArea(startPos) || GimmickManager.isGimmick(startPos))
            {
                return NOT_FOUND_GOAL;
            }
            initSearch(startPos);

            while (postQue.Count != 0)   // キューが空ならエンド
            {
                Vector3 nowPos =  postQue.Dequeue();     //キューの先頭の位置を取得
                // もし目的に着いていたら
                if(isDonutMarkAround(nowPos))
                {
                    // The first matching cell dequeued is the closest. The result counts the step
                    // into startPos plus the steps to nowPos: a neighbour that already touches a
                    // mark returns 0 + 1 = 1, and one cell further away returns 2.
                    return getWayCost(nowPos) + 1;
                }
                setNextSearch(nowPos, Vector2.up);
                setNextSearch(nowPos, Vector2.right);
                setNextSearch(nowPos, Vector2.down);
                setNextSearch(nowPos, Vector2.left);
            }
            return NOT_FOUND_GOAL;  // ゴール出来なかった
        }

        /// <summary>
        /// ドーナツマークが周りにいたかどうか
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns>周りにいたかどうか</returns>
        bool isDonutMarkAround(Vector3 pos)
        {
            // Coordinates are truncated to int, then the four orthogonal neighbours are checked.
            int x = (int)pos.x, y = (int)pos.y;
            if(isDonutMark(x, y + 1) || isDonutMark(x + 1, y)
            || isDonutMark(x, y - 1) || isDonutMark(x - 1, y) ) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 次の検索
        /// </summary>
        /// <param name="nowPos">現在位置</param>
        /// <param name="direction">向き</param>
        void setNextSearch(Vector3 nowPos, Vector3 direction)
        {
            Vector3 nextPos = nowPos + direction;
            // Only cells inside the board, free of gimmicks and not already reached at equal or
            // lower cost are enqueued.
            if(GimmickManager.checkArea(nextPos) && !GimmickManager.isGimmick(nextPos) && isNeedSearch(nowPos, direction))
            {
                // キューに追加
                postQue.Enqueue(nextPos);
                setWayCost(nextPos, getWayCost(nowPos) + 1);
            }
        }

        /// <summary>
        /// 検索が必要な場所かどうか
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="direct">方向</param>
        /// <returns>検索が必要な場所かどうか</returns>
        bool isNeedSearch(Vector3 pos, Vector3 direct)
        {
            Vector3 nextPos = pos + direct;
            // A cell is searched if it is unvisited or was only reached by a longer path.
            if(getWayCost(nextPos) == NO_SEARCH || getWayCost(nextPos) > getWayCost(pos) + 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 道のりのコストを代入
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="cost">コスト</param>
        void setWayCost(Vector3 pos, int cost)
        {
            // Uses the same x * Grid.Width + y index as getWayCost, so the two stay consistent.
            costOfWay[(int)pos.x * Grid.Width + (int)pos.y] = cost;
        }

        /// <summary>
        /// 道のりのコストを取得
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns>道のりのコスト</returns>
        int getWayCost(Vector3 pos)
        {
            return costOfWay[(int)pos.x * Grid.Width + (int)pos.y];
        }

        bool isDonutMark(int x, int y)
        {
            return GimmickManager.isGimmickType(x, y, GimmickManager.MoveGimmickState.donutMark);
        }

        /// <summary>
        /// ゲームから消えて、また生まれるまで
        /// </summary>
        IEnumerator WaitDie()
        {
            // Plays the damage sound, then the death effect. After 0.1 seconds the material alpha
            // is set to 0 to hide the eater, and after another 0.2 seconds the mark is told and
            // the eater respawns.
            audioSource.clip = se[0];
            audioSource.Play();
            // Stops the chain particle if SkillWait started it.
            if(startParticle)
            {
                particle.Stop();
            }
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), (int)EffectManager.ParticleType.EaterDeath, (float)JudgeBoardAction.Fall.ParticlePos.backGround_3, null);
            yield return new WaitForSeconds(0.1f);
            // Changes only the alpha of the current material colour.
            Color col = GetComponent<Renderer> ().material.color;
            col.a = 0;
            GetComponent<Renderer>().material.SetColor("_Color",col);
            yield return new WaitForSeconds(0.2f);
            tellDeath();
            Reborn();
        }

        /// <summary>
        /// 生き返ることに伴う処理
        /// </summary>
        void Reborn()
        {
            IsAnimationFinish = false;
            // Recreates a DonutEater at its start cell, then a cell where it now stands.
            GimmickManager.RegenerationGimmick(originPos, GimmickManager.CreateGimmickType.dounteater);
            GimmickManager.RegenerationGimmick(position, GimmickManager.CreateGimmickType.cell);
        }

        void Update()
        {
            // Once a continue is pushed, the eater is sent back to originPos over 0.5 seconds,
            // once per turn.
            if( Continue ){ return;}
            if(GameManager.PushContinue)
            {
                Continue = true;
                GimmickManager.SwapGimmickPiece(this, position, originPos, 0.5f);
            }
        }
    }
}
