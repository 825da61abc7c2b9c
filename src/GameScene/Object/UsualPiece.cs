/*
 * A grid piece that lives in a pool and hands its per-state behavior to the CurPieceState entry
 * chosen by the integer state. Init rebuilds a pooled piece from JSON. Each ChangeState overload
 * retires the current state entry, initializes the new one and asks PieceManager to drop pieces.
 * Destory starts destoryProcess, which scores, damages the cell's fixed gimmick, fires any power
 * and ends in PieceRemove, returning the piece to PieceManager.action.PieceBox. PieceDrop walks a
 * fall path from findNewListPosition and updates PieceMap before the move animation runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using GameScene.Utility;
using GameScene.Manager;
using multi;

namespace GameScene.Object
{
    public class UsualPiece : Piece {
        /// <summary>
        /// Per-state behavior objects indexed by the integer state; every delegating call reads
        /// CurPieceState[state], so state must stay a valid index.
        /// </summary>
        [SerializeField] protected UsualPieceState[] CurPieceState;
        /// <summary>
        /// Set once destoryProcess begins or a bomb or arrow removal starts; a second
        /// destoryProcess run exits at once and Destory returns early.
        /// </summary>
        bool Dead2;
        /// <summary>
        /// Guards RemoveFromList in the destroy paths so it runs once per removal; PieceRemove
        /// clears it again for the piece's next use.
        /// </summary>
        bool AlreadyRemoved;
        /// <summary>
        /// Target entry matched by ID when the clear type is PIECE; the fly-to-target tween reads
        /// it and decrements it on arrival.
        /// </summary>
        GameManager.TargetScore targetScore;
        /// <summary>
        /// Limits DestroyFixGimmick to one run between Init calls; PieceRemove does not clear it.
        /// </summary>
        bool fixDes;
        /// <summary>
        /// Set when destruction or regrouping begins; Destory returns early while this or Dead2 is
        /// set, and only Init clears both.
        /// </summary>
        bool Dead;
        /// <summary>
        /// Caches the collider, the animation and the manager singletons into inherited fields.
        /// </summary>
        void Start () {
            // Components
            myCollider = GetComponent<Collider2D>();
            myAnim = GetComponent<Animation>();

            // Manager
            grid = GridManager.create;
            particle = ParticleSpawnerManager.particle;
        }

        /// <summary>
        /// Rebuilds a piece taken from the pool. Dead, Dead2 and fixDes stay set after PieceRemove
        /// and are cleared only here, so a pooled piece must pass through Init before it can be
        /// destroyed again.
        /// </summary>
        public override Piece Init(Vector2 piecePos, Transform parent, Vector2 localPosition,
                                                   SimpleJSON.JSONNode data)
        {
            AlreadyPower = false;
            Dead = false;
            Dead2 = false;

            gameObject.SetActive (true);

            position = piecePos;

            ID = data ["id"].AsInt;
            type = data ["type"].AsInt;
            state = data ["state"].AsInt;
            Acquisition = data["acquisition"].AsInt;
            // state is already assigned, so the int overload deletes and then reinitializes that
            // same state entry with acquisition as num, and it also triggers a drop pass.
            ChangeState(state, type, Acquisition);

            fixDes = false;

            IsDestory = false;
            IsAnimationFinish = false;
            IsAbsoluteFinish = false;
            IsDoubleRakka = false; 
            IsLinckedPiece = false;
            IsLincked = false;
            IsPowerAction = false;
            Istandart = false;
            IsWaiting = false;
            enabled = true;
            AlreadyRemoved = false;

            transform.localScale = Vector3.one;
            transform.SetParent (parent, false);
            transform.localPosition = localPosition;
            // Flattened grid index x * Width + y; with a width of 9, cell (2, 3) gives 21.
            // DestroyFixGimmick uses the same formula to find the cell's fixed gimmick.
            positionNum = (int)position.x * Grid.Width + (int)position.y;

            // Clears tweens left on the pooled object from its previous use, such as a shrink or
            // fly-to-target tween.
            DOTween.Kill (gameObject, false);

            // Numeric state 3 marks a linked piece; ChangeState with eviBomb also forces this
            // index.
            if (state == 3) {
                IsLinckedPiece = true;
            }
            if (State == PieceManager.PieceState.sle) {
                myCollider.enabled = false;
            }else {
                myCollider.enabled = true;
            }
            // Power type is derived only for states below 5; other states keep the previous
            // powerType, which is none after PieceRemove.
            if (state < 5) {
				powerType = PieceManager.action.GetPowerTypeFromState(State);
            }
            return this;
        }
        /// <summary>
        /// When the piece is already inactive, this only keeps the collider off; otherwise
        /// reGroupProcess moves the piece to pos and then destroys it.
        /// </summary>
        public override void ReGroup(Vector2 pos) {
            if (!gameObject.activeSelf) {
                Debug.Log ("Regroup");
                gameObject.SetActive (false);
                myCollider.enabled = false;
                return;
            }
            IsAbsoluteFinish = true;
            StopCoroutine ("reGroup");
            StartCoroutine (reGroupProcess(pos));
        }
        public override void SetBackAnimation(Vector2 pos) {
            CurPieceState [state].StartBackAnimation (pos, Position);
        }
        /// <summary>
        /// Works like the enum overload, but with eviBomb the stored index becomes 3 after the
        /// requested state was initialized, so later calls go to CurPieceState[3].
        /// </summary>
        public override void ChangeState(PieceManager.PieceState state, int type, int num, bool eviBomb) {
            if (state == PieceManager.PieceState.sle) {
                myCollider.enabled = false;
            } else {
                myCollider.enabled = true;
            }
            // The old entry must be retired before state is overwritten, because after the
            // assignment the old index is lost.
            CurPieceState[this.state].DeleteState ();

            this.state = (int)state;
            this.type = type;
            CurPieceState [this.state].Init (position, type, num);

            if (eviBomb) {
                this.state = 3;
            }
            IsAnimationFinish = false;
            PieceManager.action.DropPiece ();
        }
        /// <summary>
        /// Integer form used by Init; here state 6 turns the collider off, where the enum overloads
        /// test for sle.
        /// </summary>
        public override void ChangeState(int state, int type, int num) {
            if (state == 6) {
                myCollider.enabled = false;
            } else {
                myCollider.enabled = true;
            }
            CurPieceState [this.state].DeleteState ();

            this.state = state;
            this.type = type;
            CurPieceState [state].Init (position, type, num);
            IsAnimationFinish = false;
            PieceManager.action.DropPiece ();
        }
        public override  void ChangeState(PieceManager.PieceState state, int type, int num) {
            if (state == PieceManager.PieceState.sle) {
                myCollider.enabled = false;
            } else {
                myCollider.enabled = true;
            }
            CurPieceState[this.state].DeleteState ();

            this.state = (int)state;
            this.type = type;
            CurPieceState [this.state].Init (position, type, num);
            IsAnimationFinish = false;
            PieceManager.action.DropPiece ();
        }

        public override  void ChangeState(PieceManager.PieceState state, PieceManager.PieceType type, int num) {
            if (state == PieceManager.PieceState.sle) {
                myCollider.enabled = false;
            } else {
                myCollider.enabled = true;
            }
            CurPieceState[this.state].DeleteState ();

            this.state = (int)state;
            this.type = (int)type;
            CurPieceState [this.state].Init (position, this.type, num);
            IsAnimationFinish = false;
            PieceManager.action.DropPiece ();
        }
        /// <summary>
        /// Keeps the current type and changes only the state.
        /// </summary>
        public override  void ChangeState(PieceManager.PieceState state, int num) {
            if (state == PieceManager.PieceState.sle) {
                myCollider.enabled = false;
            } else {
                myCollider.enabled = true;
            }
            CurPieceState[this.state].DeleteState ();

            this.state = (int)state;
            CurPieceState [this.state].Init (position, type, num);
            IsAnimationFinish = false;
            PieceManager.action.DropPiece ();
        }

        /// <summary>
        /// Keeps the current state and reinitializes its entry with a new type; the collider check
        /// reads the current state through State.
        /// </summary>
        public override  void ChangeState(PieceManager.PieceType type, int num) {
			if (State == PieceManager.PieceState.sle) {
                myCollider.enabled = false;
            } else {
                myCollider.enabled = true;
            }
            CurPieceState[state].DeleteState ();

            this.type = (int)type;
			CurPieceState [state].Init (position, this.type, num);
            IsAnimationFinish = false;
            PieceManager.action.DropPiece ();
        }
        /// <summary>
        /// -2 means keep the current ID. The pulse shrinks to 0.6 in 0.05 s, then doLoopAnimation
        /// yoyos to 1.2 over three 0.15 s legs, ending at 1.2. doWhenFinshed then eases back to 1,
        /// about 0.55 s in all.
        /// </summary>
        public override void ChangeID(int newID = -2) {
            if (newID != -2) {
                ID = newID;
            }
			transform.DOScale (new Vector3 (0.6f, 0.6f, 0.6f), 0.05f).OnComplete (doLoopAnimation);
        }

        void doLoopAnimation() {
            transform.DOScale (new Vector3 (1.2f, 1.2f, 1.2f), 0.15f).SetLoops (3, LoopType.Yoyo).OnComplete (doWhenFinshed);
        }

        void doWhenFinshed() {
            transform.DOScale (new Vector3 (1f, 1f, 1f), 0.05f);
        }

        /// <summary>
        /// Marks Dead and waits 0.185 s. It then leaves the piece list once, moves to pos over
        /// DELAY through Util.MoveTo and runs the normal destroy sequence.
        /// </summary>
        IEnumerator reGroupProcess(Vector2 pos) {
            Dead = true;
            yield return new WaitForSeconds (0.185f);
            if (!AlreadyRemoved) {
                PieceManager.RemoveFromList (this);
            }
            AlreadyRemoved = true;
            Util.MoveTo (this.gameObject, myAnim, pos, DELAY);
            StartCoroutine (destoryProcess ());
        }

        /// <summary>
        /// Main destroy sequence, started by Destory and reGroupProcess; Dead2 makes it run once
        /// per life.
        /// </summary>
        IEnumerator destoryProcess(bool special = false, bool gimmick = false, bool power = false, bool byGimmick = false) {
            if (Dead2) {
                yield break;
            }
            Dead2 = true;
            IsAbsoluteFinish = true;
            positionNum = (int)position.x * Grid.Width + (int)position.y;
            // A removal caused by a gimmick skips scoring, power and effects and goes straight to
            // the pool.
            if (byGimmick) {
                PieceRemove (byGimmick);
                yield break;
            }
            // Grid objects under the cell take damage only from plain or special matches, not from
            // gimmick or power destruction.
            if (!gimmick && !power) {
                GridManager.GridObjDamage ((int)Position.x, (int)Position.y, Type);
            }
            // Score per flag: plain 60, gimmick 80, power 100. Power is assigned last, so it wins
            // when both are set, and a special-only match sets no score here.
            if (!special && !gimmick && !power) {
				GameManager.action.PuzzleScore = 60;
            }
            if (gimmick) {
				GameManager.action.PuzzleScore = 80;
            }
            if (power) {
                GameManager.action.PuzzleScore = 100;
            }
            
            // Runs before the DELAY wait, so the fixed gimmick under the cell is hit even when the
            // piece is later redirected to a bomb or a target.
            DestroyFixGimmick ();
            yield return new WaitForSeconds (DELAY);
            // Rainbow fires with a random piece type from 0 to 5, since int Random.Range excludes
            // 6; other powers use this piece's own type.
            if (powerType == PieceManager.PowerType.rainbow && !IsPowerAction) {
                IsPowerAction = true;
                myCollider.enabled = false;
				PieceManager.action.PowerProcess (powerType, Position, (PieceManager.PieceType)Random.Range(0, 6), false);
            } else if (powerType > 0) {
                IsPowerAction = true;
                myCollider.enabled = false;
				PieceManager.action.PowerProcess (powerType, Position, Type, false);
            }
            // まだ効果が終わっていないときの合図を送る
			PieceManager.action.Delay = 1;
            yield return new WaitForEndOfFrame ();
            // An initiating bomb does not shrink away; it hands over to the fuse sequence in
            // boomDestoryProcess.
            if (powerType == PieceManager.PowerType.initiatingBomb) {
                StartCoroutine(boomDestoryProcess (special));
                yield break;
            }
			PieceManager.action.InstantiateParticleTest (new Vector2 (position.x, position.y), 49, -5);
			// In PIECE clear mode, a piece whose ID matches a target flies to that target's
			// counter instead of shrinking; the first matching target wins.
			if (GameManager.action._clearType == GameManager.ClearType.PIECE){
				for (int i = 0; i < GameManager.action.TargetScores.Length; i++) {
					if (this.ID == GameManager.action.TargetScores [i].targetID) {
						targetScore = GameManager.action.TargetScores [i];
						moveTargetPiece ();
						yield break;
					}
				}

			}
			// Arrow pieces play their final arrow action and shrink after a 0.7 s wait; all other
			// pieces shrink over 0.3 s and then return to the pool.
			if (powerType == PieceManager.PowerType.arrowHorizontal || powerType == PieceManager.PowerType.arrowVertical) {
                CurPieceState[state].FinalArrowAction ();
                StartCoroutine(arrowFinish());
            } else {
				this.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutCubic).OnComplete(PieceRemove);
            }
        }
        IEnumerator arrowFinish() {
            yield return new WaitForSeconds(0.7f);
			this.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutCubic).OnComplete(PieceRemove);
        }

        void destroyPieceFinish() {
            PieceRemove ();
        }

		/// <summary>
		/// Shifts the piece 2 units along negative z, moves X and Y to the target over 1 s while
		/// scaling to 0.7, and finishes when the Y tween completes.
		/// </summary>
		private void moveTargetPiece(){
			this.gameObject.transform.position += new Vector3 (0, 0, -2);
			this.gameObject.transform.DOMoveX (targetScore.TargetPos ().x, 1f).SetEase (Ease.InOutCubic);
			this.gameObject.transform.DOMoveY (targetScore.TargetPos ().y, 1f).SetEase (Ease.InOutCubic).OnComplete(destroyTargetPiece);
			this.gameObject.transform.DOScale (new Vector3(0.7f,0.7f,0.7f), 1f);
		}
		/// <summary>
		/// Decrements the target's count before pooling the piece.
		/// </summary>
		private void destroyTargetPiece(){
			targetScore.SubstructVal ();
			PieceRemove ();
		}
        /// <summary>
        /// Bomb path: setting both flags keeps Destory and destoryProcess from running again; an
        /// inactive piece only gets the flags.
        /// </summary>
        public override void FinishBoomDestory(bool special = false) {
            Dead = true;
            Dead2 = true;

            if (gameObject.activeSelf) {
                StartCoroutine(boomDestoryProcess(special));
            }
        }
        /// <summary>
        /// Switching powerType to exprosionBomb makes Destory return early during the 1.5 s fuse;
        /// afterwards the blast runs, and 0.1 s later the piece is pooled.
        /// </summary>
        IEnumerator boomDestoryProcess(bool special = false) {
            IsAbsoluteFinish = true;
            powerType = PieceManager.PowerType.exprosionBomb;
            myCollider.enabled = false;
            CurPieceState[state].FinalBombAction();
            yield return new WaitForSeconds (1.5f);
			PieceManager.action.PowerProcess (PieceManager.PowerType.exprosionBomb, Position, Type, special);
            yield return new WaitForSeconds(0.1f);
            PieceRemove();
        }

        /// <summary>
        /// Blocks the other destroy paths and pools the piece as soon as the coroutine starts; an
        /// inactive piece only gets the flags.
        /// </summary>
        public override void ArrowDestroy() {
            Dead = true;
            Dead2 = true;
            IsAbsoluteFinish = true;
            if (gameObject.activeSelf) {
                StartCoroutine(arrowDestoryProcess());
            }
        }

        IEnumerator arrowDestoryProcess() {
            PieceRemove();
            yield return null ;
        }

        /// <summary>
        /// Returns the piece to the pool: retires the state entry, leaves the piece list once,
        /// kills tweens on the state object and the piece, parks it at local y 12 in its column and
        /// deactivates it.
        /// </summary>
        void PieceRemove() {
            PieceRemove (false);
        }

        void PieceRemove(bool byGimmick) {
            IsAbsoluteFinish = true;
            // A removal caused by a gimmick skips damaging the fixed gimmick.
            if (!byGimmick) {
                DestroyFixGimmick();
            }

            CurPieceState[state].DeleteState();
            if (!AlreadyRemoved) {
                PieceManager.RemoveFromList (this);
            }
            AlreadyRemoved = true;
            DOTween.Kill (CurPieceState[state], false);
            DOTween.Kill (gameObject, false);
            PieceManager.action.PieceBox.Add(this);
            transform.localPosition = new Vector3(Position.x, 12);
            gameObject.SetActive(false);
            // Flags are cleared for reuse, but Dead, Dead2 and fixDes stay set until Init.
            IsAnimationFinish = false;
            IsAbsoluteFinish = false;
            AlreadyRemoved = false;
            AlreadyPower = false;
			powerType = PieceManager.PowerType.none;
        }
        /// <summary>
        /// Pools the piece without retiring its state entry, leaving the piece list or killing
        /// tweens; callers must handle those steps themselves.
        /// </summary>
        public void RemoveNoDestroy() {
            PieceManager.action.PieceBox.Add(this);
            transform.localPosition = new Vector3(Position.x, 12);
            gameObject.SetActive(false);
            IsAnimationFinish = false;
            IsAbsoluteFinish = false;
            AlreadyRemoved = false;
            AlreadyPower = false;
			powerType = PieceManager.PowerType.none;
        }

        /// <summary>
        /// Runs once per life through fixDes and never for rainbow pieces. A pieceBoard gimmick is
        /// hit only when its Type equals this piece's type, while a board gimmick is hit by any
        /// piece.
        /// </summary>
        void DestroyFixGimmick() {
            if (fixDes) {
                return;
            }
            fixDes = true;
            if (powerType != PieceManager.PowerType.rainbow) {
                positionNum = (int)position.x * Grid.Width + (int)position.y;
                var fix = GimmickManager.fixGimmicks[positionNum];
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

        /// <summary>
        /// Entry point for destroying a piece. The first call sets Dead, so repeated calls return
        /// early, and byGimmick sends the piece to the pool at once.
        /// </summary>
        public override void Destory(bool special = false, bool gimmick = false, bool power = false, bool byGimmick = false) {
            if (Dead || Dead2) {
                return;
            }
            Dead = true;
            IsAbsoluteFinish = true;

            if (byGimmick) {
                PieceRemove(byGimmick);
                return;
            }
            // An exploding bomb is already in its fuse sequence, so this call only sets the flags.
            if (powerType == PieceManager.PowerType.exprosionBomb) {
                return;
            }

            // An initiating bomb stays in the piece list while its bomb sequence runs; every other
            // piece leaves the list now.
            if (powerType != PieceManager.PowerType.initiatingBomb) {
                if (!AlreadyRemoved) {
                    PieceManager.RemoveFromList (this);
                }
                AlreadyRemoved = true;
            }
            // An inactive piece cannot run coroutines, so it is only taken off the list and left
            // disabled.
            if (!gameObject.activeSelf)
            {
                Debug.LogError("バグ" + position);
                gameObject.SetActive(false);
                myCollider.enabled = false;
                PieceManager.RemoveFromList (this);
                AlreadyRemoved = true;
                return;
            }
            AudioManager.PlaySoundEffect(AudioManager.GameSe.pieceMatch, 1f);
            StartCoroutine (destoryProcess (special, gimmick, power));
            // DelayNoMove is held at 2 s for an initiating bomb and at 0.6 s otherwise.
            if (powerType == PieceManager.PowerType.initiatingBomb) {
				PieceManager.action.DelayNoMove = 2f;
            } else {
                PieceManager.action.DelayNoMove = 0.6f;
            }
        }

        public override void StartMove() {
            myCollider.enabled = false;
        }

        /// <summary>
        /// IsDoubleRakka means a newer drop started mid-fall, so this landing is skipped once and
        /// the flag is cleared.
        /// </summary>
        public override void FinishMove() {
            if (IsDoubleRakka) {
                IsDoubleRakka = false;
                return;
            }
            CurPieceState[state].StartBounceAnimation ();
            IsAnimationFinish = false;
            // Random.Range(0, 3) gives 0, 1 or 2; 0 keeps the first landing sound.
            int num = Random.Range(0, 3);
            var no = AudioManager.GameSe.landing;
            switch (num) {
                case 1:
                    no = AudioManager.GameSe.landing2;
                    break;
                case 2:
                    no = AudioManager.GameSe.landing3;
                    break;
            }
            AudioManager.PlaySoundEffect(no, 1f);
            ruleChecker ();
        }

        public override void RuleCheck() {
            ruleChecker ();
        }

        /// <summary>
        /// Moves the piece to the end of its fall path. If the path ends off the current cell,
        /// PieceMap and Position are updated at once and moveFromList animates along the path. If
        /// only the local position lags behind the grid position, moveFromLocal pulls the piece
        /// into place.
        /// </summary>
        public override void PieceDrop() {
            if (!gameObject.activeSelf) {
                Debug.LogError("バグx" + position.x);
                Debug.Log("バグy" + position.y);
                gameObject.SetActive (false);
                myCollider.enabled = false;
                PieceManager.RemoveFromList (this);
                return;
            }
            moveListPos = findNewListPosition ();
            Vector2 placePos = transform.localPosition;
            // Example: a piece at (2, 5) with (2, 4) and (2, 3) open, and nothing open below (2,
            // 3), gets the path (2,5), (2,4), (2,3) and ends at (2, 3).
            if (moveListPos [moveListPos.Count - 1] != Position) {
                // A piece already moving this turn is flagged so that its pending FinishMove is
                // skipped.
                if (IsAnimationFinish || IsDoubleRakka) {
                    IsDoubleRakka = true;
                }
                PieceManager.PieceMap [(int)Position.x * Grid.Width + (int)Position.y] = null;
                PieceManager.PieceMap[(int)moveListPos[moveListPos.Count - 1].x * Grid.Width
                    + (int)moveListPos[moveListPos.Count - 1].y] = this;
                    Position = moveListPos[moveListPos.Count - 1];
                AlreadyPower = false;
                // Only the first move of a turn starts IncreaseSpeed; EndOfTurn clears
                // IsAnimationFinish.
                if (!IsAnimationFinish) {
                    StartCoroutine(IncreaseSpeed(0.3f));
                }
                IsAnimationFinish = true;

                StopCoroutine ("moveFromList");
                StartCoroutine (Common.moveFromList (this, moveListPos, 0.1f));
            } else if (placePos != Position) {
                if (IsAnimationFinish) {
                    IsDoubleRakka = true;
                }
                AlreadyPower = false;
                if (!IsAnimationFinish) {
                    StartCoroutine(IncreaseSpeed(0.3f));
                }
                IsAnimationFinish = true;
                StopCoroutine ("moveFromLocal");
                StartCoroutine (Common.moveFromLocal (this, Position, 0.1f));
            }
        }

        /// <summary>
        /// Builds the fall path in the shared listTmp, which the next call overwrites; the current
        /// position is the first entry. Each row down tries straight below, then down-right, then
        /// down-left, and the path stops at the first row where none is open.
        /// </summary>
        List<Vector2> findNewListPosition() {
            listTmp.Clear ();
            int x, y;
            x = (int)Position.x;
            y = (int)Position.y- 1;
            listTmp.Add (Position);
            for (; y >= 0; y--) {
				if (PieceManager.IsNextDrop (x, y, true)) {
                    listTmp.Add(new Vector2 (x, y));
					} else if (PieceManager.IsNextDrop(x + 1, y, false) && PieceManager.IsDiagonal(false, x, y)) {
                    x++;
                    listTmp.Add(new Vector2 (x, y));
					} else if (PieceManager.IsNextDrop(x - 1, y, false) && PieceManager.IsDiagonal(true, x, y)) {
                    x--;
                    listTmp.Add(new Vector2(x, y));
                } else {
                    return listTmp;
                }
            }
            return listTmp;
        }

        public override void Attack() {
            
        }
        public override void MatchDamage(int x, int y) {
            CurPieceState [state].MatchDamage (x, y);
        }
        public override void PowerDamage() {
            CurPieceState [state].PowerDamage ();
        }

        public override void SkillDamage() {
            CurPieceState [state].SkillDamage ();
        }

        public override void GimmickDamage() {
            // The state object gets the current grid position before gimmick damage, wake-up and
            // turn events, since it keeps its own copy.
            CurPieceState [state].Position = position;
            CurPieceState [state].GimmickDamage ();

        }
        public override void DynaChange(int state, int type) {
        }
        /// <summary>
        /// After 0.41 s the piece reverts to the normal state with num 0; an inactive piece skips
        /// the revert.
        /// </summary>
        public override void WakeUpAction(Vector2 pos) {
            CurPieceState [state].Position = position;
            CurPieceState [state].WakeUpAction (pos);
            if (this.gameObject.activeSelf) {
                StartCoroutine (MakeNormal ());
            }
        }
        IEnumerator MakeNormal() {
            yield return new WaitForSeconds (0.41f);
            ChangeState (PieceManager.PieceState.normal, type, 0);
        }
        /// <summary>
        /// Clears per-turn flags so that the next turn's first drop starts IncreaseSpeed again.
        /// </summary>
        public override void EndOfTurn() {
            IsAnimationFinish = false;
            AlreadyPower = false;
            CurPieceState [state].Position = position;
            CurPieceState [state].EndOfTurn ();
        }

        public override void BeginOfTurn() {
            CurPieceState [state].Position = position;
            CurPieceState [state].BeginOfTurn ();
        }

        public override void CheckedAnimation() {
            CurPieceState [state].CheckedAnimation ();
        }
        public override void CheckedAnimationStop() {
            CurPieceState [state].CheckedAnimationStop ();
        }

        public override void ChangeOrderInLayer() {
            CurPieceState [state].ChangeOrderInLayer ();
        }
        public override void ResetOrderInLayer() {
            CurPieceState [state].ResetOrderInLayer ();
        }
    }
}
