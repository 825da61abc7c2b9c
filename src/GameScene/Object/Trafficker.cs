/*
 * Drives a grid piece that steps one cell toward the nearest junkie piece once per turn, and ends
 * the game when it finishes a step next to one. EndOfTurn runs a breadth-first search from each of
 * the four neighbouring cells to count how many moves would bring it beside a junkie. The move
 * coroutine then steps to a cheapest neighbour, picked at random among ties. A skill can freeze it
 * for a number of rounds, which BeginOfTurn counts down. Power and gimmick damage lower hp; at
 * zero the piece fades, damages the first junkie found, and frees its cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using GameScene.Models;

namespace GameScene.Object
{
    public class Trafficker : MoveGimmick
    {
        /// <summary>
        /// Order matters. SELoadFinish stores each clip at its index, so se[0] is the damage clip
        /// played in WaitDie, se[1] the run clip in move, se[2] the laugh in WaitforCheck and se[3]
        /// the siren in SkillWait.
        /// </summary>
        public string[] audioClipFiles = { "trafficker_damage", "trafficker_run", "trafficker_laugh", "siren" };
        /// <summary>
        /// Has two roles: it marks a cell as unvisited in costOfWay, and it is the starting
        /// waitRound, which is not above zero and so is never counted down.
        /// </summary>
        private const int NO_SEARCH = -1;                               // 探索に行っていない
        /// <summary>
        /// Sentinel larger than any real path cost. When getMinCost returns it, none of the four
        /// neighbours leads to a junkie and move leaves the piece where it is.
        /// </summary>
        private const int NOT_FOUND_GOAL = 9999;                        // ゴールが見つからなかった
        private const int MAX_HP = 99;
        public Material myMaterial;                              // おこのみ属性

        [SerializeField]
        private ParticleSystem chain;           //スキルパーティクル

        private enum Direct { UP, RIGHT, DOWN, LEFT };                  // 進む方向.

        private ParticleSystem particle;

        private bool Continue;

        private Queue<Vector3> postQue = new Queue<Vector3>();          // 探索ポストのキュー.
        /// <summary>
        /// Flat table of step counts from the search start, one entry per cell. initSearch refills
        /// it with NO_SEARCH before each of the four searches.
        /// </summary>
        private int[] costOfWay = new int[Grid.Width * Grid.Height];    // 各グリッドへの最小のコスト.

        /// <summary>
        /// Rebuilt before every move by setFourSideGoalCosts. For each direction it holds the moves
        /// needed to stand beside a junkie, or NOT_FOUND_GOAL.
        /// </summary>
        private Dictionary<Direct, int> goalCosts = new Dictionary<Direct, int>();      // ゴールとのコスト.

        /// <summary>
        /// Rounds left under a skill wait. EndOfTurn does nothing while this is above zero.
        /// </summary>
        private int waitRound = NO_SEARCH;

        /// <summary>
        /// Per-turn flags. startParticle marks the chain effect as playing. isDamaged skips the
        /// move in a turn the piece was hit. isPassBegin and isEnd let EndOfTurn act only once
        /// after each BeginOfTurn.
        /// </summary>
        private bool startParticle;
        private bool isDamaged;
        private bool isPassBegin;
        private bool isEnd;

        /// <summary>
        /// Cell taken from Init. Update swaps the piece back here when GameManager.PushContinue is
        /// raised.
        /// </summary>
        private Vector2 startPosition = new Vector2(0f, 0f);

        /// <summary>
        /// Static, so every Trafficker shares one clip set; SELoad lets only the first Init start
        /// the load.
        /// </summary>
        private static AudioClip[] se = new AudioClip[4];
        private static bool SELoad = false;

        /// <summary>
        /// Callback from LoadSECo for each loaded clip. It copies the clip at idx from gimmickSE
        /// into the shared array, recreating the array at gimmickSE's size if it is null.
        /// </summary>
        private void SELoadFinish(int idx)
        {
            if (se == null)
            {
                se = new AudioClip[gimmickSE.Length];
            }

            se[idx] = gimmickSE[idx];
        }

        public override void Init(Vector3 pos, SimpleJSON.JSONNode data, bool createdBlast = false)
        {
            position = pos;
            hp = data["hp"].AsInt;
            target = data["target"].AsInt;

            anim = GetComponent<Animation>();
            animator = GetComponent<Animator>();

            audioSource = GetComponent<AudioSource>();

            startPosition = position;

            spriteRenderer = GetComponent<SpriteRenderer>();

            if (spriteRenderer)
            {
                spriteRenderer.sharedMaterial = myMaterial;
            }

            IsAnimationFinish = false;

            // Preloads particle 54, which WaitDie later spawns at this cell.
            GameScene.Manager.PieceManager.action.LoadParticle(54);

            if (!SELoad)
            {
                SELoad = true;
                StartCoroutine(LoadSECo("Trafficker", audioClipFiles, SELoadFinish));
            }

            SetAudioSourceMixer();
        }

        public override void Damage(int matchX, int matchY, PieceManager.PieceType type)
        {
            // Match damage only logs, so hp drops only through PowerDamage and GimmickDamage.
            Debug.Log("ダメージ");
        }

        public override void SkillWait(int round)
        {
            // One extra round is added because BeginOfTurn decrements before EndOfTurn checks. For
            // round 2 the value becomes 3, then counts down 2, 1, 0, and the piece moves again in
            // the turn it reaches 0.
            waitRound = round + 1;
            Debug.Log("スキルWait");
            Debug.Log("waitround: " + waitRound);

            audioSource.clip = se[3];
            audioSource.Play();

            // Tells BeginOfTurn and WaitDie that the chain effect is running and needs stopping.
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

        public override void GimmickDamage(GimmickManager.MoveGimmickState statePartner, MoveGimmick gim = null)
        {
            Debug.Log("ギミックダメージ");
            damageAction();
        }

        private void damageAction()
        {
            isDamaged = true;

            hp -= 1;
            Debug.Log("Trafficker hp" + hp.ToString());
            // Only exactly zero starts the fade-out. With hp 2 from the data, the second power or
            // gimmick hit removes the piece.
            if (hp == 0)
            {
                StartCoroutine(WaitDie());
                animator.SetTrigger("exit");
            }
        }

        private void tellDeath()
        {
            // Damages only the first junkie found in moveGimmicks, then frees this cell through
            // RegenerationGimmick.
            for (int ii = 0; ii < GimmickManager.moveGimmicks.Length; ii++)
            {
                if (GimmickManager.moveGimmicks[ii].state == GimmickManager.MoveGimmickState.junkie)
                {
                    GimmickManager.moveGimmicks[ii].GimmickDamage(state);
                    break;
                }
            }
            IsAnimationFinish = false;
            GimmickManager.RegenerationGimmick(position);
        }

        public void exitAnim()
        {

        }

        public override void BeginOfTurn()
        {
            // Clears the per-turn flags so EndOfTurn can act once in the new turn. Lowering
            // Continue and PushContinue lets Update's return to startPosition fire again.
            isDamaged = false;
            isEnd = false;

            isPassBegin = true;

            Continue = false;
            GameManager.PushContinue = false;

            // 待機状態なら
            if (waitRound > 0)
            {
                waitRound--;
            }

            // At 1 the wait has one turn left, so the chain effect is stopped now. The early
            // return only skips the stop when the effect was never started.
            if (waitRound == 1)
            {
                if (!startParticle)
                {
                    return;
                }
                startParticle = false;
                particle.Stop();
                Debug.Log("Wait Round: " + waitRound);
            }
        }

        /// <summary>
        /// Acts at most once per BeginOfTurn. It returns while frozen by a skill, when BeginOfTurn
        /// has not run since the last call, when it already acted this turn, or when it took damage
        /// this turn.
        /// </summary>
        public override void EndOfTurn()
        {
            // 待機状態だったら
            if (waitRound > 0)
            {
                // 待機
                return;
            }

            if (!isPassBegin)
            {
                return;
            }
            isPassBegin = false;

            if (isEnd)
            {
                return;
            }
            isEnd = true;

            if (isDamaged)
            {
                return;
            }

            // Raised before the move so the manager sees an animation in progress; move or
            // WaitforCheck lowers it again.
            IsAnimationFinish = true;

            moveToJunkie();
        }

        // 一番近いジャンキーに 1マス移動.
        private void moveToJunkie()
        {
            // Costs are recomputed on every call because the board changes between turns and
            // between retries from move.
            setFourSideGoalCosts();

            int minCost = getMinCost();

            StartCoroutine(move(minCost));
        }

        private IEnumerator move(int minCost)
        {
            if (minCost == NOT_FOUND_GOAL)
            {
                IsAnimationFinish = false;
                yield break;
            }

            Direct direct = Direct.UP;
            Vector3 nextPos = new Vector3();

            while (true)
            {
                // Keeps drawing random directions until one matches minCost, which picks among
                // tied directions at random. minCost came from goalCosts and is not the sentinel,
                // so at least one direction matches.
                direct = GimmickManager.RandEnum<Direct>();
                if (goalCosts[direct] != minCost)
                {
                    continue;
                }

                Debug.Log(direct + " に進む");
                getDirectPosition(direct, ref nextPos);

                audioSource.clip = se[1];
                audioSource.Play();

                // Sets the shared swap delay, then waits it out before moving.
                GimmickManager.gimSwapTime = 0.1f;
                yield return new WaitForSeconds(GimmickManager.gimSwapTime);

                // The target cell may have been filled during the wait. If so, the costs are
                // recomputed and a new move started instead of swapping into it.
                if( !GimmickManager.isGimmick( nextPos))
                {
                    GimmickManager.SwapGimmickPiece(this, position, nextPos, 0.5f, 0f);
                }else
                {
                    moveToJunkie();
                }
                
                EndSwapAnimation();
                // WaitforCheck waits 0.5 s, the length of the swap started above, before testing
                // for an adjacent junkie.
                StartCoroutine(WaitforCheck());
                break;
            }
        }

        // ジャンキーが近くにいるか確認して　いたらゲームオーバー.
        private IEnumerator WaitforCheck()
        {
            yield return new WaitForSeconds(0.5f);
            IsAnimationFinish = false;
            if (isJunkieAround(position))
            {
                audioSource.clip = se[2];
                audioSource.Play();
                Debug.Log("ゲーム終了");
                GameScene.Manager.GameManager.action.Lost();
            }

        }

        // 方向別に位置を取得.
        private void getDirectPosition(Direct direct, ref Vector3 nextPos)
        {
            switch (direct)
            {
                case Direct.UP:   nextPos = position + Vector2.up;    break;
                case Direct.RIGHT:nextPos = position + Vector2.right; break;
                case Direct.DOWN: nextPos = position + Vector2.down;  break;
                case Direct.LEFT: nextPos = position + Vector2.left;  break;
                default:
                    direct = Direct.UP;
                    nextPos = position + Vector2.up;
                    break;
            }
        }

        // 4方向に対するゴールまでのコストを調べておく.
        private void setFourSideGoalCosts()
        {
            // Each neighbour gets its own search. The cost includes the step onto that neighbour,
            // so a neighbour already beside a junkie scores 1.
            goalCosts[Direct.UP] = getGoalCost(position + Vector2.up);
            goalCosts[Direct.RIGHT] = getGoalCost(position + Vector2.right);
            goalCosts[Direct.DOWN] = getGoalCost(position + Vector2.down);
            goalCosts[Direct.LEFT] = getGoalCost(position + Vector2.left);
        }

        // 一番近い方向のコストを取得する.
        private int getMinCost()
        {
            // Starts at the sentinel, so when all four neighbours are blocked or lead nowhere, the
            // sentinel comes back.
            int min = NOT_FOUND_GOAL;

            foreach (var v in goalCosts)
            {
                if (min > v.Value)
                {
                    min = v.Value;
                }
            }

            return min;
        }

        #region BFS (幅優先探索) ---------------------------------------------------

        // 指定した場所からのゴールまでのコストを求める.
        private int getGoalCost(Vector3 startPos)
        {
            // 移動できないなら.
            if (!GimmickManager.checkArea(startPos) || GimmickManager.isGimmick(startPos))
            {
                // An off-board or occupied neighbour cannot be entered, so its direction gets the
                // sentinel without searching.
                return NOT_FOUND_GOAL;
            }

            initSearch(startPos);

            // 最短ルートの探索.
            while (postQue.Count != 0)
            {
                Vector3 nowPos = postQue.Dequeue();

                // In breadth-first order, the first dequeued cell beside a junkie has the fewest
                // steps. The +1 counts the step from the current cell onto startPos: a cell two
                // steps past startPos returns 2 + 1 = 3.
                if (isJunkieAround(nowPos))
                {
                    return getWayCost(nowPos) + 1;
                }

                setNextSearch(nowPos, Vector3.up);
                setNextSearch(nowPos, Vector3.right);
                setNextSearch(nowPos, Vector3.down);
                setNextSearch(nowPos, Vector3.left);
            }

            return NOT_FOUND_GOAL;
        }

        // 指定した位置の隣にジャンキーがいるかどうか.
        private bool isJunkieAround(Vector3 pos)
        {
            int x = (int)pos.x;
            int y = (int)pos.y;

            if (isJunkiy(x, y + 1)) return true;
            if (isJunkiy(x + 1, y)) return true;
            if (isJunkiy(x, y - 1)) return true;
            if (isJunkiy(x - 1, y)) return true;

            return false;
        }

        // BFS用の初期化処理
        private void initSearch(Vector3 startPos)
        {
            postQue.Clear();

            postQue.Enqueue(startPos);

            for (int ii = 0; ii < costOfWay.Length; ii++)
            {
                costOfWay[ii] = NO_SEARCH;
            }
            setWayCost(startPos, 0);
        }

        // 次に調査する位置を更新する.
        private void setNextSearch(Vector3 nowPos, Vector3 direction)
        {
            Vector3 nextPos = nowPos + direction;

            // A cell is queued only if it is on the board, empty, and allowed by isNeedSearch. Its
            // cost is one more than the cell it was reached from.
            if (GimmickManager.checkArea(nextPos)
                && !GimmickManager.isGimmick(nextPos)
                && isNeedSearch(nowPos, direction))
            {
                postQue.Enqueue(nextPos);
                setWayCost(nextPos, getWayCost(nowPos) + 1);
            }
        }

        // 指定した位置が調べる必要があるか取得する.
        private bool isNeedSearch(Vector3 pos, Vector3 direct)
        {
            Vector3 nextPos = pos + direct;

            // A cell needs searching if it is unvisited, or if it was recorded with a larger cost
            // than this route gives.
            if (getWayCost(nextPos) == NO_SEARCH
                || getWayCost(nextPos) > getWayCost(pos) + 1)
            {
                return true;
            }

            return false;
        }

        #endregion -----------------------------------------------------------------

        #region 便利処理 -----------------------------------------------------------

        // 指定した位置の最小コスト情報を設定する.
        private void setWayCost(Vector3 pos, int cost)
        {
            // The flat index is x * Grid.Width + y, so for x = 2, y = 3 the slot is 2 * Grid.Width
            // + 3. The int casts truncate the float coordinates.
            costOfWay[(int)pos.x * Grid.Width + (int)pos.y] = cost;
        }

        // 指定した位置の最小コスト情報を取得する.
        private int getWayCost(Vector3 pos)
        {
            return costOfWay[(int)pos.x * Grid.Width + (int)pos.y];
        }

        // 指定した場所にジャンキーがいるかどうか.
        private bool isJunkiy(int x, int y)
        {
            // checkArea is tested first, so getGimmickType is only asked about on-board cells.
            if (GimmickManager.checkArea(x, y)
                && GimmickManager.getGimmickType(x, y) == GimmickManager.MoveGimmickState.junkie)
            {
                return true;
            }

            return false;
        }

        #endregion -----------------------------------------------------------------

        // スキル時の消滅処理と待機
        private IEnumerator WaitDie()
        {

            audioSource.clip = se[0];
            audioSource.Play();


            // Stopped only if SkillWait started it, since particle is assigned nowhere else.
            if (startParticle) particle.Stop();

            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 54, -5.0f);
            yield return new WaitForSeconds(0.1f);
            // Reading material gives this renderer its own material copy. Setting alpha to 0
            // therefore hides only this piece, not the shared myMaterial.
            Color temp = GetComponent<Renderer>().material.color;
            temp.a = 0f;
            GetComponent<Renderer>().material.SetColor("_Color", temp);
            yield return new WaitForSeconds(0.2f);
            // Runs 0.3 s after the effect was spawned, once the sprite is invisible.
            tellDeath();

        }

        // 更新処理.
        void Update()
        {
            // Continue latches after the first return, so the swap back starts once per continue;
            // BeginOfTurn clears both flags.
            if (Continue)
            {
                return;
            }

            if (GameManager.PushContinue)
            {
                Continue = true;
                GimmickManager.SwapGimmickPiece(this, position, startPosition, 1.0f, 0f);
            }
        }
    }
}
