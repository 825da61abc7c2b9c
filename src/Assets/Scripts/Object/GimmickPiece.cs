/*
 * Drives a board piece whose look and reactions live in a separate GimmickPieceState object built
 * from a Resources prefab. Most overrides copy the current Position into that object and then
 * forward the call. Destruction runs as a chain: Destory(bool...) filters by state and guard
 * flags, takes the piece off PieceManager's list and starts destoryProcess, which damages
 * neighbours, scores, fires power effects and shrinks the piece. The int overload of Destory then
 * runs the second destoryProcess, which destroys the GameObject. The flags Dead, Dead2,
 * AlreadyRemoved and fixDes each make one step run only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameScene.Manager;
using GameScene.Utility;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace GameScene.Object
{
    public class GimmickPiece : Piece
    {
        /// <summary>
        /// Created in setState; every forwarding override uses it, so Init must run before them.
        /// </summary>
        private GimmickPieceState curGimmickPiece;
        /// <summary>
        /// Guards PieceManager.RemoveFromList so the regroup, key and destroy paths take the piece
        /// off the list at most once; Init and RemoveNoDestroy reset it.
        /// </summary>
        bool AlreadyRemoved = false;
        /// <summary>
        /// Makes DestroyFixGimmick damage the fix gimmick under the piece at most once per Init.
        /// </summary>
        private bool fixDes = false;
        /// <summary>
        /// Stops destoryProcess from running a second time.
        /// </summary>
        private bool Dead2;
        /// <summary>
        /// Stops Destory's destroy path from running twice; FinishBoomDestory sets this and Dead2
        /// so a counting-down bomb ignores other destroy requests.
        /// </summary>
        private bool Dead;
        private GameManager.TargetScore targetScore;
        /// <summary>
        /// Set once a key piece starts flying to its target, so KeyMove does not send it again.
        /// </summary>
        private bool GoTarget = false;

        private void Awake()
        {
            myCollider = GetComponent<Collider2D>();
            myAnim = GetComponent<Animation>();
            // GridManager stores its instance in its own Awake; if this piece wakes first, grid
            // stays null.
            grid = GridManager.create;
            particle = ParticleSpawnerManager.particle;
            
        }


       

        /// <summary>
        /// Resets every per-life flag and the scale, parents the piece without keeping its world
        /// position, builds the state object and activates the piece. positionNum is the flat board
        /// index x * Width + y, so (3, 2) on the 9-wide grid gives 29.
        /// </summary>
        public override Piece Init(Vector2 piecePos, Transform parent, Vector2 localPosition, SimpleJSON.JSONNode data)
        {
            Dead = false;
            Dead2 = false;
            Position = piecePos;
            ID = data["id"].AsInt;
            type = data["type"].AsInt;
            state = data["state"].AsInt;
            var path = data["path"];
            acquisition = data["acquisition"].AsInt;
            GoTarget = false;

            fixDes = false;
            IsDestory = false;
            IsAnimationFinish = false;
            IsAbsoluteFinish = false;
            IsDoubleRakka = false;
            AlreadyPower = false;
            AlreadyRemoved = false;
            IsWaiting = false;
            enabled = true;
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            myCollider.enabled = true;
            transform.SetParent(parent, false);
            transform.localPosition = localPosition;
            // Must come after Position, type and acquisition are set, because the state object's
            // Init receives them.
            setState(path);
            gameObject.SetActive(true);
            positionNum = (int)position.x * Grid.Width + (int)position.y;

            return this;
        }

        private void setState(string path)
        {
            Debug.Log("path = " + path);
            // Instantiates the prefab named by path on every call and stores whatever its
            // GimmickPieceState's Init returns.
            GameObject createdPiece = Instantiate((GameObject)Resources.Load(path));
            curGimmickPiece = createdPiece.GetComponent<GimmickPieceState>().Init(this.transform, this.Position, type, acquisition);
        }


        public override void ReGroup(Vector2 pos)
        {
            StopCoroutine("reGroup");
            StartCoroutine(reGroupProcess(pos));
        }
        /// <summary>
        /// Only for dynaPiece pieces. The piece leaves the list, waits 0.185 seconds, slides to pos
        /// over DELAY and then runs the full destroy sequence with default arguments, which writes
        /// a score of 60.
        /// </summary>
        private IEnumerator reGroupProcess(Vector2 pos)
        {
            if (State != PieceManager.PieceState.dynaPiece)
            {
                yield break;
            }
            IsAbsoluteFinish = true;
            if (!AlreadyRemoved)
                PieceManager.RemoveFromList(this);
            AlreadyRemoved = true;
            yield return new WaitForSeconds(0.185f);

            Util.MoveTo(this.gameObject, myAnim, pos, DELAY);
            Debug.Log("4 piece");
            // With no arguments this resolves to the all-optional bool overload, because the other
            // overload requires an int.
            StartCoroutine(destoryProcess());
        }
        public override void ArrowDestroy()
        {
            // Inactive pieces are ignored, as in the int Destory overload, which logs an error for
            // them.
            if(gameObject.activeSelf)
            {
                StartCoroutine(arrowDestoryProcess());
            }
        }
        private IEnumerator arrowDestoryProcess()
        {
            IsAbsoluteFinish = true;
            yield return new WaitForEndOfFrame();
            // The literal 1 cannot convert to bool, so this calls the int overload and goes
            // straight to teardown without scoring or neighbour damage.
            Destory(1);
        }





        /// <summary>
        /// Both overloads only forward state and type as ints to the state object's DynaChange; num
        /// is ignored and this piece's own State is not changed here.
        /// </summary>
        public override void ChangeState(PieceManager.PieceState state, PieceManager.PieceType type, int num = 0)
        {
            IsAnimationFinish = false;
            curGimmickPiece.DynaChange((int)state, (int)type);
            curGimmickPiece.Position = this.Position;
        }


        public override void ChangeState(PieceManager.PieceState state, int type, int num = 0)
        {
            IsAnimationFinish = false;
            Debug.Log("state : " + (int)state);
            Debug.Log("type : " + type);
            curGimmickPiece.DynaChange((int)state, type);
            curGimmickPiece.Position = this.Position;
        }

        /// <summary>
        /// Gives the state object both pos and the current Position so it can animate between them.
        /// </summary>
        public override void SetBackAnimation(Vector2 pos)
        {
            curGimmickPiece.StartBackAnimation(pos, this.Position);
        }

        /// <summary>
        /// Runs the full bool destroy sequence with defaults, skipping Destory's sound and
        /// DelayNoMove setup; list removal still happens in the final teardown.
        /// </summary>
        public override void StartDestroyProcess()
        {
            StartCoroutine(destoryProcess());
        }
        /// <summary>
        /// Final teardown reached through the int Destory overload. It sets the manager's Delay,
        /// waits a frame, damages the fix gimmick unless byGimmick is set, removes the piece from
        /// the list once, parks it at local y 12 and destroys the GameObject. gimmickPiece is not
        /// read.
        /// </summary>
        private IEnumerator destoryProcess(int gimmickPiece, bool byGimmick = false)
        {
            IsAbsoluteFinish = true;
            PieceManager.action.Delay = DELAY;
            yield return new WaitForEndOfFrame();
            if (!byGimmick)
            {
                DestroyFixGimmick();
            }
            if (!AlreadyRemoved)
                PieceManager.RemoveFromList(this);
            AlreadyRemoved = true;
            transform.localPosition = new Vector3(this.Position.x, 12);
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Only a dynaPiece that is not a rainbow damages the fix gimmick at its cell. A pieceBoard
        /// is damaged only when its Type matches this piece's, and a board always; a type 2 piece
        /// on a type 3 pieceBoard leaves it intact.
        /// </summary>
        private void DestroyFixGimmick()
        {
            if (fixDes)
            {
                return;
            }
            fixDes = true;
            if (State == PieceManager.PieceState.dynaPiece)
            {
                if (powerType != PieceManager.PowerType.rainbow)
                {
                    //FixGiimickによる破壊
                    FixGimmick fix = GimmickManager.fixGimmicks[(int)Position.x * Grid.Width + (int)Position.y];
                    if (fix.state == GimmickManager.FixGimmickState.pieceBoard && fix.Type == (int)Type)
                    {
                        fix.PowerDamage();
                    }
                    else if (fix.state == GimmickManager.FixGimmickState.board)
                    {
                        fix.PowerDamage();
                    }
                }
            }
        }
        /// <summary>
        /// Main destroy sequence for dynaPiece pieces, run once because of Dead2. The flags choose
        /// the value written to PuzzleScore: 60 when none are set, 80 for gimmick and 100 for power
        /// (power wins if both are set); nothing is written when only special is set. Neighbour
        /// damage through GridObjDamage happens only when neither gimmick nor power is set.
        /// </summary>
        private IEnumerator destoryProcess(bool special = false, bool gimmick = false, bool power = false, bool byGimmick = false)
        {
            if (State != PieceManager.PieceState.dynaPiece)
            {
                yield break;
            }
            if (Dead2)
            {
                yield break;
            }
            Dead2 = true;
            IsAbsoluteFinish = true;
            // byGimmick skips fix gimmick damage, scoring and effects and goes straight to
            // teardown.
            if (byGimmick)
            {
                destroyPieceFinish(byGimmick);
                yield break;
            }
            DestroyFixGimmick();

            //周辺オブジェクトにダメージ
            if (State == PieceManager.PieceState.dynaPiece && !gimmick && !power)
            {
                Vector2 pos = Position;
                GridManager.GridObjDamage((int)pos.x, (int)Position.y, Type);
            }
            if (!special && !gimmick && !power)
            {
                GameManager.action.PuzzleScore = 60;
            }
            if (gimmick)
            {
                GameManager.action.PuzzleScore = 80;
            }
            if (power)
            {
                GameManager.action.PuzzleScore = 100;
            }


            yield return new WaitForSeconds(DELAY);
            PieceManager.action.InstantiateParticleTest(new Vector2(position.x, position.y), 49);


            //アニメーションの処理が入る
            curGimmickPiece.PowerDamage();


            //パワーピース破壊のエフェクト
            if (powerType == PieceManager.PowerType.rainbow && !IsPowerAction)
            {
                // A rainbow fires with a random piece type; the int Random.Range(0, 6) returns 0
                // to 5. IsPowerAction stops the power from firing twice.
                IsPowerAction = true;
                myCollider.enabled = false;
                PieceManager.action.PowerProcess(
                    powerType,
                    this.Position,
                    (PieceManager.PieceType)UnityEngine.Random.Range(0, 6),
                    false
                );
            }
            else if (powerType > 0)
            {

                // Other power types fire with this piece's own Type.
                IsPowerAction = true;
                myCollider.enabled = false;
                PieceManager.action.PowerProcess(
                    powerType,
                    this.Position,
                    Type,
                    false
                );
            }
            yield return new WaitForEndOfFrame();

            // Bombs and arrows leave the sequence here, so they skip the target counting below and
            // finish through their own coroutines.
            if (powerType == PieceManager.PowerType.initiatingBomb)
            {
                StartCoroutine(boomDestoryProcess(special));
                yield break;
            }
            else if (powerType == PieceManager.PowerType.arrowHorizontal || powerType == PieceManager.PowerType.arrowVertical)
            {
                //ここで入力をできなくさせて、割れない限りはこの処理がしばらく続く
                curGimmickPiece.FinalArrowAction();

                StartCoroutine(arrowFinish());
                yield break;
            }

            // In piece-clearing stages, every target whose targetID equals this piece's ID counts
            // down by one, including when several targets match.
            if (GameManager.action._clearType == GameManager.ClearType.PIECE)
            {
                for (int i = 0; i < GameManager.action.TargetScores.Length; i++)
                {
                    if (ID == GameManager.action.TargetScores[i].targetID)
                    {
                        GameManager.action.TargetScores[i].SubstructVal();
                    }
                }
            }


            // The 0.3 second shrink ends in destroyPieceFinish, which hands over to the int
            // Destory for teardown.
            gameObject.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutCubic).OnComplete(destroyPieceFinish);
        }
        private IEnumerator arrowFinish()
        {
            // Waits 0.3 seconds after the state object's final arrow action, then shrinks and
            // tears down like a plain piece.
            yield return new WaitForSeconds(0.3f);
            gameObject.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutCubic).OnComplete(destroyPieceFinish);
        }


        /// <summary>
        /// Setting Dead and Dead2 first makes later Destory and destoryProcess calls return early
        /// during the bomb countdown.
        /// </summary>
        public override void FinishBoomDestory(bool special = false)
        {
            Dead = true;
            Dead2 = true;
            StartCoroutine(boomDestoryProcess(special));
        }

        /// <summary>
        /// Switches powerType to exprosionBomb, which Destory treats as finished after marking the
        /// piece dead. It then plays the state object's bomb action, waits 1.5 seconds, fires the
        /// explosion at this cell and tears down.
        /// </summary>
        private IEnumerator boomDestoryProcess(bool special = false)
        {
            IsAbsoluteFinish = true;
            powerType = PieceManager.PowerType.exprosionBomb;
            myCollider.enabled = false;

            curGimmickPiece.FinalBombAction();


            yield return new WaitForSeconds(1.5f);


            PieceManager.action.PowerProcess(
                PieceManager.PowerType.exprosionBomb,
                this.Position,
                Type,
                special
             );

            Destory(1);   //エフェクトが終わったぐらいで

        }

        /// <summary>
        /// Parameterless form so DOTween's OnComplete can call it.
        /// </summary>
        private void destroyPieceFinish()
        {
            destroyPieceFinish(false);
        }
        private void destroyPieceFinish(bool byGimmick)
        {
            IsAbsoluteFinish = true;
            Destory(1, byGimmick);
        }
        /// <summary>
        /// Hides the piece at local y 12, clears its per-life flags and power type, and destroys
        /// the GameObject without taking it off PieceManager's list.
        /// </summary>
        public void RemoveNoDestroy()
        {
            transform.localPosition = new Vector3(this.Position.x, 12);
            gameObject.SetActive(false);

            IsAnimationFinish = false;
            IsAbsoluteFinish = false;
            AlreadyRemoved = false;
            AlreadyPower = false;
            powerType = PieceManager.PowerType.none;
            Destroy(this.gameObject);
        }
        /// <summary>
        /// Entry point for destroying the piece. byGimmick goes straight to teardown, and heartBomb
        /// pieces only take PowerDamage. Power and gimmick hits are first forwarded to the state
        /// object, and only a dynaPiece that is not yet dead goes on. exprosionBomb pieces stop
        /// once marked dead, and initiatingBomb pieces stay on the list while their countdown runs.
        /// </summary>
        public override void Destory(bool special = false, bool gimmick = false, bool power = false, bool byGimmick = false)
        {
            if (byGimmick)
            {
                destroyPieceFinish(byGimmick);
                return;
            }
            if (State == PieceManager.PieceState.heartBomb)
            {
                PowerDamage();
                return;
            }

            if (power)
            {
                PowerDamage();
            }

            if (gimmick)
            {
                GimmickDamage();
            }
            if (State != PieceManager.PieceState.dynaPiece)
            {
                return;
            }
            if (Dead || Dead2)
            {
                return;
            }
            Dead = true;
            IsAbsoluteFinish = true;

            if (powerType == PieceManager.PowerType.exprosionBomb)
            {
                return;
            }
            if (powerType != PieceManager.PowerType.initiatingBomb)
            {
                if (!AlreadyRemoved)
                    PieceManager.RemoveFromList(this);
                AlreadyRemoved = true;
            }

            if (byGimmick)
            {
                Destory(1, byGimmick);
                return;
            }
            if (State == PieceManager.PieceState.dynaPiece)
            {

                //SEが次のピースの消し音に聞こえるので
                AudioManager.PlaySoundEffect(AudioManager.GameSe.pieceMatch);
                if (powerType == PieceManager.PowerType.initiatingBomb)
                {
                    PieceManager.action.DelayNoMove = 2;
                }
                else
                {
                    PieceManager.action.DelayNoMove = 0.6f;
                }
                // Rainbow pieces skip the scoring sequence and go straight to teardown through the
                // int overload.
                if (powerType == PieceManager.PowerType.rainbow)
                {
                    Destory(1);
                    return;
                }
                StartCoroutine(destoryProcess(special, gimmick, power, byGimmick));
            }
        }
        /// <summary>
        /// Logs and ignores inactive pieces; noRemove is passed on as byGimmick, which only skips
        /// fix gimmick damage during teardown.
        /// </summary>
        public override void Destory(int gimmickPiece, bool noRemove = false)
        {
            if (gameObject.activeSelf == false)
            {
                Debug.LogError("Inactive," + position.x + "," + position.y);
                return;
            }
            StartCoroutine(destoryProcess(1, noRemove));
        }
        public override void StartMove()
        {
            myCollider.enabled = false;
        }

        /// <summary>
        /// Called when a fall ends. IsDoubleRakka marks a fall that was restarted while another was
        /// still animating, so only the last landing bounces, plays a sound and checks rules. The
        /// int Random.Range(0, 3) gives 0, 1 or 2, picking one of three landing sounds.
        /// </summary>
        public override void FinishMove()
        {
            curGimmickPiece.Position = Position;
            if (IsDoubleRakka)
            {
                IsDoubleRakka = false;
                return;
            }
            IsAnimationFinish = false;
            if (State != PieceManager.PieceState.heartBomb && State != PieceManager.PieceState.dyna)
            {
                curGimmickPiece.StartBounceAnimation();
            }

            int i = UnityEngine.Random.Range(0, 3);
            AudioManager.GameSe pieceDrop = AudioManager.GameSe.landing;
            switch (i)
            {
                case 0: break;
                case 1:
                    pieceDrop = AudioManager.GameSe.landing2;
                    break;
                case 2:
                    pieceDrop = AudioManager.GameSe.landing3;
                    break;
            }
            AudioManager.PlaySoundEffect(pieceDrop);
            // Key pieces check on every landing whether they stopped on a capsule hole.
            if (State == PieceManager.PieceState.key)
            {
                StartCoroutine(KeyMove());
            }
            ruleChecker();
        }

        public override void KeyCheck()
        {
            curGimmickPiece.Position = Position;
            StartCoroutine(KeyMove());
        }
        /// <summary>
        /// Acts only when the fix gimmick at the piece's cell is a capsuleHole and the key has not
        /// left yet; GoTarget is set after the 0.1 second wait. In piece-clearing stages, for each
        /// target with this ID the piece leaves the list, moves 2 units along -z, flies to the
        /// target over 0.7 seconds while scaling to 0.7, and calls DropPiece(0.42f).
        /// </summary>
        private IEnumerator KeyMove()
        {
            FixGimmick fix = GimmickManager.fixGimmicks[(int)Position.x * Grid.Width + (int)Position.y];
            if (fix.state == GimmickManager.FixGimmickState.capsuleHole)
            {
                Debug.Log("moveするよ！！");
                if (GoTarget == false)
                {
                    IsAbsoluteFinish = true;
                    yield return new WaitForSeconds(0.1f);
                    SkillAction();
                    GoTarget = true;
                    if (GameManager.action._clearType == GameManager.ClearType.PIECE)
                    {
                        for (int i = 0; i < GameManager.action.TargetScores.Length; i++)
                        {
                            if (ID == GameManager.action.TargetScores[i].targetID)
                            {
                                if (!AlreadyRemoved)
                                    PieceManager.RemoveFromList(this);
                                AlreadyRemoved = true;
                                targetScore = GameManager.action.TargetScores[i];
                                this.gameObject.transform.position += new Vector3(0, 0, -2);
                                gameObject.transform.DOMoveX(targetScore.TargetPos().x, 0.7f).SetEase(Ease.InOutCubic);
                                gameObject.transform.DOMoveY(targetScore.TargetPos().y, 0.7f).SetEase(Ease.InOutCubic).OnComplete(CallAutoDestroyKey);
                                gameObject.transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.7f);
                                PieceManager.action.DropPiece(0.42f);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs when the flight ends. It counts keyLimit up and the target down, tears the piece
        /// down, calls DropPiece again, and sets keyOver once the target's disappearVal is zero or
        /// below.
        /// </summary>
        void CallAutoDestroyKey()
        {
            Debug.Log("Target---");
            PieceManager.keyLimit += 1;
            targetScore.SubstructVal();
            Destory(1);
            PieceManager.action.DropPiece(0.42f);
            if(targetScore.disappearVal <= 0)
            {
                PieceManager.keyOver = true;
            }
        }


        public override void RuleCheck()
        {
            ruleChecker();
        }

        /// <summary>
        /// An inactive piece is only taken off the list. If the fall path ends elsewhere, PieceMap
        /// is updated at once (old cell to null, new cell to this) before the animation runs. If
        /// the piece is already at its cell in PieceMap but its localPosition lags, it just slides
        /// there.
        /// </summary>
        public override void PieceDrop()
        {
            if (gameObject.activeSelf == false)
            {
                Debug.LogError("バグx" + position.x);
                Debug.Log("バグy" + position.y);
                gameObject.SetActive(false);
                myCollider.enabled = false;
                PieceManager.RemoveFromList(this);
                return;
            }
            moveListPos = findNewListPosition(); //これで落下途中が見つかる
            Vector2 noDrop = (Vector2)transform.localPosition;

            //ほかのピースが上に乗っていないか確認
            if (moveListPos[moveListPos.Count - 1] != Position)
            {
                // A second fall that starts mid-animation sets IsDoubleRakka, so the earlier
                // landing's FinishMove skips its effects.
                if (IsAnimationFinish)
                {
                    IsDoubleRakka = true;
                }
                AlreadyPower = false;
                PieceManager.PieceMap[(int)Position.x * Grid.Width + (int)Position.y] = null;
                PieceManager.PieceMap[(int)moveListPos[moveListPos.Count - 1].x * Grid.Width + (int)moveListPos[moveListPos.Count - 1].y] = this;

                Position = moveListPos[moveListPos.Count - 1];
                curGimmickPiece.Position = Position;

                //アニメーションを挟むことだと思うが、これアニメーションをスキップするとバグる
                if (!IsAnimationFinish)
                {
                    // The speed ramp starts only on the first fall of a run; while
                    // IsAnimationFinish is true it is not restarted.
                    StartCoroutine(IncreaseSpeed(0.3f)); //動き始めは遅くしている。
                }
                IsAnimationFinish = true;
                StopCoroutine("moveFromList");
                StartCoroutine(Common.moveFromList(this, moveListPos, 0.1f));
                
            }
            else if (noDrop != Position)
            {
                if (IsAnimationFinish)
                {
                    IsDoubleRakka = true;
                }
                AlreadyPower = false;
                if (!IsAnimationFinish)
                {
                    StartCoroutine(IncreaseSpeed(0.3f)); //動き始めは遅くしている。
                }
                IsAnimationFinish = true;
                StopCoroutine("moveFromLocal");
                StartCoroutine(Common.moveFromLocal(this, this.Position, 0.1f));
            }
        }

        //落下途中を見つける(最上から見るので、デカいｙから見ているので最初に見つけた場所になければ、またその上を探すということであっている。(下はまだ見つからない場所なので、そこばかりを見ているわけではない))
        List<Vector2> findNewListPosition()
        {

            // listTmp is cleared, refilled and returned as the same object on every call, so a
            // returned path holds only until the next call. The path starts at the current cell
            // and drops one row per step, trying straight below, then the right diagonal, then the
            // left, and ends at the first row where IsNextDrop allows none. For example, from (4,
            // 6), if (4, 5) passes and at row 4 only (5, 4) passes, the path is (4, 6), (4, 5),
            // (5, 4) and continues from column 5.
            listTmp.Clear();    //リストの初期化

            int column, row;
            //今現在の位置
            var pos = Position;
            column = (int)pos.x;
            row = (int)Position.y - 1;
            //最初に現在位置を加える
            listTmp.Add(Position);

            //マップの一番下まで行うとき
            for (; row >= 0; row--)
            {
                //自分の中心の下を探す
                if (PieceManager.IsNextDrop(column, row, true))
                {
                    listTmp.Add(new Vector2(column, row));
                }
                else if (PieceManager.IsNextDrop(column + 1, row, false) && PieceManager.IsDiagonal(false, column, row))
                {
                    // The column changes here, so later rows are searched below the new column.
                    column++;
                    listTmp.Add(new Vector2(column, row));
                }
                else if (PieceManager.IsNextDrop(column - 1, row, false) && PieceManager.IsDiagonal(true, column, row))
                {
                    column--;
                    listTmp.Add(new Vector2(column, row));
                }
                else
                {
                    return listTmp;
                }
            }

            return listTmp;
        }
        /// <summary>
        /// Clearing IsAnimationFinish makes the next fall start with the slow speed ramp again.
        /// </summary>
        public override void EndOfTurn()
        {
            IsAnimationFinish = false;
            curGimmickPiece.Position = Position;
            curGimmickPiece.EndOfTurn();
        }
        public override void BeginOfTurn()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.BeginOfTurn();
        }

        /// <summary>
        /// Only syncs the position; the state object is not called.
        /// </summary>
        public override void Attack()
        {

            curGimmickPiece.Position = Position;
        }
        public override void MatchDamage(int x, int y)
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.MatchDamage(x, y);
        }
        public override void Damage(int x, int y)
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.Damage(x, y);
        }
        public override void PowerDamage()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.PowerDamage();
        }
        public override void SkillAction()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.SkillAction();
        }
        /// <summary>
        /// Does nothing for this piece; state changes go through ChangeState.
        /// </summary>
        public override void DynaChange(int state, int type)
        {
            return;
        }

        public override void SkillDamage()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.SkillDamage();
        }
        public override void SkillDelete()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.SkillDelete();
        }
        /// <summary>
        /// Always forwards 0, whatever num is passed.
        /// </summary>
        public override void SkillWait(int num)
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.SkillWait(0);
        }
        public override void GimmickDamage()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.GimmickDamage();
        }
        public override void ReturnHp()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.ReturnHp();
        }

        public override void ChangeStatus()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.ChangeStatus();
        }
        public override void CheckedAnimation()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.CheckedAnimation();
        }
        public override void CheckedAnimationStop()
        {
            curGimmickPiece.Position = Position;
            curGimmickPiece.CheckedAnimationStop();
        }


    }
    /// <summary>
    /// Base for the prefab-side behaviour of a GimmickPiece. Each subclass's Init receives the
    /// piece's transform, board position, type and acquisition value, and returns the object the
    /// piece stores.
    /// </summary>
    public abstract class GimmickPieceState : PieceStateParent
    { 
        [SerializeField]
        protected Sprite[] sprites;

        /// <summary>
        /// Filled by LoadSECo in the order of its file names.
        /// </summary>
        protected AudioClip[] gimmickSE;

        public abstract GimmickPieceState Init(Transform parent, Vector2 pos, int type, int num);


        public void SetAudioSourceMixer()
        {
            multi.GameAudioManager.SetAudioSource(ref this.audioSource, multi.GameAudioType.SE);
        }
		/// <summary>
		/// Loads each clip synchronously from Resources under Audio/se/ and yields once per clip,
		/// so loading spreads over frames. Each clip is stored at the same index, and that index is
		/// reported to loadFinish. gimmickName is not read.
		/// </summary>
		public IEnumerator LoadSECo(string gimmickName, string[] filename, UnityAction<int> loadFinish)
        {
            gimmickSE = new AudioClip[filename.Length];
            for (int i = 0; i < filename.Length; i++)
            {
                AudioClip audio = (AudioClip)Resources.Load("Audio/se/" + filename[i], typeof(AudioClip));
                yield return audio;
                gimmickSE[i] = audio;
                loadFinish(i);
            }
		}
		/// <summary>
		/// Reads an asset bundle named filename from the game's cache path, loads the clip named
		/// filename plus .mp3 from it, and unloads the bundle while keeping loaded assets. The
		/// clip, or null on failure, is the coroutine's last yielded value.
		/// </summary>
		private IEnumerator LoadSE(string filename, string gimmickName = "")
        {
            AudioClip se = null;
			using (WWW www = new WWW("file://" + multi.SceneDataManager.Instance.GameData.CachePath + filename))
			{
				yield return www;
				var bundle = www.assetBundle;
				if (bundle != null)
				{
					se = bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3",filename));
					bundle.Unload(false);
					Debug.Log("<color=\"green\">"+gimmickName+": SE Load Succeed</color>");
				}
				else
				{
					Debug.LogError(gimmickName+": SE Load Failed :" + filename);
				}
				yield return se;
			}
		}
    }
}
