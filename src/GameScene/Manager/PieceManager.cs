/*
 * Runs the match-three board kept in the static pieceMap, where each cell holds a Piece reference
 * at index x * width + y. A player swap enters RuleChecker, which either animates the pieces back
 * or swaps them and passes both to pieceProcess; that method fires a power combination through
 * PowerProcess or sends each matched line to listProcess, where three pieces are destroyed and
 * four or more become an arrow, bomb or rainbow in PiecePower. Each removal calls DropPiece, whose
 * dropAndSpawn coroutine drops pieces, refills empty cells from each column's spawn cell and calls
 * chekNoMove; that starts a chain of coroutines which waits for piece and gimmick animations to
 * stop before IEcheckNoMove ends the turn. The static StopDrop flag, set by the longer power
 * effects, and the isRun and pieceDropRunning fields decide when a drop may start and when a turn
 * may close. Particle prefabs and a state-to-sprite table are also kept here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using DG.Tweening;
using GameScene.Utility;
using GameScene.Object;
using torretroLib;

namespace GameScene.Manager
{
    /// <summary>
    /// ピースマネージャー
    /// </summary>
    public class PieceManager : Grid
    {
        //ピースの状態enum
        #region enum
        public enum PieceState
        {
            /// <summary>
            /// The numeric order is relied on. RuleChecker treats key through clock as one range,
            /// rainbowDestroyType only clears pieces whose State is at most dyna, and Init keys
            /// sprite arrays 0 to 9 by these values (normal is 0, key is 9). Inserting or
            /// reordering members changes all three.
            /// </summary>
            none = -1,
            normal,
            arrowHorizontal,
            arrowVertical,
            bomb,
            rainbow,
            eviPiece,
            sle,
            dynaPiece,
            dyna,
            key,
            eviBlock,
            dount,
            clock,
            heartBomb,
            heavyBallon,

            /// <summary>
            /// mato has an explicit 68, so it sits above dyna and outside the key-to-clock range,
            /// and adding members before it does not shift it.
            /// </summary>
            mato = 68

        }

        public enum PieceType
        {
            /// <summary>
            /// These values are used as numbers. randomPiece returns Type + 1 as a piece id,
            /// Deletepiece draws a type with Random.Range(0, 6), and rainbowAndBomb casts a random
            /// int back to this enum. The GetTop-style run scanners return an empty list for none.
            /// </summary>
            none = -1,
            aoyama = 0,
            seki,
            natsume,
            imaoji,
            watabe,

            yui
        }

        public enum PowerType
        {
            /// <summary>
            /// A piece's powerType drives pairing in RuleChecker and pieceProcess. The arrow_bomb
            /// and rainbow_* values are only dispatch codes for PowerProcess, and listProcess
            /// abandons any group that holds an exprosionBomb piece.
            /// </summary>
            none = 0,
            initiatingBomb,
            exprosionBomb,
            arrowHorizontal,
            arrowVertical,
            rainbow,
            arrow_bomb,
            rainbow_arrow,
            rainbow_bomb,
            rainbow_rainbow
        }

        #endregion

        /// <summary>
        /// Static handle to the live instance, set in Awake. Static members such as RemoveFromList
        /// and Deletepiece reach instance behaviour (DropPiece, particles) through it, so they need
        /// Awake to have run.
        /// </summary>
        public static PieceManager action;
        /// <summary>
        /// One static flag shared by the power coroutines. While it is true, dropAndSpawn exits
        /// without dropping and WaitForEndofTurn keeps waiting. Each coroutine that sets it clears
        /// it when it ends, so with overlapping effects the first one to finish lets drops resume.
        /// </summary>
        public static bool StopDrop;

        /// <summary>
        /// Wait before the next drop. DropPiece writes it, and dropAndSpawn consumes it and resets
        /// it to 0.
        /// </summary>
        public float Delay;

        public float DelayNoMove;
        /// <summary>
        /// True from the start of dropAndSpawn until just before drop() runs. While it is set,
        /// DropPiece and DropAndSpawn ignore new requests, so calls made during the delay merge
        /// into the pending cycle.
        /// </summary>
        bool isRun = false;
        bool isCheck = false;
        /// <summary>
        /// Per-column count of pieces created by the current spawn() call, used to stack their
        /// start heights. It is allocated with height entries and indexed by x.
        /// </summary>
        int[] h;
        /// <summary>
        /// Tween duration handed to Util.MoveTo for both pieces of an accepted swap.
        /// </summary>
        float swapSpeed;
        /// <summary>
        /// Weight table from which spawn draws the id of each new piece through
        /// ProbabilityCalclator.DetermineFromDict.
        /// </summary>
        public static Dictionary<int, int> dropPiece = new Dictionary<int, int>();


        /// <summary>
        /// GameObject under the current touch in pieceSelect. It is cleared on release, or when its
        /// name does not contain "Piece".
        /// </summary>
        GameObject pointer = null;
        [SerializeField]
        public GameObject numberSkill;
        /// <summary>
        /// Board index x * width + y of the piece last completed in pieceSelect. GetPieceNumber
        /// returns it.
        /// </summary>
        int pieceNumber;
        bool ishold = false;
        /// <summary>
        /// Set by DropPiece when a drop cycle starts and cleared in chekNoMove at the end of that
        /// cycle. The end-of-turn coroutines wait while it is true. A cycle that exits early
        /// because StopDrop is set leaves it true until a later cycle reaches chekNoMove.
        /// </summary>
        public bool pieceDropRunning;
        /// <summary>
        /// Prevents a second WaitForEndofTurn chain from starting. chekNoMove sets it when it
        /// starts the chain, and IEcheckNoMove clears it when the chain finishes.
        /// </summary>
        public bool owariCheck;
        public float SPEED = 0.3f;
        public float ACCELLERATION = 1.123f;
        public float LIMIT = 1.143f;
        public float DELAY = 0.42f;
        bool endOfTurn = false;


        /// <summary>
        /// Prefabs that GenerateMarco spawns for type values 0, 1 and 2.
        /// </summary>
        [SerializeField]
        GameObject Donuts;
        [SerializeField]
        GameObject Clock;
        [SerializeField]
        GameObject Evi;
        [SerializeField]
        public GameObject donutsMovePosition;
        [SerializeField]
        public GameObject eviPosition;



        /// <summary>
        /// Pieces currently in a power state, rebuilt by FindPowerPieces at each turn end.
        /// </summary>
        public static List<Piece> PowerPieceList = new List<Piece>();
        /// <summary>
        /// The states that FindPowerPieces counts as power pieces.
        /// </summary>
        public List<PieceState> PowerPieceStates = new List<PieceState>() { PieceState.arrowHorizontal, PieceState.arrowVertical, PieceState.bomb, PieceState.rainbow };
        /// <summary>
        /// Lookup for GetPowerTypeFromState. The bomb state maps to initiatingBomb, and states not
        /// listed here have no entry.
        /// </summary>
        private Dictionary<PieceState, PowerType> state2Power = new Dictionary<PieceState, PowerType>(){
            { PieceState.arrowHorizontal, PowerType.arrowHorizontal},
            { PieceState.arrowVertical,PowerType.arrowVertical},
            {PieceState.bomb,PowerType.initiatingBomb},
            {PieceState.rainbow, PowerType.rainbow},
            {PieceState.normal, PowerType.none}
        };

        public static int DynaCountMinus = 0;
        /// <summary>
        /// Set when a turn closes and cleared by callBeginOfTurn. This makes SkillManager's
        /// SetSubSkillTurn run at most once between two callBeginOfTurn calls.
        /// </summary>
        public static bool endCheck = false;

        public static int HeartbBombHp = 1;
        /// <summary>
        /// Prefab cache indexed the same way as particleList: slot i holds the prefab named
        /// particleList[i] once StartLoadParticle or LoadParticle has loaded it. An empty slot
        /// makes InstantiateParticleTest log and skip.
        /// </summary>
        GameObject[] gameParticle = new GameObject[75];
        /// <summary>
        /// Resource names under Prefabs/Particles/prefabs, 71 entries at indexes 0 to 70. Each
        /// particle number passed around this class is an index into this list.
        /// </summary>
        List<string> particleList = new List<string>() {"arrow_h_par1","arrow_v_par1","beam_down _par","beam_left_par","beam_right_par","beam_up_par",
            "bell_par","board_make_par","bomb_par","boss_attack_par","boss_del_par","chain_par","change_par","change_kirakira_par","chimney_par","cloud_par",
            "cracker_par","crystal_spawn_par","glass_b_par","glass_cube_par","glass_plate_par","heart_up_par","hirameki_h_par","hirameki_v_par","hit_par",
            "junkie_par1","light_boss_par","light_boss_par","magma_par","mud_spawn_par","oil_spawn_par","rainbow_spawn_par","score_up_par","skill_heart_par",
            "skill_ok_par","skill_recast_par","skill_stanby_par","sleep_particle","stage_open_par","stone_break_par","strong_hit_par","tap_kirakira_par",
            "thunder_par","turn_recovery_par","water_spawn_par","wind_par","magma_del_par","water_del_par","clear_bonus_par","piece_del_all_par","bomb_del2_par",
            "big_arrow_h_par1","big_arrow_v_par1","heart_bomb_par","tra_del_par","piece_light_par","boss_del_par","a_bomb_par","kujo_par","sugano_par","oil_damage_par",
            "eater_left_par","eater_reborn_par","sugano_par_dyna","dynamite_par","hanabi_hontai1_par","rainbow_par1","weed_par","stcube_par","big_bomb_par","start_par02" };
        /// <summary>
        /// Particle numbers that LoadParticle has already loaded, filled from the front with
        /// countPar as the next free position.
        /// </summary>
        int[] loadedParticle = new int[75];

        /// <summary>
        /// Runs when Unity creates the component, so h is sized from the Grid height at that
        /// moment.
        /// </summary>
        public PieceManager()
        {
            h = new int[height];
            swapSpeed = 0.18f;
        }

        private Transform pieceParent;
        /// <summary>
        /// Pool of reusable ordinary pieces. PieceInstantiate and RegenerationPiece take from the
        /// front when the piece data's class is 0.
        /// </summary>
        public List<Piece> PieceBox = new List<Piece>();
        /// <summary>
        /// Gimmick pieces created from the gimmick_piece prefab, kept so DeleteCache can clear the
        /// list.
        /// </summary>
        public List<Piece> GimPieceBox = new List<Piece>();

        /// <summary>
        /// The board: one Piece reference per cell at index x * width + y, null for an empty cell.
        /// Because it is static, every static helper here and every user of PieceMap work on the
        /// same array.
        /// </summary>
        static Piece[] pieceMap = new Piece[width * height];
        /// <summary>
        /// Remaining number of id 57 requests that PieceInstantiate lets through. Awake and Reset
        /// set it back to 3.
        /// </summary>
        public static int keyLimit = 3;
        /// <summary>
        /// When true, PieceInstantiate turns every id 57 request into id 0 regardless of keyLimit.
        /// </summary>
        public static bool keyOver = false;

        void Awake()
        {
            // Assigned first so the static helpers work as soon as the component is awake.
            action = this;
            // Preloads the fixed set of particle slots used by the power effects.
            StartLoadParticle();
            keyLimit = 3;
            keyOver = false;
        }

        /// <summary>
        /// Static reset of the id 57 ration for a new stage. It leaves the board and the caches
        /// untouched.
        /// </summary>
        public static void Reset()
        {
            keyLimit = 3;
            keyOver = false;
        }

        /// <summary>
        /// Also sets the random range in randomCheck, which draws from 0 to PieceSprites.Length -
        /// 7.
        /// </summary>
        [SerializeField]
        private Sprite[] PieceSprites;
        [SerializeField]
        private Sprite[] BoomSprites;
        [SerializeField]
        private Sprite[] ArrowSprites;
        [SerializeField]
        private Sprite[] RainbowSprite;
        [SerializeField]
        private Sprite[] eviSprite;
        [SerializeField]
        private Sprite[] sleSprite;
        [SerializeField]
        private Sprite[] dynaPieceSprite;
        [SerializeField]
        private Sprite[] dynaBlockSprite;
        [SerializeField]
        private Sprite[] keySprite;
        [SerializeField]
        private Sprite[] pieceBoardSprite;
        [SerializeField]
        private Sprite[] starCubeSprite;
        [SerializeField]
        private Sprite[] footMarkSprite;
        [SerializeField]
        private Sprite[] numSwitchSprite;
        [SerializeField]
        private Sprite[] glassPlateSprite;

        [SerializeField]
        private Sprite[] asagiriSprite;
        [SerializeField]
        private Sprite[] arakidaSprite;
        [SerializeField]
        private Sprite[] ootaniSprite;
        [SerializeField]
        private Sprite[] makiSprite;
        [SerializeField]
        private Sprite[] kaguraSprite;
        [SerializeField]
        private Sprite[] hiyamaSprite;
        [SerializeField]
        private Sprite[] makotoSprite;
        [SerializeField]
        private Sprite[] kyosukeSprite;
        [SerializeField]
        private Sprite[] hattoriSprite;
        [SerializeField]
        private Sprite[] suganoSprite;
        [SerializeField]
        private Sprite[] kirisimaSprite;
        [SerializeField]
        private Sprite[] kanameSprite;
        [SerializeField]
        private Sprite[] shindoSprite;
        [SerializeField]
        private Sprite[] kujyoSprite;
        [SerializeField]
        private Sprite[] miyaseSprite;
        [SerializeField]
        private Sprite[] watabeSprite;
        [SerializeField]
        private Sprite[] sekiSprite;



        /// <summary>
        /// Maps a state code to a sprite array. Init rebuilds it and the static GetSprite overloads
        /// read it. Because it is static, it holds the arrays of the last PieceManager that ran
        /// Init.
        /// </summary>
        static Dictionary<int, Sprite[]> sprite = new Dictionary<int, Sprite[]>();

        /// <summary>
        /// Each call starts another pieceSelect polling loop, and all running loops share pointer,
        /// ishold and pieceNumber.
        /// </summary>
        public void TapPiece()
        {
            StartCoroutine(pieceSelect());
        }

        /// <summary>
        /// Polls the mouse every 0.01 s. A press must land on an object whose name contains
        /// "Piece", and the button must still be held on a later poll. The loop then stores that
        /// piece's index in pieceNumber and ends. Releasing first resets the selection, and polling
        /// continues.
        /// </summary>
        IEnumerator pieceSelect()
        {
            while (true)
            {
                // A new press keeps an earlier pointer if one is still set; otherwise it picks the
                // object under the cursor.
                if (Input.GetMouseButtonDown(0))
                {
                    ishold = true;
                    if (pointer == null)
                    {
                        pointer = pieceTouchChecker(Input.mousePosition);
                    }

                    // Objects that are not pieces are dropped here, so the next press can pick
                    // again.
                    if (pointer != null && !pointer.gameObject.name.Contains("Piece"))
                    {
                        pointer = null;
                    }
                }
                else if (Input.GetMouseButton(0) && ishold)
                {
                    // The selection completes on the first poll after the press while the button
                    // is still down and a piece is held.
                    if (pointer != null)
                    {
                        Piece p = pointer.GetComponent<Piece>();
                        // Example: if width is 9, a piece at Position (2, 3) gives 2 * 9 + 3 = 21.
                        pieceNumber = (int)(p.Position.x * width + p.Position.y);
                        ishold = false;
                        break;
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // Releasing the button forgets both the hold and the pointed object.
                    ishold = false;
                    pointer = null;
                }
                // Because of the 0.01 s wait between polls, the press and the hold are seen on
                // different iterations, which the hold branch needs.
                yield return new WaitForSeconds(0.01f);
            }

        }

        /// <summary>
        /// Starts a new selection loop and returns pieceNumber as it is now, before that loop has
        /// run. The result is therefore the index from an earlier completed selection, or 0 if none
        /// has finished.
        /// </summary>
        public int GetPieceNumber()
        {
            StartCoroutine(pieceSelect());
            return pieceNumber;
        }

        /// <summary>
        /// Converts a screen point to world space with the main camera. Returns the GameObject of
        /// the 2D collider at that point, or null when there is none.
        /// </summary>
        public GameObject pieceTouchChecker(Vector3 mousePosition)
        {
            Vector3 _mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            Vector2 v2 = new Vector2(_mousePosition.x, _mousePosition.y);
            // OverlapPoint returns a Collider2D, and a missing collider converts to false here.
            if (Physics2D.OverlapPoint(v2))
            {
                GameObject pointer = Physics2D.OverlapPoint(v2).gameObject;
                return Physics2D.OverlapPoint(v2).gameObject;
            }
            return null;
        }

        /// <summary>
        /// Returns false at once when PieceGimmickCheck is set. Otherwise it plays particle 55
        /// under the pointer's first child and reports whether the two objects' local positions are
        /// at most 1 apart.
        /// </summary>
        public bool DistanceChecker(GameObject pointer, GameObject selected, bool PieceGimmickCheck)
        {
            if (PieceGimmickCheck)
            {
                return false;
            }
            Vector2 PointerPos = Vector2.zero;
            Vector2 SelectedPos = Vector2.zero;
            PointerPos = pointer.transform.localPosition;
            SelectedPos = selected.transform.localPosition;
            // The particle is spawned before the distance test, so it appears even when the pieces
            // are too far apart. The pointer needs at least one child, or GetChild(0) throws.
            action.InstantiateParticleTest(new Vector2(PointerPos.x, PointerPos.y), 55, -5, pointer.transform.GetChild(0).gameObject.transform);

            // Where cells are one unit apart, orthogonal neighbours are 1 apart and pass. A
            // diagonal neighbour is about 1.41 apart and fails.
            if (Vector2.Distance(PointerPos, SelectedPos) <= 1)
                return true;
            return false;
        }

        /// <summary>
        /// Handles a swap the player made between two pieces. It refuses the swap without any
        /// animation if either piece sleeps or a wall lies between them. It accepts the swap when
        /// either piece would complete a line of three or the pair forms a power pairing. Anything
        /// else plays the low sound and sends both pieces back. An accepted swap starts the turn,
        /// tweens and swaps the pieces, resolves them in pieceProcess and moves the game to
        /// DropAndSpawn.
        /// </summary>
        public void RuleChecker(GameObject pointer, GameObject selected)
        {
            Piece pointerPiece = pointer.GetComponent<Piece>();
            Piece selectedPiece = selected.GetComponent<Piece>();
            // Fix gimmicks under both pieces, read before the swap. They are also handed to
            // Util.MoveTo along with the tweens.
            FixGimmick gim1 = GimmickManager.fixGimmicks[(int)pointerPiece.Position.x * width + (int)pointerPiece.Position.y];
            FixGimmick gim2 = GimmickManager.fixGimmicks[(int)selectedPiece.Position.x * width + (int)selectedPiece.Position.y];
            // A sleeping piece cannot be swapped. This returns without the back animation, so
            // nothing moves.
            if (pointerPiece.State == PieceState.sle || selectedPiece.State == PieceState.sle)
            {
                return;
            }

            // WallCheck only needs running when one of the two cells holds a wall gimmick. A
            // blocking wall ends the swap without animation.
            if (gim1.state == GimmickManager.FixGimmickState.wall)
            {
                if (WallCheck(pointer, selected))
                {
                    return;
                }
            }
            if (gim2.state == GimmickManager.FixGimmickState.wall)
            {
                if (WallCheck(pointer, selected))
                {
                    return;
                }
            }

            // list1 is the group pointerPiece would join at selected's cell: Util.ListPlus merges
            // its GetCollumn and GetRaw results with pointerPiece itself. list2 is the same for
            // selectedPiece at pointer's cell. A count of three or more counts as a match.
            List<Piece> list1 = Util.ListPlus(pointerPiece.GetCollumn(selectedPiece.Position, pointerPiece.Type), pointerPiece.GetRaw(selectedPiece.Position, pointerPiece.Type), pointerPiece);
            List<Piece> list2 = Util.ListPlus(selectedPiece.GetCollumn(pointerPiece.Position, selectedPiece.Type), selectedPiece.GetRaw(pointerPiece.Position, selectedPiece.Type), selectedPiece);
            // The swap is accepted when either list has three or more pieces, when either piece is
            // a rainbow, or when the pair is bomb and bomb, arrow and arrow, or bomb and arrow in
            // either order.
            if (list1.Count >= 3 || list2.Count >= 3 || pointerPiece.powerType == PowerType.rainbow || selectedPiece.powerType == PowerType.rainbow
                || pointerPiece.powerType == PowerType.initiatingBomb && selectedPiece.powerType == PowerType.initiatingBomb
                || ((pointerPiece.powerType == PowerType.arrowHorizontal || pointerPiece.powerType == PowerType.arrowVertical) && (selectedPiece.powerType == PowerType.arrowHorizontal || selectedPiece.powerType == PowerType.arrowVertical))
                || (pointerPiece.powerType == PowerType.initiatingBomb && (selectedPiece.powerType == PowerType.arrowVertical || selectedPiece.powerType == PowerType.arrowHorizontal))
                || (selectedPiece.powerType == PowerType.initiatingBomb && (pointerPiece.powerType == PowerType.arrowVertical || pointerPiece.powerType == PowerType.arrowHorizontal))
                || (pointerPiece.powerType == PowerType.rainbow && (selectedPiece.powerType == PowerType.arrowHorizontal || selectedPiece.powerType == PowerType.arrowVertical))
                || (selectedPiece.powerType == PowerType.rainbow && (pointerPiece.powerType == PowerType.arrowHorizontal || pointerPiece.powerType == PowerType.arrowVertical))
                || (pointerPiece.powerType == PowerType.rainbow && selectedPiece.powerType == PowerType.initiatingBomb)
                 || (selectedPiece.powerType == PowerType.rainbow && pointerPiece.powerType == PowerType.initiatingBomb)
                 || (pointerPiece.powerType == PowerType.rainbow && selectedPiece.powerType == PowerType.rainbow || selectedPiece.powerType == PowerType.rainbow && pointerPiece.powerType == PowerType.rainbow)
                )
            {
                // A rainbow swapped with a piece whose State lies from key to clock (key,
                // eviBlock, dount, clock in enum order) is refused even though the test above
                // passed. It falls through to the back animation.
                bool rainbowOnGimmick = (pointerPiece.powerType == PowerType.rainbow && selectedPiece.State >= PieceState.key && selectedPiece.State <= PieceState.clock)
                    || (selectedPiece.powerType == PowerType.rainbow && pointerPiece.State >= PieceState.key && pointerPiece.State <= PieceState.clock);
                if (!rainbowOnGimmick)
                {
                    // Drops must be allowed again before the new turn's removals start DropPiece
                    // cycles.
                    StopDrop = false;
                    // callOfTurn(true) and callBeginOfTurn both walk the board calling BeginOfTurn
                    // on each piece. callBeginOfTurn also clears endCheck, which lets this turn's
                    // end call SetSubSkillTurn again.
                    callOfTurn(true);

                    callBeginOfTurn();
                    // Gimmicks get their own begin-of-turn call after the pieces.
                    GimmickManager.callBeginOfTurn();
                    endOfTurn = false;

                    // Each object tweens to the other's current local position over swapSpeed. The
                    // logical swap follows at once, without waiting for the tween.
                    Util.MoveTo(pointer, selected.transform.localPosition, swapSpeed, 0, gim1);
                    Util.MoveTo(selected, pointer.transform.localPosition, swapSpeed, 0, gim2);

                    // This must come before pieceProcess. From here on each Piece.Position and the
                    // map hold the post-swap cells, which pieceProcess and listProcess use to
                    // place new power pieces and effects.
                    swapPiecePosition(pointer, selected);
                    pieceProcess(list1, list2, pointer, selected);

                    // Only move-limited stages touch MoveCount on a swap.
                    if (StageManager.CurStageType == StageManager.StageType.move)
                    {
                        GameManager.action.MoveCount = -1;
                    }

                    // A finished game keeps its Win or Lose state instead of entering
                    // DropAndSpawn.
                    if (GameManager.curState != GameState.Win && GameManager.curState != GameState.Lose)
                    {
                        GameManager.SetState(GameState.DropAndSpawn);
                    }
                    AudioManager.PlaySoundEffect(AudioManager.GameSe.slide, 1f);
                    return;
                }
            }
            // Refused swap: the low slide sound plays, and each piece gets SetBackAnimation with
            // the other piece's cell. Positions and the map are left as they were.
            AudioManager.PlaySoundEffect(AudioManager.GameSe.slideLow, 1f);
            pointerPiece.SetBackAnimation(selected.GetComponent<Piece>().Position);
            selectedPiece.SetBackAnimation(pointer.GetComponent<Piece>().Position);
        }
        /// <summary>
        /// Calls BeginOfTurn (begin true) or EndOfTurn (begin false) on each non-null piece, row by
        /// row from y = 0.
        /// </summary>
        private void callOfTurn(bool begin)
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Piece p = PieceMap[x * width + y];
                    if (p)
                    {
                        if (begin)
                        {
                            p.BeginOfTurn();
                        }
                        else
                        {
                            p.EndOfTurn();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Swaps the two Position values and rewrites both map slots so each piece is stored at its
        /// new index. RuleChecker starts the visual tween separately.
        /// </summary>
        private void swapPiecePosition(GameObject firstPiece, GameObject secondPiece)
        {
            Piece firstPieceCom = firstPiece.GetComponent<Piece>();
            Piece secondPieceCom = secondPiece.GetComponent<Piece>();
            Vector2 tempPiecePos = firstPieceCom.Position;
            firstPieceCom.Position = secondPieceCom.Position;
            secondPieceCom.Position = tempPiecePos;
            Piece temp = firstPieceCom;
            // Example: pieces at (1, 4) and (2, 4) swap. After the Position swap, slot 1 * width +
            // 4 gets the second piece and slot 2 * width + 4 gets the first.
            PieceMap[(int)secondPieceCom.Position.x * width + (int)secondPieceCom.Position.y] = secondPieceCom;
            PieceMap[(int)firstPieceCom.Position.x * width + (int)firstPieceCom.Position.y] = temp;
        }
        /// <summary>
        /// Resolves an accepted swap after the positions have been swapped. Key pieces run KeyCheck
        /// first. Then one branch runs: rainbow with a plain piece, two bombs, two arrows, bomb
        /// with arrow, rainbow with arrow, rainbow with bomb, two rainbows, or, failing all of
        /// those, ordinary matches on each side. The lists are the groups RuleChecker computed for
        /// the pieces' new cells, and a count above two triggers listProcess.
        /// </summary>
        private void pieceProcess(List<Piece> firstPieceList, List<Piece> secondPieceList, GameObject firstPieceObj, GameObject secondPieceObj)
        {
            int count1 = firstPieceList.Count;
            int count2 = secondPieceList.Count;
            Piece firstPieceCom = firstPieceObj.GetComponent<Piece>();
            Piece secondPieceCom = secondPieceObj.GetComponent<Piece>();

            PieceState key = PieceState.key;
            // Keys are checked on their new cells before any removal below can change the board.
            if (firstPieceCom.State == key)
            {
                firstPieceCom.KeyCheck();
            }

            if (secondPieceCom.State == key)
            {
                secondPieceCom.KeyCheck();
            }

            // Rainbow moved onto a plain piece. The plain piece's own line resolves first, if it
            // formed one. Then every piece of that colour is cleared, and the rainbow removes
            // itself.
            if (firstPieceCom.powerType == PowerType.rainbow && secondPieceCom.powerType == PowerType.none)
            {
                // The type is saved before listProcess, because the group may turn secondPieceCom
                // into a power piece and change its Type.
                PieceType pieType = secondPieceCom.Type;
                if (count2 > 2)
                {
                    listProcess(secondPieceList, firstPieceObj, secondPieceObj, secondPieceCom.Type);
                }
                PowerProcess(PowerType.rainbow, secondPieceCom.Position, pieType);

                // Marking the rainbow as acting stops line and blast scans that reach it from
                // firing it a second time.
                firstPieceCom.IsPowerAction = true;
                PieceSelfFixDestroy(firstPieceCom.Position.x, firstPieceCom.Position.y, firstPieceCom.Type);
                firstPieceCom.Destory();
            }

            else if (firstPieceCom.powerType == PowerType.none && secondPieceCom.powerType == PowerType.rainbow)
            {
                // Mirror of the branch above, with the selected piece as the rainbow.
                PieceType pieType = firstPieceCom.Type;
                if (count1 > 2)
                {
                    listProcess(firstPieceList, secondPieceObj, firstPieceObj, firstPieceCom.Type);
                }
                PowerProcess(PowerType.rainbow, firstPieceCom.Position, pieType);

                secondPieceCom.IsPowerAction = true;
                PieceSelfFixDestroy(secondPieceCom.Position.x, secondPieceCom.Position.y, secondPieceCom.Type);
                secondPieceCom.Destory();
            }

            else if (firstPieceCom.powerType == PowerType.initiatingBomb && secondPieceCom.powerType == PowerType.initiatingBomb)
            {
                // Two bombs. The second bomb is removed with ArrowDestroy. The first explodes with
                // special set, which widens initiatingBoom from a 3 by 3 to a 5 by 5 area, and
                // FinishBoomDestory then removes it.
                PieceSelfFixDestroy(firstPieceCom.Position.x, firstPieceCom.Position.y, firstPieceCom.Type);
                PieceSelfFixDestroy(secondPieceCom.Position.x, secondPieceCom.Position.y, secondPieceCom.Type);
                secondPieceCom.ArrowDestroy();
                PowerProcess(PowerType.initiatingBomb, firstPieceCom.Position, firstPieceCom.Type, true);
                firstPieceCom.FinishBoomDestory(true);
            }

            else if ((firstPieceCom.powerType == PowerType.arrowHorizontal || firstPieceCom.powerType == PowerType.arrowVertical) &&
                    (secondPieceCom.powerType == PowerType.arrowHorizontal || secondPieceCom.powerType == PowerType.arrowVertical))
            {
                // Two arrows of any orientation. Both lines through the first piece's new cell
                // fire, one through the cells sharing its x and one through the cells sharing its
                // y, and both arrows are removed.
                PieceSelfFixDestroy(firstPieceCom.Position.x, firstPieceCom.Position.y, firstPieceCom.Type);
                PieceSelfFixDestroy(secondPieceCom.Position.x, secondPieceCom.Position.y, secondPieceCom.Type);
                secondPieceCom.ArrowDestroy();
                PowerProcess(PowerType.arrowHorizontal, firstPieceCom.Position, firstPieceCom.Type);
                PowerProcess(PowerType.arrowVertical, firstPieceCom.Position, firstPieceCom.Type);
                firstPieceCom.ArrowDestroy();
            }

            else if (firstPieceCom.powerType == PowerType.initiatingBomb && (secondPieceCom.powerType == PowerType.arrowVertical || secondPieceCom.powerType == PowerType.arrowHorizontal) ||
                    secondPieceCom.powerType == PowerType.initiatingBomb && (firstPieceCom.powerType == PowerType.arrowVertical || firstPieceCom.powerType == PowerType.arrowHorizontal))
            {
                // Bomb with arrow in either order. arrow_bomb runs at the first piece's cell: a
                // bomb blast followed by three-wide beams in all four directions.
                PieceSelfFixDestroy(firstPieceCom.Position.x, firstPieceCom.Position.y, firstPieceCom.Type);
                PieceSelfFixDestroy(secondPieceCom.Position.x, secondPieceCom.Position.y, secondPieceCom.Type);
                secondPieceCom.ArrowDestroy();
                PowerProcess(PowerType.arrow_bomb, firstPieceCom.Position, firstPieceCom.Type);
                firstPieceCom.ArrowDestroy();
            }

            else if ((firstPieceCom.powerType == PowerType.rainbow && (secondPieceCom.powerType == PowerType.arrowHorizontal || secondPieceCom.powerType == PowerType.arrowVertical)) ||
                    (secondPieceCom.powerType == PowerType.rainbow && (firstPieceCom.powerType == PowerType.arrowHorizontal || firstPieceCom.powerType == PowerType.arrowVertical)))
            {
                // Rainbow with arrow. Both pieces are marked acting so scans skip them, and the
                // arrow's colour is then turned into arrows that fire.
                firstPieceCom.IsPowerAction = true;
                secondPieceCom.IsPowerAction = true;
                PieceType type = PieceType.none;
                PieceSelfFixDestroy(firstPieceCom.Position.x, firstPieceCom.Position.y, firstPieceCom.Type);
                PieceSelfFixDestroy(secondPieceCom.Position.x, secondPieceCom.Position.y, secondPieceCom.Type);
                // type ends up as the Type of the non-rainbow piece; whichever side is the rainbow
                // decides which of the two lines applies.
                type = firstPieceCom.powerType == PowerType.rainbow ? secondPieceCom.Type : type;
                type = secondPieceCom.powerType == PowerType.rainbow ? firstPieceCom.Type : type;
                PowerProcess(PowerType.rainbow_arrow, firstPieceCom.Position, type);
                secondPieceCom.ArrowDestroy();
                firstPieceCom.ArrowDestroy();
            }

            else if ((firstPieceCom.powerType == PowerType.rainbow && secondPieceCom.powerType == PowerType.initiatingBomb) ||
                    (firstPieceCom.powerType == PowerType.initiatingBomb && secondPieceCom.powerType == PowerType.rainbow))
            {
                // Rainbow with bomb. The rainbow effect runs with special set, using the bomb's
                // cell and colour. rainbowDestroyType therefore clears that colour, then after 1.5
                // s a second random colour, and then the bomb's cell.
                firstPieceCom.IsPowerAction = true;
                secondPieceCom.IsPowerAction = true;
                PieceSelfFixDestroy(firstPieceCom.Position.x, firstPieceCom.Position.y, firstPieceCom.Type);
                PieceSelfFixDestroy(secondPieceCom.Position.x, secondPieceCom.Position.y, secondPieceCom.Type);

                // The non-rainbow piece supplies both the position and the type.
                if (secondPieceCom.powerType == PowerType.rainbow)
                {
                    PowerProcess(PowerType.rainbow, firstPieceCom.Position, firstPieceCom.Type, true);
                    firstPieceCom.Destory();
                    secondPieceCom.Destory();
                }
                else
                {
                    PowerProcess(PowerType.rainbow, secondPieceCom.Position, secondPieceCom.Type, true);
                    firstPieceCom.Destory();
                    secondPieceCom.Destory();
                }

            }

            else if ((firstPieceCom.powerType == PowerType.rainbow && secondPieceCom.powerType == PowerType.rainbow) ||
                (secondPieceCom.powerType == PowerType.rainbow && firstPieceCom.powerType == PowerType.rainbow))
            {
                // Two rainbows. rainbow_rainbow removes every piece on the board, and both
                // rainbows are marked acting so nothing fires them again in the meantime.
                firstPieceCom.IsPowerAction = true;
                secondPieceCom.IsPowerAction = true;
                PieceSelfFixDestroy(firstPieceCom.Position.x, firstPieceCom.Position.y, firstPieceCom.Type);
                PieceSelfFixDestroy(secondPieceCom.Position.x, secondPieceCom.Position.y, secondPieceCom.Type);
                PowerProcess(PowerType.rainbow_rainbow, firstPieceCom.Position, secondPieceCom.Type);
            }

            else
            {
                // No power pairing. Each side that formed three or more resolves as an ordinary
                // match, with the moved piece's new cell anchoring any power piece.
                if (count1 > 2)
                {
                    listProcess(firstPieceList, secondPieceObj, firstPieceObj, firstPieceCom.Type);
                }
                if (count2 > 2)
                {
                    listProcess(secondPieceList, firstPieceObj, secondPieceObj, secondPieceCom.Type);
                }
            }
        }

        /// <summary>
        /// Public entry for a group found outside a swap. A power piece, if one forms, forms at
        /// pieceObj's cell.
        /// </summary>
        public void PieceProcess(List<Piece> pieceList, GameObject pieceObj)
        {
            listProcess(pieceList, pieceObj, null, pieceObj.GetComponent<Piece>().Type);
        }


        /// <summary>
        /// Resolves one matched group. The anchor is secondPieceobj's cell when it is given,
        /// otherwise firstPieceobj's. pieceProcess passes the group owner second, so a new power
        /// piece forms where that piece now stands. Returns false after a three-piece group or an
        /// early stop, and true after a group of four or more is regrouped. A group of fewer than
        /// three only raises ChainNum and returns true.
        /// </summary>
        bool listProcess(List<Piece> pieceList, GameObject firstPieceobj, GameObject secondPieceobj, PieceType type)
        {
            Vector3 pos;
            Piece Obj;

            if (secondPieceobj != null)
            {
                Obj = secondPieceobj.GetComponent<Piece>();
                pos = new Vector3(Obj.Position.x, Obj.Position.y);
            }
            else
            {
                Obj = firstPieceobj.GetComponent<Piece>();
                pos = new Vector3(Obj.Position.x, Obj.Position.y);
            }
            int count = pieceList.Count;
            // A group containing an exprosionBomb piece or a piece whose Type is none is abandoned
            // before ChainNum is counted; only a drop is requested.
            foreach (var element in pieceList)
            {
                if (element.powerType == PowerType.exprosionBomb)
                {
                    DropPiece();
                    return false;
                }
                else if (element.Type == PieceType.none)
                {
                    Debug.LogError("Here9.2, " + element.Position);
                    DropPiece();
                    return false;
                }
            }

            // Each resolved group adds one to the chain count that IEcheckNoMove reads for voice
            // reactions.
            GameManager.action.ChainNum++;

            // Three in a line: score 60, the pieces are destroyed, and a drop is requested.
            if (count == 3)
            {
                GameManager.action.PuzzleScore = 60;
                destroyPiece(pieceList);
                DropPiece();
                return false;
            }
            else if (count >= 4)
            {
                // If any member already belongs to a power group being formed, the whole group is
                // refused. That member's IsAnimationFinish is cleared so the end-of-turn wait does
                // not hold on it.
                foreach (var item in pieceList)
                {
                    if (item.AlreadyPower)
                    {
                        DropPiece();
                        item.IsAnimationFinish = false;
                        Debug.Log("ダメ Piece" + item.Position);
                        return false;
                    }
                }

                // Claiming every member first means a later overlapping group in the same cycle
                // fails the check above instead of regrouping the same pieces.
                foreach (var ppp in pieceList)
                {
                    ppp.AlreadyPower = true;
                }

                reGroup(pieceList, type, pos);
                DropPiece();
            }
            return true;
        }

        /// <summary>
        /// Removes a three-piece group. Each live piece that is neither acting as a power nor
        /// asleep damages the fix gimmick under it and is destroyed. Sleeping members wake instead,
        /// and eviPiece members also take MatchDamage.
        /// </summary>
        void destroyPiece(List<Piece> pieceList)
        {
            foreach (var item in pieceList)
            {
                if (!item.IsDestory)
                {
                    if (!item.IsPowerAction && item.State != PieceState.sle)
                    {
                        GimmickManager.GetfixGimmick((int)item.Position.x, (int)item.Position.y).MatchDamage();
                        item.Destory();
                    }
                }

                // This is checked outside the destroy branch because sleeping pieces are kept and
                // only woken.
                if (item.State == PieceState.sle)
                {
                    item.WakeUpAction(item.Position);
                    Debug.Log("Sleep -> Wake");
                }
                if (item.State == PieceState.eviPiece)
                {
                    item.MatchDamage((int)item.Position.x, (int)item.Position.y);
                }
            }
        }

        /// <summary>
        /// Turns a group of four or more into one power piece. PiecePower picks and converts the
        /// piece first. Then each member damages what it stands on: sleepers wake, an eviPiece
        /// takes MatchDamage, and the others hit the fix gimmick. The plain linked members are then
        /// sent toward the power piece's cell with ReGroup.
        /// </summary>
        void reGroup(List<Piece> pieceList, PieceType type, Vector2 pos)
        {
            Piece powerPiece = PiecePower(pieceList, type, pos);
            int sleNum = 0;
            List<Piece> unsleMarged = new List<Piece>();

            foreach (var item in pieceList)
            {

                if (item.State == PieceState.sle)
                {
                    item.WakeUpAction(item.Position);
                    sleNum++;
                }
                else if (item.State == PieceState.eviPiece)
                {
                    item.MatchDamage((int)item.Position.x, (int)item.Position.y);
                }
                else
                {
                    GimmickManager.GetfixGimmick((int)item.Position.x, (int)item.Position.y).MatchDamage();
                }

                // PiecePower has set IsLinckedPiece on every member and given the chosen piece a
                // power type. This therefore collects the other plain members and leaves out the
                // power piece and any members that already carried a power.
                if (item.powerType == PowerType.none && item.IsLinckedPiece)
                {
                    if (item.State != PieceState.sle)
                    {
                        unsleMarged.Add(item);
                    }
                }
            }

            foreach (var item in unsleMarged)
            {
                if (powerPiece)
                {
                    item.ReGroup(powerPiece.Position);
                }
                else
                {
                    Debug.LogError("バグ Null PowerPiece");
                }
            }
            if (powerPiece != null)
            {
                // Two or more sleepers in the group cancel the new power piece. A rainbow fires at
                // once on the group's type; any other kind is destroyed.
                if (sleNum >= 2)
                {
                    if (powerPiece.powerType == PowerType.rainbow)
                    {
                        powerPiece.IsPowerAction = true;
                        PowerProcess(PowerType.rainbow, powerPiece.Position, type);
                    }
                    else
                    {
                        powerPiece.Destory();
                    }
                }
            }
        }

        /// <summary>
        /// Requests a drop-and-spawn cycle after delayTime seconds. Calls made while a cycle is
        /// pending are ignored, so effects can call it as often as they like. It returns at once if
        /// GameManager's PuzzleScore reads 0.
        /// </summary>
        public void DropPiece(float delayTime = 0.42f)
        {
            if (GameManager.action.PuzzleScore == 0)  { return; }
            if (!isRun)
            {
                // The cycle is marked as running before the coroutine starts, so the end-of-turn
                // wait cannot close the turn in between.
                pieceDropRunning = true;
                if (GameManager.curState != GameState.Win && GameManager.curState != GameState.Lose)
                {
                    GameManager.SetState(GameState.DropAndSpawn);
                }
                // Only the first request's delay counts. StartCoroutine runs dropAndSpawn up to
                // its first yield, which sets isRun, so later calls return at the check above.
                Delay = delayTime;
                DropAndSpawn();
            }
        }

        void DropAndSpawn()
        {
            if (!isRun)
                StartCoroutine(dropAndSpawn());
        }

        /// <summary>
        /// One drop cycle: wait Delay seconds, run the fix gimmicks' end-of-turn step, move pieces
        /// down, refill empty cells on the next frame, and hand over to chekNoMove at the end of
        /// that frame.
        /// </summary>
        IEnumerator dropAndSpawn()
        {
            isRun = true;
            // With StopDrop set the cycle is abandoned. Each effect that sets StopDrop calls
            // DropPiece again after clearing it.
            if (StopDrop)
            {
                isRun = false;
                yield break;
            }

            yield return new WaitForSeconds(Delay);
            Delay = 0;

            GimmickManager.callFixGimmickEndOfTurn();
            // isRun is released before drop() so that removals triggered during this cycle can
            // queue the next cycle instead of being ignored.
            isRun = false;
            drop();
            // Waiting one frame gives drop()'s moves a frame before spawn reads the spawn cells.
            yield return null;
            spawn();
            yield return new WaitForEndOfFrame();
            chekNoMove();

        }

        /// <summary>
        /// Debug helper that logs the index of each empty map slot.
        /// </summary>
        void checkNullPiece()
        {
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    if (pieceMap[x * width + y] == null)
                    {
                        Debug.Log("NullPiece = " + (x * width + y));
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether cell (x, y) can receive a falling piece. The cell must have x on the
        /// board and y at least 0, hold no piece, and be a plain move-gimmick cell. With down set,
        /// the cell must also have no wall type 2 on itself and no wall type 4 on the cell at y +
        /// 1; the top row skips that second test. Wall numbers follow the sides described at
        /// WallCheck. Example: (3, 2) empty and plain, down true, wall type 4 on (3, 3) gives
        /// false.
        /// </summary>
        public static bool IsNextDrop(int x, int y, bool down = false)
        {
            if (x >= 0 && y >= 0 && x < width)
            {
                MoveGimmick gim = GimmickManager.moveGimmicks[x * width + y];
                FixGimmick fixgim = GimmickManager.fixGimmicks[x * width + y];
                if (pieceMap[x * width + y] == null)
                {
                    if (gim.state == GimmickManager.MoveGimmickState.cell)
                    {
                        if (!down)
                        {
                            return true;
                        }
                        else
                        {
                            if (!(fixgim.Type == 2 && fixgim.state == GimmickManager.FixGimmickState.wall))
                            {
                                if (y + 1 < Height)
                                {
                                    FixGimmick topGim = GimmickManager.fixGimmicks[x * width + y + 1];
                                    if (!(topGim.Type == 4 && topGim.state == GimmickManager.FixGimmickState.wall))
                                    {
                                        return true;
                                    }
                                    else return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Asks each live, awake piece to drop, scanning rows from y = 0 upward so lower pieces get
        /// PieceDrop before the ones above them. A piece stays put when its own cell has wall type
        /// 4 or the cell below has wall type 2, the two walls on the boundary beneath it. Pieces on
        /// row 0 are only checked against their own cell.
        /// </summary>
        void drop()
        {
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    Piece piece = PieceMap[x * width + y];
                    FixGimmick fixgim = GimmickManager.fixGimmicks[x * width + y];
                    if (piece != null && !piece.IsDestory && piece.State != PieceState.sle)
                    {
                        if (!(fixgim.Type == 4 && fixgim.state == GimmickManager.FixGimmickState.wall))
                        {
                            if (y - 1 >= 0)
                            {
                                FixGimmick downGim = GimmickManager.fixGimmicks[x * width + y - 1];
                                if (!(downGim.Type == 2 && downGim.state == GimmickManager.FixGimmickState.wall))
                                {
                                    piece.PieceDrop();
                                }
                            }
                            else
                            {
                                piece.PieceDrop();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests the diagonal link between cell (x, y) and the cell one column over (left when
        /// isleft) at row y + 1. b, bb, c and d record walls around the two-by-two block of cells.
        /// The link is refused when walls touch both ends; otherwise it holds only when
        /// CheckUpForDiagonal and checkBlock both return true for that neighbouring cell.
        /// </summary>
        public static bool IsDiagonal(bool isleft, int x, int y)
        {
            GimmickManager.FixGimmickState state = GimmickManager.FixGimmickState.wall;
            bool b = false;
            FixGimmick downgim = GimmickManager.fixGimmicks[x * width + y];
            FixGimmick upgim = GimmickManager.fixGimmicks[x * width + y + 1];
            // b: a wall on the boundary between (x, y) and (x, y + 1), seen from either side.
            if ((downgim.state == state && downgim.Type == 2) || (upgim.state == state && upgim.Type == 4))
            {
                b = true;
            }
            if (y + 1 < height)
            {
                if (isleft && x - 1 >= 0)
                {
                    FixGimmick leftdowngim = GimmickManager.fixGimmicks[(x - 1) * width + y];
                    FixGimmick leftupgim = GimmickManager.fixGimmicks[(x - 1) * width + y + 1];
                    bool c = false;
                    bool d = false;
                    bool bb = false;

                    // c: a wall between (x, y + 1) and (x - 1, y + 1).
                    if ((upgim.state == state && upgim.Type == 3) || (leftupgim.state == state && leftupgim.Type == 1))
                    {
                        c = true;
                    }
                    // bb: a wall between (x, y) and (x - 1, y).
                    if ((downgim.state == state && downgim.Type == 3) || (leftdowngim.state == state && leftdowngim.Type == 1))
                    {
                        bb = true;
                    }
                    // d: a wall between (x - 1, y) and (x - 1, y + 1).
                    if ((leftdowngim.state == state && leftdowngim.Type == 2) || (leftupgim.state == state && leftupgim.Type == 4))
                    {
                        d = true;
                    }
                    // Refused when at least one of b and bb and at least one of c and d is set;
                    // the four pairs are written out here.
                    if ((b && d == true) || (bb && c == true) || (bb && d == true) || (b && c == true))
                    {
                        return false;
                    }

                    // Otherwise the result depends on the neighbouring cell: CheckUpForDiagonal
                    // must find a blocker above it before any piece, and checkBlock must report it
                    // blocked.
                    if (CheckUpForDiagonal(x - 1, y + 1) && checkBlock(x - 1, y + 1))
                    {
                        return true;
                    }
                }
                else if (!isleft && x + 1 < width)
                {
                    // The same tests mirrored for the right-hand column, with wall types 1 and 3
                    // swapped.
                    FixGimmick rightdowngim = GimmickManager.fixGimmicks[(x + 1) * width + y];
                    FixGimmick rightupgim = GimmickManager.fixGimmicks[(x + 1) * width + y + 1];
                    bool c = false;
                    bool d = false;
                    bool bb = false;

                    if ((upgim.state == state && upgim.Type == 1) || (rightupgim.state == state && rightupgim.Type == 3))
                    {
                        c = true;
                    }
                    if ((downgim.state == state && downgim.Type == 1) || (rightdowngim.state == state && rightdowngim.Type == 3))
                    {
                        bb = true;
                    }
                    if ((rightdowngim.state == state && rightdowngim.Type == 2) || (rightupgim.state == state && rightupgim.Type == 4))
                    {
                        d = true;
                    }
                    if ((b && d == true) || (bb && c == true) || (bb && d == true) || (b && c == true))
                    {
                        return false;
                    }

                    if (CheckUpForDiagonal(x + 1, y + 1) && checkBlock(x + 1, y + 1))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Returns true when the cell below (x, y) has wall type 2. It also returns true when
        /// scanning up from y meets, before any ordinary piece, a non-plain cell, a sleeping piece,
        /// or a cell with wall type 2 or 4. It returns false when it meets an ordinary piece first,
        /// or when the scan runs out.
        /// </summary>
        private static bool CheckUpForDiagonal(int x, int y)
        {
            int index = y;
            GimmickManager.FixGimmickState state = GimmickManager.FixGimmickState.wall;
            // Reads the cell at y - 1, so y must be at least 1.
            FixGimmick gim = GimmickManager.fixGimmicks[x * width + index - 1];
            if (gim.state == state && gim.Type == 2)
            {
                return true;
            }
            while (index < width)
            {
                Piece piece = pieceMap[x * width + index];
                MoveGimmick cel = GimmickManager.moveGimmicks[x * width + index];
                gim = GimmickManager.fixGimmicks[x * width + index];
                if (cel.state != GimmickManager.MoveGimmickState.cell || (piece != null && piece.State == PieceState.sle) || (gim.state == state && (gim.Type == 2 || gim.Type == 4)))
                {
                    return true;
                }
                else if (piece)
                {
                    return false;
                }
                else
                {
                    index++;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when cell (x, y) counts as blocked for a diagonal link: its fix gimmick
        /// Type is -100, it holds a sleeping piece, it is empty but has a fix gimmick, or it or the
        /// cell below has a wall of any type.
        /// </summary>
        private static bool checkBlock(int x, int y)
        {
            if (GimmickManager.fixGimmicks[x * width + y].Type == -100) return true;
            if (pieceMap[x * width + y] != null)
            {
                if (pieceMap[x * width + y].State == PieceState.sle)
                {
                    return true;
                }
            }
            if (pieceMap[x * width + y] == null)
            {
                if (GimmickManager.fixGimmicks[x * width + y].state != GimmickManager.FixGimmickState.none)
                {
                    return true;
                }
            }
            FixGimmick gim = GimmickManager.fixGimmicks[x * width + y];
            if (gim.state == GimmickManager.FixGimmickState.wall)
            {
                return true;
            }
            gim = GimmickManager.fixGimmicks[x * width + y - 1];
            if (gim.state == GimmickManager.FixGimmickState.wall)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Static removal of a piece from the board. It clears the piece's map slot, disables its
        /// collider so touches miss it, marks it destroyed, and asks the live instance for a drop.
        /// </summary>
        public static void RemoveFromList(Piece piece)
        {
            int x, y;
            x = (int)piece.Position.x;
            y = (int)piece.Position.y;
            PieceMap[x * width + y] = null;
            piece.myCollider.enabled = false;
            piece.IsDestory = true;
            action.DropPiece();
        }

        /// <summary>
        /// Refills the board from the top. Each pass looks at every column's spawn cell maxY[x].
        /// Where that cell is an empty plain cell without wall type 2, it creates a piece there and
        /// starts it dropping. Passes repeat until one creates nothing, so a column keeps receiving
        /// pieces as long as the previous piece has left its spawn cell by the next pass.
        /// </summary>
        void spawn()
        {
            bool isSpawnable = true;
            // Start heights restart for each call.
            System.Array.Clear(h, 0, height);

            while (isSpawnable)
            {
                isSpawnable = false;
                for (int x = 0; x < width; ++x)
                {
                    Piece piece = pieceMap[x * width + maxY[x]];
                    MoveGimmick cel = GimmickManager.moveGimmicks[x * width + maxY[x]];
                    FixGimmick fixgim = GimmickManager.fixGimmicks[x * width + maxY[x]];
                    if (piece == null && cel.state == GimmickManager.MoveGimmickState.cell)
                    {
                        if (!(fixgim.state == GimmickManager.FixGimmickState.wall && fixgim.Type == 2))
                        {
                            // The piece is stored at its spawn cell but drawn from local y = h[x]
                            // + 11. The first new piece in a column starts at 11 and the second at
                            // 12, so they enter stacked. Its id comes from the dropPiece weights.
                            Piece p = PieceInstantiate(x, maxY[x], false, new Vector2(x, h[x] + 11), null, ProbabilityCalclator.DetermineFromDict<int>(dropPiece));
                            if (p)
                            {
                                p.PieceDrop();
                            }
                            ++h[x];
                            isSpawnable = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the run of pieces of the given type directly above pos in its column. It stops
        /// at the first empty cell, at a different type, or at row curPos.y, which lets a caller
        /// leave out the cell a swap partner occupies. Example: pos (3, 2), type t, with t at (3,
        /// 3) and (3, 4) and another type at (3, 5) gives two pieces.
        /// </summary>
        public static List<Piece> GetTop(Vector2 pos, PieceType type, Vector2 curPos)
        {
            List<Piece> ps = new List<Piece>();
            for (int i = (int)pos.y + 1; i < height; i++)
            {
                if (i != curPos.y && pieceMap[(int)pos.x * width + i] != null && pieceMap[(int)pos.x * width + i].Type == type)
                {
                    Piece p = pieceMap[(int)pos.x * width + i];
                    if (type == PieceType.none)
                    {
                        return ps;
                    }
                    else
                    {
                        ps.Add(pieceMap[(int)pos.x * width + i]);
                    }
                }
                else
                {
                    return ps;
                }
            }
            return ps;
        }
        /// <summary>
        /// Same run collection as GetTop, scanning downward from pos and stopping at row curPos.y.
        /// </summary>
        public static List<Piece> GetBot(Vector2 pos, PieceType type, Vector2 curPos)
        {
            List<Piece> ps = new List<Piece>();
            for (int i = (int)pos.y - 1; i >= 0; i--)
            {
                if (i != curPos.y && pieceMap[(int)pos.x * width + i] != null && pieceMap[(int)pos.x * width + i].Type == type)
                {
                    Piece p = pieceMap[(int)pos.x * width + i];
                    if (type == PieceType.none)
                    {
                        return ps;
                    }
                    else
                    {
                        ps.Add(pieceMap[(int)pos.x * width + i]);
                    }
                }
                else
                {
                    return ps;
                }
            }
            return ps;
        }
        /// <summary>
        /// Same run collection along the row toward larger x, stopping at column curPos.x.
        /// </summary>
        public static List<Piece> GetRight(Vector2 pos, PieceType type, Vector2 curPos)
        {
            List<Piece> ps = new List<Piece>();
            for (int i = (int)pos.x + 1; i < width; i++)
            {
                if (i != curPos.x && pieceMap[i * width + (int)pos.y] != null && pieceMap[i * width + (int)pos.y].Type == type)
                {
                    Piece p = pieceMap[i * width + (int)pos.y];
                    if (type == PieceType.none)
                    {
                        return ps;
                    }
                    else
                    {
                        ps.Add(pieceMap[i * width + (int)pos.y]);
                    }
                }
                else
                {
                    return ps;
                }
            }
            return ps;
        }
        /// <summary>
        /// Same run collection along the row toward smaller x.
        /// </summary>
        public static List<Piece> GetLeft(Vector2 pos, PieceType type, Vector2 curPos)
        {
            List<Piece> ps = new List<Piece>();
            for (int i = (int)pos.x - 1; i >= 0; i--)
            {
                if (i != curPos.x && pieceMap[i * width + (int)pos.y] != null && pieceMap[i * width + (int)pos.y].Type == type)
                {
                    Piece p = pieceMap[i * width + (int)pos.y];
                    if (type == PieceType.none)
                    {
                        return ps;
                    }
                    else
                    {
                        ps.Add(pieceMap[i * width + (int)pos.y]);
                    }
                }
                else
                {
                    return ps;
                }
            }
            return ps;
        }

        /// <summary>
        /// End of a drop cycle. It starts the end-of-turn watcher unless one is already running,
        /// and marks the cycle finished.
        /// </summary>
        void chekNoMove()
        {
            if (!owariCheck)
            {
                owariCheck = true;
                Debug.Log("TestNewEndofTurn");
                StartCoroutine(WaitForEndofTurn());
            }
            pieceDropRunning = false;
        }


        /// <summary>
        /// Waits until the board is still, then moves the turn on. In the first pass (gimCheck
        /// false), once the pieces settle it runs the gimmick and GameManager end-of-turn steps and
        /// hands over to WaitForMoveGimmick, which calls back with gimCheck true. The second pass
        /// ends the pieces' turns and starts IEcheckNoMove. Still means no piece in slots 0 to 80
        /// reports an animation flag, no drop cycle or StopDrop is active, and CheckWaitingPiece
        /// found nothing to re-check.
        /// </summary>
        IEnumerator WaitForEndofTurn(bool gimCheck = false)
        {
            Debug.Log("WaitForPiece");
            bool rakkaOver = true;
            yield return new WaitForSeconds(0.1f);
            GimmickManager.WaterSpawnCheck();
            int lCount = 0;
            while (rakkaOver)
            {
                lCount++;
                rakkaOver = false;
                for (int i = 0; i < 81; i++)
                {
                    Piece piece = PieceMap[i];
                    if (piece)
                    {
                        if (piece.IsAnimationFinish || piece.IsAbsoluteFinish)
                        {
                            // Each busy piece adds 0.05 s to the round, so a board with many
                            // moving pieces waits longer per round.
                            yield return new WaitForSeconds(0.05f);
                            rakkaOver = true;
                            // A busy dyna piece resets the flag, and a busy piece scanned after it
                            // sets it again. A dyna piece alone therefore does not hold the turn.
                            if (piece.State == PieceState.dyna)
                            {
                                Debug.Log("state = " + piece.State);
                                rakkaOver = false;
                            }

                            // After 100 rounds (at least 10 s, since each round also waits 0.1 s),
                            // a piece still flagged while no drop is pending is logged and has its
                            // flags cleared so the turn can end.
                            if (lCount > 100)
                            {
                                if (!isRun && !pieceDropRunning && !StopDrop)
                                {
                                    Debug.Log("PieceState = " + piece.State + ",Pos = (x = " + piece.Position.x + ",y = " + piece.Position.y + ")");
                                    Debug.LogError("Piece ERROR" + piece.State + "," + piece.Position + "," + piece.IsAnimationFinish + "," + piece.IsAbsoluteFinish);
                                    piece.IsAnimationFinish = false;
                                    piece.IsAbsoluteFinish = false;
                                }
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(0.1f);
                // Any drop activity keeps the loop going even if no piece is busy, because a
                // pending cycle will move pieces again.
                if (rakkaOver || isRun || pieceDropRunning || StopDrop)
                {
                    rakkaOver = true;
                }
                else
                {
                    // When everything is still, pieces marked IsWaiting are re-checked. If any
                    // were found, their checks may move pieces, so the wait runs another round.
                    if (CheckWaitingPiece())
                    {
                        rakkaOver = true;
                    }
                    else break;
                }
            }
            // The second pass closes the turn. The first pass runs the gimmick and game
            // end-of-turn steps and moves on to the gimmick wait.
            if (gimCheck)
            {
                callEndOfTurn();
                StartCoroutine(IEcheckNoMove());
            }
            else
            {
                GimmickManager.callEndOfTurn();
                GameManager.action.callEndOfTurn();
                StartCoroutine(WaitForMoveGimmick());
            }

        }

        /// <summary>
        /// Second stage of the turn end. It polls every move gimmick that is not a plain cell until
        /// none reports an animation flag, then starts WaitForEndofTurn(true). After 60 busy
        /// rounds, flagged gimmicks are logged and their flags cleared.
        /// </summary>
        IEnumerator WaitForMoveGimmick()
        {
            Debug.Log("WaitForMoveGimmick");
            yield return new WaitForSeconds(0.05f);
            GimmickManager.MoveGimmickState cell = GimmickManager.MoveGimmickState.cell;
            bool gimRakkaOver = true;
            int lCount = 0;
            while (gimRakkaOver)
            {
                lCount++;
                gimRakkaOver = false;
                for (int i = 0; i < width * height; i++)
                {
                    MoveGimmick gim = GimmickManager.moveGimmicks[i];
                    if (gim.state != cell)
                    {
                        if (gim.IsAnimationFinish || gim.IsAnimationFinish2)
                        {
                            gimRakkaOver = true;
                            if (lCount > 60)
                            {
                                Debug.LogError("Gimmick ERROR" + gim.state + "," + gim.Position + "," + gim.IsAnimationFinish + "," + gim.IsAnimationFinish2);
                                gim.IsAnimationFinish = false;
                                gim.IsAnimationFinish2 = false;
                            }
                        }
                    }
                }
                if (gimRakkaOver)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                else break;
            }
            // Pieces are waited for again after the gimmicks settle, and this time the turn is
            // closed.
            StartCoroutine(WaitForEndofTurn(true));
        }

        /// <summary>
        /// Returns true when no piece in slots 0 to 80 is animating and no drop cycle or StopDrop
        /// is active. WaitForEndofTurn applies the same test inline.
        /// </summary>
        bool NiDankaiCheck()
        {
            for (int i = 0; i < 81; i++)
            {
                Piece piece = PieceMap[i];
                if (piece)
                {
                    if (piece.IsAnimationFinish || piece.IsAbsoluteFinish)
                    {
                        return false;
                    }
                }
            }
            if (isRun || pieceDropRunning || StopDrop)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Re-runs RuleCheck on each piece that marked itself waiting and reports whether any was
        /// found. The flag is cleared first, so each piece is handled once per call.
        /// </summary>
        bool CheckWaitingPiece()
        {
            bool pieceCheck = false;
            for (int i = 0; i < 81; i++)
            {
                Piece piece = PieceMap[i];
                if (piece && piece.IsWaiting)
                {
                    piece.IsWaiting = false;
                    piece.RuleCheck();
                    pieceCheck = true;
                    Debug.Log("Piece blocked " + piece.Position);
                }
            }
            if (pieceCheck)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes a turn once the board is still. It releases owariCheck, and it gives up if a drop
        /// has started again or the stage is already cleared or lost. Otherwise it plays the chain
        /// reaction, refreshes PowerPieceList, advances sub-skill turns once, ends each piece's
        /// turn, returns the game to Playing and resets the chain counters.
        /// </summary>
        IEnumerator IEcheckNoMove()
        {
            // Cleared first, so that even an early exit below lets the next chekNoMove start a
            // fresh watcher.
            owariCheck = false;
            isCheck = true;
            // A drop that started after the watcher began means the board is moving again; that
            // cycle's chekNoMove will start a new watcher.
            if (isRun || StopDrop || pieceDropRunning)
            {
                Debug.Log("Break ");
                yield break;
            }
            if (GameManager.action.ClearFlag) { yield break; }


            // With no moves left, a short pause comes before the win and loss checks.
            if (GameManager.action.MoveCount <= 0)
            {
                yield return new WaitForSeconds(0.5f);

            }

            Debug.Log("ターン終了");
            // Stages of the evi type skip both the clear check and the out-of-moves loss here.
            if (StageManager.CurStageType != StageManager.StageType.evi)
            {
                if (GameManager.action.ClearJudgement() == true)
                {
                    yield break;
                }
                // A loss needs exactly zero moves in a move-limited stage that has not been won.
                if (GameManager.action.MoveCount == 0 && StageManager.CurStageType == StageManager.StageType.move && GameManager.curState != GameState.Win)
                {
                    GameManager.action.Lost();
                    isCheck = false;
                    yield break;
                }
            }


            // Chain reactions. Counts from 3 to 14 cycle voiceCount through 0 to 3: 0 plays the
            // chainDouble motion and 1 to 3 play subVoiceSE[voiceCount]. Counts above 15 play
            // chainMax, and exactly 15 plays nothing. Example: four qualifying turns in a row give
            // motion, voice 1, voice 2, voice 3, and the fifth wraps back to the motion.
            if (GameManager.action.ChainNum > 2 && GameManager.action.ChainNum < 15)
            {
                if (voiceCount > 3)
                {
                    voiceCount = 0;
                }
                if (voiceCount == 0)
                {
                    SingletonMonoBehaviour<multi.Live2dController>.Instance.MotionChange("chainDouble");
                }
                else
                {
                    AudioManager.PlaySoundEffect(GameManager.action.subVoiceSE[voiceCount], 1f);
                }
                voiceCount++;
            }
            else if (GameManager.action.ChainNum > 15)
            {
                // Large chains use a separate motion and do not advance voiceCount.
                SingletonMonoBehaviour<multi.Live2dController>.Instance.MotionChange("chainMax");
            }
            // PowerPieceList is refreshed before EndOfTurn, so it describes the board as the turn
            // closes.
            FindPowerPieces();
            // endCheck makes SetSubSkillTurn run once per turn; callBeginOfTurn clears it again.
            if (!endCheck)
            {
                SkillManager.skillMana.SetSubSkillTurn();
            }
            endCheck = true;
            callOfTurn(false);
            if (GameManager.curState != GameState.Win && GameManager.curState != GameState.Lose)
            {
                GameManager.SetState(GameState.Playing);
            }

            GameManager.action.ChainNum = 0;
            GameManager.action.MaxChain = 0;
            isCheck = false;
            // Last step: SupportManager checks the settled board for swaps once the game is back
            // in Playing.
            SupportManager.support.CheckSwapableImmidiately();
        }
        /// <summary>
        /// Position in the four-step chain voice cycle. It persists across turns.
        /// </summary>
        int voiceCount = 0;


        /// <summary>
        /// Enables or disables the collider of the piece at pos, if there is one.
        /// </summary>
        public static void SetCollider(Vector2 pos, bool setValue)
        {
            int x = (int)pos.x;
            int y = (int)pos.y;
            Piece p = pieceMap[x * width + y];
            if (p)
            {
                p.myCollider.enabled = setValue;
            }
        }

        /// <summary>
        /// Starts a new turn for each piece on the board and clears endCheck, so the next turn end
        /// advances sub-skills again.
        /// </summary>
        public static void callBeginOfTurn()
        {
            endCheck = false;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    if (PieceMap[x * width + y])
                    {
                        PieceMap[x * width + y].BeginOfTurn();
                    }
                }
            }
        }
        /// <summary>
        /// Ends the turn for each piece on the board; WaitForEndofTurn's second pass calls it.
        /// </summary>
        public static void callEndOfTurn()
        {
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    if (PieceMap[x * width + y])
                    {
                        PieceMap[x * width + y].EndOfTurn();
                    }
                }
            }
        }

        /// <summary>
        /// Changes the state of the piece at pos and keeps its Type. A sleeping piece gets its
        /// collider back first, because the change ends its sleeping state.
        /// </summary>
        public static void ChangeState(Vector2 pos, PieceState state)
        {
            int x = (int)pos.x;
            int y = (int)pos.y;
            Piece p = pieceMap[x * width + y];
            if (!p)
            {
                return;
            }

            if (p.State == PieceState.sle)
            {
                p.myCollider.enabled = true;
            }
            p.ChangeState(state, p.Type);
        }

        /// <summary>
        /// Applies gimmick damage to the piece at pos; an empty cell is ignored.
        /// </summary>
        public static void PieceDamage(Vector2 pos)
        {
            int x = (int)pos.x;
            int y = (int)pos.y;
            Piece p = PieceMap[x * width + y];
            if (!p)
            {
                return;
            }
            p.GimmickDamage();
        }

        /// <summary>
        /// Public access to the static board. Assigning to it replaces the array that every static
        /// helper here uses.
        /// </summary>
        public static Piece[] PieceMap
        {
            get { return pieceMap; }
            set { pieceMap = value; }
        }

        /// <summary>
        /// Removes the piece at (x, y) for an outside effect. An empty cell clears StopDrop and
        /// requests a drop. A rainbow piece is not removed itself; it picks a random type and calls
        /// Deletepiece on every other piece of that type. Any other piece is marked as acting and
        /// destroyed.
        /// </summary>
        public static void Deletepiece(int x, int y)
        {
            Piece pie = pieceMap[x * width + y];

            if (pie == null)
            {
                Debug.Log("piece was null");
                StopDrop = false;
                action.DropPiece();
            }
            else if (pie.powerType == PowerType.rainbow)
            {
                // Random.Range with int arguments excludes the upper bound, so ran is 0 to 5.
                int ran = UnityEngine.Random.Range(0, 6);
                for (int X = 0; X < width; X++)
                {
                    for (int Y = 0; Y < width; Y++)
                    {
                        if (pieceMap[X * width + Y] != null && (int)pieceMap[X * width + Y].Type == ran && pieceMap[X * width + Y] != pie)
                        {
                            Deletepiece(X, Y);
                        }
                    }
                }
            }
            else
            {
                pie.IsPowerAction = true;
                pie.Destory();
            }
        }

        /// <summary>
        /// Turns every piece's collider on or off, blocking or allowing touches on the whole board.
        /// </summary>
        public static void SetPieceCollider(bool _value)
        {
            int length = width * height;
            for (int i = 0; i < length; i++)
            {
                if (pieceMap[i] != null)
                {
                    pieceMap[i].myCollider.enabled = _value;
                }
            }
        }

        /// <summary>
        /// Counts pieces in slots 0 to 80 whose State is normal.
        /// </summary>
        public static int NormalPieceLeft()
        {
            int count = 0;
            for (int i = 0; i < 81; i++)
            {
                Piece p = PieceMap[i];
                if (p && p.State == PieceState.normal)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Rebuilds PowerPieceList with each piece whose State is in PowerPieceStates. The break
        /// adds a piece only once even if a state were listed twice.
        /// </summary>
        public void FindPowerPieces()
        {
            PowerPieceList.Clear();
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Piece p = PieceMap[x * width + y];
                    foreach (var state in PowerPieceStates)
                    {
                        if (p != null && p.State == state)
                        {
                            PowerPieceList.Add(p);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a state to its power type through state2Power. A state without an entry throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public PowerType GetPowerTypeFromState(PieceState state)
        {
            PowerType power = PowerType.none;
            power = state2Power[state];
            return power;
        }

        /// <summary>
        /// Destroys the piece at pos when pos is on the board and occupied. No drop is requested
        /// here.
        /// </summary>
        public static void PieceDestroy(Vector2 pos)
        {
            int x = (int)pos.x;
            int y = (int)pos.y;
            if (x >= 0 && width > x && y >= 0 && y < height && pieceMap[x * width + y] != null)
            {
                pieceMap[x * width + y].Destory();
            }
        }

        /// <summary>
        /// Replaces or creates the piece at (x, y) from piece data id. An id of -1 does nothing,
        /// and 0 picks a random colour with randomPiece. Class 0 data reuses a pooled piece or
        /// instantiates the Piece prefab; class 1 instantiates the gimmick prefab. The new piece is
        /// stored in the map, initialised under the stored pieceParent field, and a drop follows
        /// after 0.5 s.
        /// </summary>
        public void RegenerationPiece(int x, int y, Vector2 localPosition, Transform pieceParent, int id = -1, bool byGimmick = true)
        {
            if (id == -1)
            {
                return;
            }
            // An ordinary piece already in the cell is detached without being destroyed, and the
            // new piece then takes over its slot.
            if (pieceMap[x * width + y])
            {
                UsualPiece usual = pieceMap[x * width + y].GetComponent<UsualPiece>();
                if (usual)
                {
                    usual.RemoveNoDestroy();
                }
            }
            if (id == 0)
            {
                id = randomPiece(x, y, false);
            }

            JSONNode piecedata = DataManager.GetPieceData(id);
            Piece p = null;

            // Pool reuse applies only to class 0 data.
            if (PieceBox.Count > 0 && piecedata["class"].AsInt == 0)
            {
                p = PieceBox[0];
                PieceBox.RemoveAt(0);
            }
            else if (piecedata["class"].AsInt == 0)
            {
                var pie = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Pieces/Piece", typeof(GameObject)));
                p = pie.GetComponent<UsualPiece>();
            }
            else if (piecedata["class"].AsInt == 1)
            {
                var gim = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Pieces/gimmick_piece", typeof(GameObject)));
                p = gim.GetComponent<GimmickPiece>();
                GimPieceBox.Add(p);
            }
            pieceMap[x * width + y] = p;
            p.Init(new Vector2(x, y), this.pieceParent, localPosition, piecedata);
            DropPiece(0.5f);
        }

        /// <summary>
        /// Destroys the piece at (x, y), passing byGimmick on to Destory, then requests a drop. An
        /// empty cell does nothing.
        /// </summary>
        public void PieceDestroyMarco(int x, int y, bool byGimmick = false)
        {
            Piece p = pieceMap[x * width + y];
            if (p == null)
            {
                return;
            }
            p.Destory(1, byGimmick);
            DropPiece();
        }

        /// <summary>
        /// Plays particle 26 at localPosition under the board's piece parent.
        /// </summary>
        public void InstantiateParticle(Vector2 localPosition)
        {
            action.InstantiateParticleTest(localPosition, 26);
        }

        /// <summary>
        /// Spawns count copies of one of three serialized prefabs (0 Donuts, 1 Clock, 2 Evi) at a
        /// world pose, one every 0.1 s. Other type values do nothing.
        /// </summary>
        public void GenerateMarco(Vector3 localPos, Quaternion localRot, int type, int count)
        {
            if (type == 0)
            {
                StartCoroutine(GenerateType(Donuts, localPos, localRot, count));
            }
            if (type == 1)
            {
                StartCoroutine(GenerateType(Clock, localPos, localRot, count));
            }
            if (type == 2)
            {
                StartCoroutine(GenerateType(Evi, localPos, localRot, count));
            }
        }

        /// <summary>
        /// count is decremented each round while x stays 0, so the loop makes exactly count
        /// instances.
        /// </summary>
        IEnumerator GenerateType(GameObject Thing, Vector3 localPos, Quaternion localRot, int count)
        {
            int x = 0;
            while (x < count)
            {
                Instantiate(Thing, localPos, localRot);
                yield return new WaitForSeconds(0.1f);
                count--;
            }
        }

        /// <summary>
        /// Object overload: reads both pieces' logical cells and defers to the position overload.
        /// </summary>
        public bool WallCheck(GameObject pointer, GameObject selected)
        {
            Piece pointerPiece = pointer.GetComponent<Piece>();
            Piece selectedPiece = selected.GetComponent<Piece>();
            return WallCheck(new Vector3(pointerPiece.Position.x, pointerPiece.Position.y), new Vector3(selectedPiece.Position.x, selectedPiece.Position.y));
        }

        /// <summary>
        /// Returns true when a wall blocks a swap between cells p and s. The fix gimmick Type on a
        /// cell marks one blocked side: 1 toward larger x, 2 toward larger y, 3 toward smaller x, 4
        /// toward smaller y. drop and IsNextDrop read types 2 and 4 the same way. Only Type is read
        /// here; RuleChecker calls this only when one cell's gimmick state is wall. Example: p (2,
        /// 5) with Type 2 and s (2, 6) is blocked, but s (2, 4) is not.
        /// </summary>
        public bool WallCheck(Vector3 p, Vector3 s)
        {
            int pointerWall = GimmickManager.fixGimmicks[(int)p.x * width + (int)p.y].Type;
            int selectedWall = GimmickManager.fixGimmicks[(int)s.x * width + (int)s.y].Type;
            int px = (int)p.x;
            int py = (int)p.y;
            int sx = (int)s.x;
            int sy = (int)s.y;
            if (pointerWall == 1 && px < sx) return true;
            if (selectedWall == 1 && sx < px) return true;
            if (pointerWall == 2 && py < sy) return true;
            if (selectedWall == 2 && sy < py) return true;
            if (pointerWall == 3 && px > sx) return true;
            if (selectedWall == 3 && sx > px) return true;
            if (pointerWall == 4 && py > sy) return true;
            if (selectedWall == 4 && sy > py) return true;
            return false;
        }

        /// <summary>
        /// Requests a drop after tim seconds, followed by the 0.4 s drop delay.
        /// </summary>
        public void StartWaitAndDrop(float tim)
        {
            StartCoroutine(WaitAndDrop(tim));
        }

        IEnumerator WaitAndDrop(float tim)
        {
            yield return new WaitForSeconds(tim);
            DropPiece(0.4f);
        }

        /// <summary>
        /// Creating a power damages the fix gimmick under the new power piece. A piece board
        /// matching the piece's colour, or a plain board, takes PowerDamage. Rainbow pieces skip
        /// this.
        /// </summary>
        void DestroyFixGimmick(Piece piece)
        {
            if (piece.powerType != PowerType.rainbow)
            {
                int pos = (int)piece.Position.x * Width + (int)piece.Position.y;
                FixGimmick fix = GimmickManager.fixGimmicks[pos];
                if (fix.state == GimmickManager.FixGimmickState.pieceBoard && fix.Type == (int)piece.Type)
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
        /// Empties both piece lists and every map slot. The piece objects themselves are not
        /// destroyed here.
        /// </summary>
        public void DeleteCache()
        {
            PieceBox.Clear();
            GimPieceBox.Clear();
            System.Array.Clear(pieceMap, 0, pieceMap.Length);
        }

        /// <summary>
        /// Creates the piece for cell (x, y) from piece data id, stores it in the map and returns
        /// it; an id of -1 returns null with no change. Class 0 data is taken only from the
        /// PieceBox pool. With an empty pool nothing is created, an error is logged and the cell's
        /// previous content is returned. Class 1 data instantiates the gimmick prefab.
        /// </summary>
        public Piece PieceInstantiate(int x, int y, bool spawn, Vector2 localPosition, Transform pieceParent, int id = -1)
        {
            // Id 57 is rationed. Starting from 3 after Awake or Reset, three requests pass and
            // each lowers keyLimit. Later requests, or all of them once keyOver is set, become id
            // 0.
            if (id == 57)
            {
                if (!keyOver)
                {
                    if (keyLimit > 0)
                    {
                        keyLimit--;
                    }
                    else
                    {
                        id = 0;
                    }
                }
                else
                {
                    id = 0;
                }
            }



            if (id == -1)
            {
                return null;
            }
            // The first call's parent is kept and reused by every later call and by
            // RegenerationPiece.
            if (this.pieceParent == null)
            {
                this.pieceParent = pieceParent;
            }
            // Id 0 means a random colour unless spawn is set; spawn() passes false.
            if (id == 0 && !spawn)
            {
                id = randomPiece(x, y, false);
            }

            JSONNode piecedata = DataManager.GetPieceData(id);
            Piece p = null;

            if (PieceBox.Count > 0 && piecedata["class"].AsInt == 0)
            {
                p = PieceBox[0];
                PieceBox.RemoveAt(0);
            }
            else if (piecedata["class"].AsInt == 1)
            {
                var gim = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Pieces/gimmick_piece", typeof(GameObject)));
                p = gim.GetComponent<GimmickPiece>();
                GimPieceBox.Add(p);
            }
            if (p)
            {
                pieceMap[x * width + y] = p.Init(new Vector2(x, y), this.pieceParent, localPosition, piecedata);
                // A fresh piece must be free to join a new power group, as listProcess checks
                // AlreadyPower.
                pieceMap[x * width + y].AlreadyPower = false;
            }
            else Debug.LogError("バグ");

            return pieceMap[x * width + y];
        }

        /// <summary>
        /// Random colour index from 0 to StageManager.PieceLimit - 1.
        /// </summary>
        int randomAmount()
        {
            return UnityEngine.Random.Range(0, StageManager.PieceLimit);
        }

        /// <summary>
        /// Draws a colour for (_x, _y) that does not make three in a line with the two pieces to
        /// its left or the two below it, and returns it as an id (colour + 1). Both tests share one
        /// retry counter; after more than 100 rejected draws it returns 1. Example: if (_x - 1, _y)
        /// and (_x - 2, _y) both have Type 2, a draw of 2 is rejected and a draw of 4 returns 5.
        /// </summary>
        public int randomPiece(int _x, int _y, bool a = false)
        {
            int rand = -1;
            int safty = 0;
            while (true)
            {
                rand = randomAmount();
                if (_x >= 2 && pieceMap[(_x - 1) * width + _y] != null && pieceMap[(_x - 2) * width + _y] != null)
                {
                    if (rand == (int)pieceMap[(_x - 1) * width + _y].Type && rand == (int)pieceMap[(_x - 2) * width + _y].Type)
                    {
                        if (++safty > 100)
                        {
                            return 1;
                        }
                        continue;
                    }
                }
                if (_y >= 2 && pieceMap[_x * width + _y - 1] != null && pieceMap[_x * width + _y - 2] != null)
                {
                    if (rand == (int)pieceMap[_x * width + _y - 1].Type && rand == (int)pieceMap[_x * width + _y - 2].Type)
                    {
                        if (++safty > 100)
                        {
                            return 1;
                        }
                        continue;
                    }
                }

                return rand + 1;
            }
        }

        /// <summary>
        /// Draws a colour on the flat index. Below index 2 any colour is accepted. Otherwise the
        /// two previous slots must hold pieces, or it keeps drawing, and the draw must differ from
        /// at least one of them. From index 18 it must also differ from at least one of the slots
        /// width and 2 * width back.
        /// </summary>
        int randomPiece(int x, int y)
        {
            int rand = -1;
            int pos = (x * width + y);
            while (true)
            {
                rand = randomAmount();
                if (pos >= 2)
                {
                    if (pieceMap[pos - 1] == null || pieceMap[pos - 2] == null)
                    {
                        continue;
                    }
                    if (rand != (int)pieceMap[pos - 1].Type || rand != (int)pieceMap[pos - 2].Type)
                    {
                        if (pos < 18)
                        {
                            return rand + 1;
                        }
                        else if (pos >= 18)
                        {
                            if (rand != (int)pieceMap[pos - width].Type || rand != (int)pieceMap[pos - width * 2].Type)
                            {
                                return rand + 1;
                            }
                        }
                    }
                }
                else
                {
                    return rand + 1;
                }
            }
        }

        /// <summary>
        /// Chooses and converts the power piece for a group of four or more. Pieces already
        /// carrying a non-rainbow power are noted, linked bombs among them are queued, and every
        /// member is marked linked. If powered members exist, powerPiecePlace picks a plain member
        /// to host the new power; otherwise the piece at pos hosts it. instancePowerPiece decides
        /// the kind. The host is converted with its sound, fix gimmick damage and score, then the
        /// queued bombs and the group's other arrows fire. Returns the host, or null when none is
        /// found.
        /// </summary>
        public Piece PiecePower(List<Piece> pieceList, PieceType type, Vector2 pos)
        {
            int powerX = (int)pos.x;
            int powerY = (int)pos.y;
            bool Istandart = false;
            List<Piece> boomList = new List<Piece>();
            Piece bomb = null;
            List<Piece> tmp = new List<Piece>();
            foreach (var item in pieceList)
            {
                if (item.powerType != PowerType.none && item.powerType != PowerType.rainbow)
                {
                    tmp.Add(item);

                    if (item.IsLinckedPiece && item.powerType == PowerType.initiatingBomb)
                    {
                        boomList.Add(item);
                    }
                }

                item.IsLinckedPiece = true;
            }

            Vector3 pos2 = getStandardPiece(pieceList);

            // The host moves off pos only when the group already contains powered pieces; those
            // fire and are removed further down.
            if (tmp.Count > 0)
            {
                powerPiecePlace(pieceList, pos2);
            }
            if (tmp.Count > 0)
            {
                foreach (var standPosAll in pieceList)
                {
                    // The first member marked Istandart becomes the host, and pos moves to its
                    // cell.
                    if (standPosAll.Istandart && !Istandart)
                    {
                        pos = new Vector2(standPosAll.Position.x, standPosAll.Position.y);
                        bomb = standPosAll;
                        Istandart = true;
                    }
                }
            }
            // Fallback: the piece at the anchor cell.
            if (!bomb)
            {
                Piece p = PieceMap[(int)pos.x * width + (int)pos.y];
                if (p)
                {
                    bomb = p;
                }

            }
            if (bomb)
            {
                bomb.powerType = instancePowerPiece(pieceList, pos);
            }

            // Each kind sets its own score: 120 for a bomb, 90 for either arrow, 150 for a
            // rainbow.
            if (bomb != null && bomb.powerType == PowerType.initiatingBomb)
            {
                AudioManager.PlaySoundEffect(AudioManager.GameSe.bombGet, 1f);
                Debug.Log("Bomb Dekita");
                DestroyFixGimmick(bomb);
                bomb.ChangeState(PieceState.bomb, type);
                bomb.IsAnimationFinish = false;
                bomb.AlreadyPower = false;
                DropPiece();
                GameManager.action.PuzzleScore = 120;
            }
            else if (bomb != null && bomb.powerType == PowerType.arrowHorizontal)
            {
                AudioManager.PlaySoundEffect(AudioManager.GameSe.yajirushiGet, 1f);
                DestroyFixGimmick(bomb);
                bomb.AlreadyPower = false;
                Debug.Log("Arrow Dekita");
                bomb.ChangeState(PieceState.arrowHorizontal, type);
                bomb.IsAnimationFinish = false;
                DropPiece();
                GameManager.action.PuzzleScore = 90;
            }
            else if (bomb != null && bomb.powerType == PowerType.arrowVertical)
            {
                Debug.Log("Arrow Dekita3");
                AudioManager.PlaySoundEffect(AudioManager.GameSe.yajirushiGet, 1f);
                DestroyFixGimmick(bomb);
                bomb.AlreadyPower = false;
                bomb.ChangeState(PieceState.arrowVertical, type);
                bomb.IsAnimationFinish = false;
                DropPiece();
                GameManager.action.PuzzleScore = 90;
            }
            else if (bomb != null && bomb.powerType == PowerType.rainbow)
            {
                AudioManager.PlaySoundEffect(AudioManager.GameSe.rainbowGet, 1f);
                DestroyFixGimmick(bomb);
                // A rainbow gets no colour. ChangeState receives a fixed type, and type becomes
                // none, which is then stored as the host's Type below.
                bomb.ChangeState(PieceState.rainbow, PieceType.aoyama);
                bomb.AlreadyPower = false;
                type = PieceType.none;
                bomb.IsAnimationFinish = false;
                DropPiece();
                GameManager.action.PuzzleScore = 150;

            }

            if (bomb)
            {
                bomb.Type = type;
            }


            // Powers already in the group fire now from their own cells, so combining into a new
            // power also uses the old ones. The new host is skipped.
            if (tmp.Count > 0)
            {
                foreach (var item in boomList)
                {
                    PowerProcess(PowerType.initiatingBomb, item.Position, item.Type);
                    item.FinishBoomDestory();
                }

                foreach (var item in pieceList)
                {
                    if (item == bomb)
                    {
                        continue;
                    }
                    if (item.powerType == PowerType.arrowHorizontal || item.powerType == PowerType.arrowVertical)
                    {
                        PowerProcess(item.powerType, item.Position, item.Type);

                        item.ArrowDestroy();
                    }
                }



            }
            // The grid object under the host takes damage with the host's final Type.
            if (bomb)
            {
                Vector2 bombPoss = bomb.Position;
                GridManager.GridObjDamage((int)bombPoss.x, (int)bomb.Position.y, bomb.Type);
            }
            DropPiece();
            return bomb;
        }

        /// <summary>
        /// Returns a Vector3 whose x is the smallest column in the group and whose y is a row read
        /// from the pieces in that column. Its z is the largest row seen in the whole group.
        /// </summary>
        Vector3 getStandardPiece(List<Piece> piece)
        {
            int minX = checkMinXCordinate(piece);
            float Ycord = piece[0].Position.y, templinckY = piece[0].Position.y, templinckY2 = piece[0].Position.y;
            float linckY = 0;
            int colCount = 0;
            for (int i = 1; i < piece.Count; i++)
            {
                if (piece[i].Position.x == minX)
                {
                    colCount++;
                    Ycord = Ycord < piece[i].Position.y ? Ycord : piece[i].Position.y;
                    templinckY = Ycord > piece[i].Position.y ? Ycord : piece[i].Position.y;
                }
                templinckY2 = templinckY2 > piece[i].Position.y ? templinckY2 : piece[i].Position.y;
            }
            if (colCount == 1)
            {
                Ycord = templinckY;
            }
            Vector3 pos = new Vector3(minX, templinckY, templinckY2);
            return pos;
        }

        /// <summary>
        /// Smallest x among the pieces, truncated to int. Example: x values 4, 2 and 3 give 2.
        /// </summary>
        int checkMinXCordinate(List<Piece> piece)
        {
            float temp = piece[0].Position.x;
            for (int i = 1; i < piece.Count; i++)
            {
                temp = temp < piece[i].Position.x ? temp : piece[i].Position.x;
            }
            return (int)temp;
        }

        /// <summary>
        /// Marks one host candidate. Among the group's cells in ascending index order, the first
        /// that holds a linked plain piece gets Istandart. tempPmap copies references, so the flag
        /// lands on the real piece. Example: cells at indexes 20, 21 and 29, with 20 holding an
        /// arrow, mark the piece at 21.
        /// </summary>
        void powerPiecePlace(List<Piece> pieceList, Vector3 stanPos)
        {
            Piece[] tempPmap = new Piece[width * height];
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    tempPmap[i * width + j] = PieceMap[i * width + j];
                }
            }
            List<int> posList = new List<int>();
            foreach (var item in pieceList)
            {
                posList.Add((int)item.Position.x * width + (int)item.Position.y);
            }
            posList.Sort();
            foreach (var item in posList)
            {
                if (tempPmap[item] != null && tempPmap[item].IsLinckedPiece && tempPmap[item].powerType == PowerType.none)
                {
                    tempPmap[item].Istandart = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Decides the power kind from the group's shape around pos. A group of seven or more makes
        /// a rainbow if any member shares its column or its row with at least four others, and a
        /// bomb otherwise. A smaller group makes a rainbow when five share pos's column or row, a
        /// vertical arrow when all four share its column, a horizontal arrow when all four share
        /// its row, and a bomb otherwise. Example: an L of five with its corner at pos counts 3 and
        /// 3 and gives a bomb.
        /// </summary>
        PowerType instancePowerPiece(List<Piece> pieces, Vector2 pos)
        {
            int countOnX = 0, countOnY = 0;
            foreach (var item in pieces)
            {
                if (!item) continue;
                if (item.Position.x == pos.x)
                {
                    countOnX++;
                }
                if (item.Position.y == pos.y)
                {
                    countOnY++;
                }
            }

            if (pieces.Count >= 7)
            {
                foreach (var item in pieces)
                {
                    if (!item) continue;

                    int sameXCount = 0, sameYCount = 0;
                    var tmp = item;
                    var _tmp = pieces;
                    foreach (var item2 in _tmp)
                    {
                        if (item2.Position.x == tmp.Position.x)
                        {
                            sameXCount++;
                        }
                        if (item2.Position.y == tmp.Position.y)
                        {
                            sameYCount++;
                        }
                    }
                    if (sameXCount >= 5 || sameYCount >= 5)
                    {
                        return PowerType.rainbow;
                    }
                }

                return PowerType.initiatingBomb;
            }
            else
            {
                if (countOnX >= 5 || countOnY >= 5)
                {
                    return PowerType.rainbow;
                }
                if (pieces != null)
                {
                    if (countOnX == 4 && pieces.Count == 4)
                    {
                        return PowerType.arrowVertical;
                    }
                    if (countOnY == 4 && pieces.Count == 4)
                    {
                        return PowerType.arrowHorizontal;
                    }
                }
                else
                {
                    Debug.LogError("Bagu");
                }
            }
            return PowerType.initiatingBomb;
        }

        /// <summary>
        /// Alternative host search from the cell (pos.x, pos.y). A plain piece there is marked
        /// directly; a powered one sends the search to checkTopOrBottom and checkRight, stopping at
        /// the first success.
        /// </summary>
        void powerPiecePlace1(List<Piece> pieces, Vector3 pos)
        {
            float linckedYcord = pos.z;
            for (int i = 0; i < pieces.Count; i++)
            {
                if (pieces[i].Position.x == pos.x && pieces[i].Position.y == pos.y)
                {
                    if (pieces[i].powerType == PowerType.none)
                    {
                        pieces[i].Istandart = true;
                    }
                    else
                    {
                        if (checkTopOrBottom((int)pieces[i].Position.x, Mathf.RoundToInt(linckedYcord)))
                        {
                            break;
                        }
                        else if (checkTopOrBottom((int)pieces[i].Position.x, (int)pieces[i].Position.y - 1))
                        {
                            break;
                        }
                        else if (checkRight((int)pieces[i].Position.x + 1, (int)pieces[i].Position.y, Mathf.RoundToInt(linckedYcord)))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the piece at (x, y) as host when it is linked and plain, and returns true. For a
        /// linked powered piece it searches one row lower and then to the right. Returns false for
        /// y below 0 or when nothing is marked.
        /// </summary>
        bool checkTopOrBottom(int x, int y)
        {
            if (y < 0)
            {
                return false;
            }


            if (PieceMap[x * width + y] != null)
            {
                if (PieceMap[x * width + y].IsLinckedPiece)
                {
                    if (PieceMap[x * width + y].powerType == PowerType.none)
                    {
                        PieceMap[x * width + y].Istandart = true;
                        return true;
                    }
                    else
                    {
                        checkTopOrBottom((int)PieceMap[x * width + y].Position.x, (int)PieceMap[x * width + y].Position.y - 1);
                        if (checkRight((int)PieceMap[x * width + y].Position.x + 1, (int)PieceMap[x * width + y].Position.y, 0))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Right-hand step of the host search. It marks a linked plain piece it finds; otherwise it
        /// tries the cells checkTopOrBottom reaches before moving one more column right.
        /// </summary>
        bool checkRight(int x, int y, int linckYcor = 0)
        {
            if (x > width)
            {
                return false;
            }
            y = 3;
            Piece checkPiece = PieceMap[x * width + y];
            if (PieceMap[x * width + y] != null && PieceMap[x * width + y].IsLinckedPiece)
            {
                if (checkPiece.powerType == PowerType.none)
                {
                    checkPiece.Istandart = true;
                    Debug.Log(checkPiece.Position.x + " , " + checkPiece.Position.y);
                    return true;
                }
                else
                {
                    if (checkTopOrBottom((int)checkPiece.Position.x, linckYcor))
                    {
                        return true;
                    }
                    if (checkTopOrBottom((int)checkPiece.Position.x, (int)checkPiece.Position.y - 1))
                    {
                        return true;
                    }
                    checkRight((int)checkPiece.Position.x + 1, (int)checkPiece.Position.y, linckYcor);
                }
            }
            return false;
        }

        /// <summary>
        /// Dispatches a power effect at pos. arrowVertical clears the cells sharing pos's y
        /// (destoryRaw), and arrowHorizontal clears those sharing its x (destroyCollumn). Rainbow
        /// and combination effects run as coroutines, so this returns before they finish.
        /// </summary>
        public void PowerProcess(PowerType power, Vector2 pos, PieceType type, bool special = false, Piece local = null)
        {
            int posX = (int)pos.x;
            int posY = (int)pos.y;
            switch (power)
            {
                case PowerType.initiatingBomb:
                    initiatingBoom(posX, posY, type, special, 0.7f);
                    break;
                case PowerType.exprosionBomb:
                    selectFinishBoom(posX, posY, type, special);
                    break;
                case PowerType.arrowVertical:
                    destoryRaw(posX, posY, type);
                    break;
                case PowerType.arrowHorizontal:
                    destroyCollumn(posX, posY, type);
                    break;
                case PowerType.rainbow:
                    StartCoroutine(rainbowDestroyType(type, pos, special, local));
                    break;
                case PowerType.arrow_bomb:
                    StartCoroutine(arrowAndBoom(posX, posY, type));
                    break;
                case PowerType.rainbow_arrow:
                    StartCoroutine(rainbowAndArrow(type, pos));
                    break;
                case PowerType.rainbow_bomb:
                    StartCoroutine(rainbowAndBomb(type, pos));
                    break;
                case PowerType.rainbow_rainbow:
                    StartCoroutine(rainbowAndRainbow(type, pos));
                    break;
            }
        }

        /// <summary>
        /// Bomb blast. It requests a drop dropTime seconds later, then hits each cell within range
        /// of (posX, posY): range 1 is the 3 by 3 square, and special gives range 2, the 5 by 5
        /// square. The centre is skipped, because the bomb itself is removed by its caller, and
        /// off-board cells are skipped too.
        /// </summary>
        void initiatingBoom(int posX, int posY, PieceType type, bool special = false, float dropTime = 0.7f)
        {
            FixGimmick fix = GimmickManager.fixGimmicks[posX * width + posY];

            // The drop is queued first. If no cycle is pending, the blast's removals below happen
            // within its delay, so the board falls once after them.
            DropPiece(dropTime);
            AudioManager.PlaySoundEffect(AudioManager.GameSe.bombUse1, 1f);
            action.InstantiateParticleTest(new Vector2(posX, posY), 8);
            int range = 1;
            if (special)
            {
                range = 2;
                action.InstantiateParticleTest(new Vector2(posX, posY), 69);
            }
            else
            {
                action.InstantiateParticleTest(new Vector2(posX, posY), 8);
            }

            for (int x = posX - range; x <= posX + range; x++)
            {
                for (int y = posY - range; y <= posY + range; y++)
                {
                    if (x == posX && y == posY)
                    {
                        continue;
                    }
                    if (x >= 0 && x < width && y >= 0 && y < height)
                    {
                        powerPieceActionProcess(x, y, type);
                    }
                }
            }
        }

        /// <summary>
        /// special picks the larger finishing blast.
        /// </summary>
        void selectFinishBoom(int posX, int posY, PieceType type, bool special)
        {
            if (special)
            {
                finishSpecialBoom(posX, posY, type);
            }
            else
            {
                finishBoom(posX, posY, type);
            }
        }

        /// <summary>
        /// Finishing blast. Offsets from -2 to 2 are kept when |x * y| is at most 1, which leaves
        /// the 3 by 3 square plus the four cells two steps straight out: 12 cells besides the
        /// centre. Off-board cells go to powerPieceActionProcess, which only requests a drop for
        /// them.
        /// </summary>
        void finishBoom(int posX, int posY, PieceType type)
        {
            DropPiece();
            AudioManager.PlaySoundEffect(AudioManager.GameSe.bombUse1, 1f);

            action.InstantiateParticleTest(new Vector2(posX, posY), 8);
            for (int x = -2; x < 3; x++)
            {
                for (int y = -2; y < 3; y++)
                {
                    if (x * y >= 2 || x * y <= -2)
                    {
                        continue;
                    }

                    if (x == 0 && y == 0)
                    {
                        continue;
                    }

                    powerPieceActionProcess(posX + x, posY + y, type);
                }
            }
        }

        /// <summary>
        /// Larger finishing blast. Offsets from -3 to 3 are kept when |x * y| is at most 2, giving
        /// 7 + 10 + 6 + 2 = 25 cells counted by column, or 24 without the centre.
        /// </summary>
        void finishSpecialBoom(int posX, int posY, PieceType type)
        {
            DropPiece();
            AudioManager.PlaySoundEffect(AudioManager.GameSe.bombUse1, 1f);
            action.InstantiateParticleTest(new Vector2(posX, posY), 69);
            for (int x = -3; x < 4; x++)
            {
                for (int y = -3; y < 4; y++)
                {
                    if (x * y >= 3 || x * y <= -3)
                    {
                        continue;
                    }

                    if (x == 0 && y == 0)
                    {
                        continue;
                    }

                    powerPieceActionProcess(posX + x, posY + y, type);
                }
            }
        }

        /// <summary>
        /// Beam along the cells sharing y with (x, y), in both directions.
        /// </summary>
        void destoryRaw(int x, int y, PieceType type)
        {
            DropPiece();
            AudioManager.PlaySoundEffect(AudioManager.GameSe.yajirushiUse, 1f);
            action.InstantiateParticleTest(new Vector2(x, y), 0);
            ArrowListProcessInt(new Vector2(x, y), false, type);

        }

        /// <summary>
        /// Beam along the cells sharing x with (x, y), in both directions.
        /// </summary>
        void destroyCollumn(int x, int y, PieceType type)
        {
            DropPiece();
            AudioManager.PlaySoundEffect(AudioManager.GameSe.yajirushiUse, 1f);
            action.InstantiateParticleTest(new Vector2(x, y), 1);
            ArrowListProcessInt(new Vector2(x, y), true, type);
        }

        /// <summary>
        /// Collects the cell indexes on both sides of pos, nearest first: above and below when
        /// collumn is set, right and left otherwise. It runs one startArrowDestroy coroutine per
        /// side, so both halves travel outward together. pos itself is not included.
        /// </summary>
        void ArrowListProcessInt(Vector2 pos, bool collumn, PieceType type)
        {
            List<int> pieceListTop = new List<int>();
            List<int> pieceListBot = new List<int>();
            if (collumn)
            {
                pieceListTop = getTopInt(pos);
                pieceListBot = getBotInt(pos);
            }
            else
            {
                pieceListBot = getLeftInt(pos);
                pieceListTop = getRightInt(pos);
            }

            // Nothing starts when pos has no cells on either side.
            if (pieceListTop.Count + pieceListBot.Count > 0)
            {
                StopCoroutine("startArrowDestroy");
                StartCoroutine(startArrowDestroy(pieceListTop, type));
                StartCoroutine(startArrowDestroy(pieceListBot, type));
            }
        }

        /// <summary>
        /// Walks one beam outward from the nearest cell. Each cell's move gimmick is damaged first,
        /// and if it is still a cube-type gimmick afterwards the beam stops there. Otherwise a
        /// piece is removed with pieceDestoryProcess (keys survive it), or an idle rainbow is fired
        /// with the beam's colour. The beam pauses 0.04 s after a hit or 0.02 s on an empty cell,
        /// and requests a drop at the end.
        /// </summary>
        IEnumerator startArrowDestroy(List<int> pieceList, PieceType type)
        {
            foreach (var number in pieceList)
            {
                Piece piece = pieceMap[number];
                MoveGimmick gim = GimmickManager.moveGimmicks[number];
                FixGimmick fix = GimmickManager.fixGimmicks[number];

                // The state is read after PowerDamage, so a cube whose state changes from this hit
                // no longer stops the beam.
                gim.PowerDamage();
                if (gim.state == GimmickManager.MoveGimmickState.cube ||
                    gim.state == GimmickManager.MoveGimmickState.starCube ||
                    gim.state == GimmickManager.MoveGimmickState.donutCube ||
                    gim.state == GimmickManager.MoveGimmickState.eviCube ||
                    gim.state == GimmickManager.MoveGimmickState.timeCube
                    )
                {
                    break;
                }

                // Heart bombs and keys are handed to pieceDestoryProcess like ordinary pieces; it
                // keeps keys.
                if (piece != null && piece.State == PieceState.heartBomb)
                {
                    pieceDestoryProcess(piece);
                    yield return new WaitForSeconds(0.04f);
                }
                else if (piece != null && piece.State == PieceState.key)
                {
                    pieceDestoryProcess(piece);
                    yield return new WaitForSeconds(0.04f);
                }
                else if (piece != null && piece.powerType != PowerType.rainbow)
                {
                    pieceDestoryProcess(piece);
                    yield return new WaitForSeconds(0.04f);
                }
                else if (piece != null && piece.powerType == PowerType.rainbow && !piece.IsPowerAction)
                {
                    // Marking the rainbow first stops other beams and blasts from firing it again.
                    piece.IsPowerAction = true;
                    StartCoroutine(rainbowDestroyType(type, piece.Position));
                    pieceDestoryProcess(piece);
                    yield return new WaitForSeconds(0.04f);
                }
                else
                {
                    yield return new WaitForSeconds(0.02f);
                }


            }
            DropPiece();
        }

        /// <summary>
        /// Bomb plus arrow. It holds drops, blasts the 3 by 3 square, then fires three-wide beams.
        /// The beam cell lists start just outside that square and are captured as fixed indexes
        /// before the waits. After 0.5 s the three rows fire left and right, after another 0.3 s
        /// the three columns fire up and down, and drops resume one frame later while the beams may
        /// still be running.
        /// </summary>
        IEnumerator arrowAndBoom(int posX, int posY, PieceType type)
        {
            StopDrop = true;
            initiatingBoom(posX, posY, type);
            action.InstantiateParticleTest(new Vector2(posX, posY), 57);
            List<int> collumnTopPieceList1 = new List<int>();
            List<int> collumnTopPieceList2 = new List<int>();
            List<int> collumnTopPieceList3 = new List<int>();

            List<int> collumnBotPieceList1 = new List<int>();
            List<int> collumnBotPieceList2 = new List<int>();
            List<int> collumnBotPieceList3 = new List<int>();

            List<int> rowLeftPieceList1 = new List<int>();
            List<int> rowLeftPieceList2 = new List<int>();
            List<int> rowLeftPieceList3 = new List<int>();

            List<int> rowRightPieceList1 = new List<int>();
            List<int> rowRightPieceList2 = new List<int>();
            List<int> rowRightPieceList3 = new List<int>();

            // getTopInt starts one past the given row, so passing posY + 1 begins at posY + 2,
            // just outside the blast square. The other three directions use the same offset.
            collumnTopPieceList1 = getTopInt(new Vector2(posX - 1, posY + 1));
            collumnTopPieceList2 = getTopInt(new Vector2(posX, posY + 1));
            collumnTopPieceList3 = getTopInt(new Vector2(posX + 1, posY + 1));

            collumnBotPieceList1 = getBotInt(new Vector2(posX - 1, posY - 1));
            collumnBotPieceList2 = getBotInt(new Vector2(posX, posY - 1));
            collumnBotPieceList3 = getBotInt(new Vector2(posX + 1, posY - 1));


            rowLeftPieceList1 = getLeftInt(new Vector2(posX - 1, posY + 1));
            rowLeftPieceList2 = getLeftInt(new Vector2(posX - 1, posY));
            rowLeftPieceList3 = getLeftInt(new Vector2(posX - 1, posY - 1));

            rowRightPieceList1 = getRightInt(new Vector2(posX + 1, posY + 1));
            rowRightPieceList2 = getRightInt(new Vector2(posX + 1, posY));
            rowRightPieceList3 = getRightInt(new Vector2(posX + 1, posY - 1));


            // Rows go first and columns 0.3 s later, each with its own sound and particle.
            yield return new WaitForSeconds(0.5f);

            AudioManager.PlaySoundEffect(AudioManager.GameSe.yajirushiBomb, 1f);
            action.InstantiateParticleTest(new Vector2(posX, posY), 51);
            StartCoroutine(startArrowDestroy(rowLeftPieceList1, type));
            StartCoroutine(startArrowDestroy(rowLeftPieceList2, type));
            StartCoroutine(startArrowDestroy(rowLeftPieceList3, type));
            StartCoroutine(startArrowDestroy(rowRightPieceList1, type));
            StartCoroutine(startArrowDestroy(rowRightPieceList2, type));
            StartCoroutine(startArrowDestroy(rowRightPieceList3, type));


            yield return new WaitForSeconds(0.3f);
            AudioManager.PlaySoundEffect(AudioManager.GameSe.yajirushiBomb, 1f);
            action.InstantiateParticleTest(new Vector2(posX, posY), 52);
            StartCoroutine(startArrowDestroy(collumnTopPieceList1, type));
            StartCoroutine(startArrowDestroy(collumnTopPieceList2, type));
            StartCoroutine(startArrowDestroy(collumnTopPieceList3, type));
            StartCoroutine(startArrowDestroy(collumnBotPieceList1, type));
            StartCoroutine(startArrowDestroy(collumnBotPieceList2, type));
            StartCoroutine(startArrowDestroy(collumnBotPieceList3, type));

            // Drops resume one frame after the column beams start, and those beams keep working
            // through their captured indexes afterwards.
            yield return new WaitForEndOfFrame();
            StopDrop = false;
            DropPiece();

        }

        /// <summary>
        /// Piece list for each cell above pos in its column, nearest first, nulls included; empty
        /// if pos is off the board.
        /// </summary>
        List<Piece> getTop(Vector2 pos)
        {
            List<Piece> pieceList = new List<Piece>();
            for (int i = (int)pos.y + 1; i < height; i++)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    Piece piece = PieceMap[(int)pos.x * width + i];
                    if (i != pos.y)
                    {
                        pieceList.Add(piece);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Index list for each cell above pos in its column, nearest first; empty if pos is off the
        /// board.
        /// </summary>
        List<int> getTopInt(Vector2 pos)
        {
            List<int> pieceList = new List<int>();
            for (int i = (int)pos.y + 1; i < height; i++)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    int pos_1d = (int)pos.x * width + i;
                    Piece piece = pieceMap[pos_1d];
                    if (i != pos.y)
                    {
                        pieceList.Add(pos_1d);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Piece list for each cell below pos, nearest first, nulls included.
        /// </summary>
        List<Piece> getBot(Vector2 pos)
        {
            List<Piece> pieceList = new List<Piece>();
            for (int i = (int)pos.y - 1; i >= 0; i--)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    Piece piece = PieceMap[(int)pos.x * width + i];
                    if (i != pos.y)
                    {
                        pieceList.Add(piece);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Index list for each cell below pos, nearest first.
        /// </summary>
        List<int> getBotInt(Vector2 pos)
        {
            List<int> pieceList = new List<int>();
            for (int i = (int)pos.y - 1; i >= 0; i--)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    int pos_1d = (int)pos.x * width + i;
                    Piece piece = pieceMap[pos_1d];
                    if (i != pos.y)
                    {
                        pieceList.Add(pos_1d);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Piece list for each cell to the right of pos (larger x), nulls included.
        /// </summary>
        List<Piece> getRight(Vector2 pos)
        {
            List<Piece> pieceList = new List<Piece>();
            for (int i = (int)pos.x + 1; i < width; i++)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    Piece piece = PieceMap[i * width + (int)pos.y];
                    if (i != pos.x)
                    {
                        pieceList.Add(piece);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Index list for each cell to the right of pos, nearest first.
        /// </summary>
        List<int> getRightInt(Vector2 pos)
        {
            List<int> pieceList = new List<int>();
            for (int i = (int)pos.x + 1; i < width; i++)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    int pos_1d = i * width + (int)pos.y;
                    Piece piece = pieceMap[pos_1d];
                    if (i != pos.x)
                    {
                        pieceList.Add(pos_1d);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Piece list for each cell to the left of pos (smaller x), nulls included.
        /// </summary>
        List<Piece> getLeft(Vector2 pos)
        {
            List<Piece> pieceList = new List<Piece>();
            for (int i = (int)pos.x - 1; i >= 0; i--)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    Piece piece = PieceMap[i * width + (int)pos.y];
                    MoveGimmick gim = GimmickManager.moveGimmicks[(int)pos.x * width + (int)pos.y];
                    if (i != pos.x)
                    {
                        pieceList.Add(piece);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Index list for each cell to the left of pos, nearest first.
        /// </summary>
        List<int> getLeftInt(Vector2 pos)
        {
            List<int> pieceList = new List<int>();
            for (int i = (int)pos.x - 1; i >= 0; i--)
            {
                if ((int)pos.x >= 0 && (int)pos.y >= 0 && (int)pos.y < Height && (int)pos.x < Width)
                {
                    int pos_1d = i * width + (int)pos.y;
                    Piece piece = pieceMap[pos_1d];
                    if (i != pos.x)
                    {
                        pieceList.Add(pos_1d);
                    }
                }
            }
            return pieceList;
        }

        /// <summary>
        /// Beam walk over a piece list. Null entries are skipped, a cube-type gimmick stops the
        /// walk, a rainbow fires with its own colour, and each step waits 0.02 s.
        /// </summary>
        IEnumerator startDestory(List<Piece> pieceList)
        {
            foreach (var piece in pieceList)
            {
                Debug.Log(piece);
                if (piece == null) { continue; }
                Vector2 pos = piece.Position;
                int x = (int)pos.x;
                int y = (int)piece.Position.y;
                MoveGimmick gim = GimmickManager.moveGimmicks[x * width + y];
                FixGimmick fix = GimmickManager.fixGimmicks[x * width + y];

                gim.PowerDamage();
                if (gim.state == GimmickManager.MoveGimmickState.cube ||
                    gim.state == GimmickManager.MoveGimmickState.starCube ||
                    gim.state == GimmickManager.MoveGimmickState.donutCube ||
                    gim.state == GimmickManager.MoveGimmickState.eviCube ||
                    gim.state == GimmickManager.MoveGimmickState.timeCube
                    )
                {
                    break;
                }
                Debug.Log("ギミック: " + gim.state);

                if (piece != null && piece.powerType != PowerType.rainbow)
                {
                    pieceDestoryProcess(piece);
                }
                else if (piece != null && piece.powerType == PowerType.rainbow && !piece.IsPowerAction)
                {
                    piece.IsPowerAction = true;
                    StartCoroutine(rainbowDestroyType(piece.Type, piece.Position));
                    pieceDestoryProcess(piece);
                }

                yield return new WaitForSeconds(0.02f);
            }
        }


        /// <summary>
        /// Rainbow effect. It holds drops and removes each non-rainbow piece of the given colour
        /// whose State is at most dyna, damaging both gimmicks under it, 0.03 s apart, going
        /// through the cells of one x before the next. With boom set it then waits 1.5 s and
        /// repeats for a different random colour, one piece per frame and without the fix-gimmick
        /// damage. After 0.2 s more it removes the piece at pos. At the end drops resume and one is
        /// requested.
        /// </summary>
        IEnumerator rainbowDestroyType(PieceType type, Vector3 pos, bool boom = false, Piece local = null)
        {
            action.InstantiateParticleTest(new Vector2(pos.x, pos.y), 66);
            StopDrop = true;
            AudioManager.PlaySoundEffect(AudioManager.GameSe.rainbowUse, 1f);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Piece piece1 = PieceMap[x * width + y];
                    // The State bound leaves key, eviBlock, dount, clock, heartBomb, heavyBallon
                    // and mato in place.
                    if (piece1 != null && piece1.Type == type && piece1.powerType != PowerType.rainbow && piece1.State <= PieceState.dyna)
                    {
                        GimmickManager.moveGimmicks[x * width + y].PowerDamage();
                        GimmickManager.fixGimmicks[x * width + y].PowerDamage();
                        pieceDestoryProcess(piece1, true);
                        yield return new WaitForSeconds(0.03f);
                    }

                }
            }
            if (boom)
            {
                yield return new WaitForSeconds(1.5f);
                action.InstantiateParticleTest(new Vector2(pos.x, pos.y), 66);

                // randomCheck ensures the second colour differs from the first.
                type = randomCheck(type);
                Debug.Log(type);
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        Piece piece2 = PieceMap[x * width + y];
                        FixGimmick fix1 = GimmickManager.fixGimmicks[x * width + y];
                        if (piece2 != null && piece2.Type == type && piece2.powerType != PowerType.rainbow && piece2.State <= PieceState.dyna)
                        {
                            GimmickManager.moveGimmicks[x * width + y].PowerDamage();
                            pieceDestoryProcess(piece2, true);
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                yield return new WaitForSeconds(0.2f);

                int index = (int)pos.x * width + (int)pos.y;
                if (PieceMap[index] != null)
                {
                    GimmickManager.moveGimmicks[index].PowerDamage();
                    PieceMap[index].ArrowDestroy();
                }
            }
            StopDrop = false;
            DropPiece();
        }

        /// <summary>
        /// Draws a colour index from 0 to PieceSprites.Length - 7, and draws again recursively
        /// while it equals type.
        /// </summary>
        PieceType randomCheck(PieceType type)
        {
            PieceType tmp = type;
            int rand = UnityEngine.Random.Range(0, PieceSprites.Length-6);
            if ((int)tmp == rand)
            {
                return randomCheck((PieceType)rand);
            }
            return (PieceType)rand;
        }

        /// <summary>
        /// Rainbow plus arrow. Each piece of the colour becomes a vertical or horizontal arrow at
        /// random, since Random.Range(0, 2) gives 0 or 1. After 0.3 s the board is scanned and
        /// every arrow found, whether converted here or already present, fires and is removed, 0.17
        /// s apart. Drops resume 0.5 s after the last one.
        /// </summary>
        IEnumerator rainbowAndArrow(PieceType type, Vector3 pos)
        {
            StopDrop = true;
            AudioManager.PlaySoundEffect(AudioManager.GameSe.rainbowUse, 1f);
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    Piece p = PieceMap[x * width + y];
                    if (p != null && p.Type == type)
                    {
                        if(UnityEngine.Random.Range(0, 2) == 1)
                        {
                            p.ChangeState(PieceState.arrowVertical, type);
                            p.powerType = PowerType.arrowVertical;
                        }
                        else
                        {
                            p.powerType = PowerType.arrowHorizontal;
                            p.ChangeState(PieceState.arrowHorizontal, type);
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.3f);

            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    int position = x * width + y;
                    Piece p = PieceMap[position];
                    MoveGimmick gim = GimmickManager.moveGimmicks[position];
                    FixGimmick fix = GimmickManager.fixGimmicks[position];
                    if (p != null && p.powerType == PowerType.arrowHorizontal)
                    {
                        destroyCollumn(x, y, type);
                        gim.PowerDamage();
                        p.ArrowDestroy();
                        yield return new WaitForSeconds(0.17f);
                    }
                    else if (p != null && p.powerType == PowerType.arrowVertical)
                    {
                        destoryRaw(x, y, type);
                        gim.PowerDamage();
                        p.ArrowDestroy();
                        yield return new WaitForSeconds(0.17f);
                    }
                }
            }
            yield return new WaitForSeconds(0.5f);
            StopDrop = false;
            DropPiece();
        }

        /// <summary>
        /// Clears one colour, waits 3 s, then clears another colour drawn from 0 to PieceLimit - 1,
        /// drawing again until it differs from the first. The two rainbowDestroyType runs handle
        /// StopDrop.
        /// </summary>
        IEnumerator rainbowAndBomb(PieceType type, Vector3 pos)
        {
            int tmp = (int)type;
            int pieceCount = 8;

            AudioManager.PlaySoundEffect(AudioManager.GameSe.rainbowUse, 1f);

            StartCoroutine(rainbowDestroyType(type,pos));
            yield return new WaitForSeconds(3f);

            while (true)
            {
                pieceCount =  UnityEngine.Random.Range(0, StageManager.PieceLimit);
                if (tmp != pieceCount)
                {
                    break;
                }
            }
            Debug.Log("num "+ pieceCount);

            StartCoroutine(rainbowDestroyType((PieceType)pieceCount,pos));
        }


        /// <summary>
        /// Removes each piece on the board, one per frame, using rainbow-style destruction, and
        /// holds drops until done. PuzzleScore is assigned 40 for each piece.
        /// </summary>
        IEnumerator rainbowAndRainbow(PieceType type, Vector3 pos)
        {
            StopDrop = true;
            AudioManager.PlaySoundEffect(AudioManager.GameSe.rainbowUse, 1f);
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    int position = x * width + y;
                    Piece p = PieceMap[position];
                    MoveGimmick gim = GimmickManager.moveGimmicks[position];
                    FixGimmick fix = GimmickManager.fixGimmicks[position];
                    if (p != null)
                    {
                        pieceDestoryProcess(p, true);
                        GameManager.action.PuzzleScore = 40;
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            StopDrop = false;
            DropPiece();
        }


        /// <summary>
        /// Walks a spiral of flat indexes outward from pos, alternating runs of plus or minus 9 and
        /// plus or minus 1 steps with run lengths growing each turn. It logs each index inside the
        /// map and touches no piece.
        /// </summary>
        IEnumerator rainbowAndRainbow2(int type, Vector3 pos)
        {
            StopDrop = true;
            Piece[] map = new Piece[width * height];
            int piecePos = (int)pos.x * width + (int)pos.y;
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    map[x * width + y] = PieceMap[x * width + y];
                }
            }

            List<Piece> pieceBox = new List<Piece>();

            for (int j = 2, oldwidth = 0, oldheight = 0, curPos = piecePos, i = 0; i < width; ++j, ++i)
            {
                for (int _x = 1; _x < j; ++_x)
                {
                    int _width = 9;
                    if (j % 2 == 0)
                    {
                        _width = -_width;
                    }
                    curPos += _width;
                    if (curPos >= 0 && curPos >= 0 && curPos <= (width * height) - 1)
                    {
                        Debug.Log(curPos);
                    }
                }
                for (int _y = 1; _y < j; ++_y)
                {
                    int _height = 1;
                    if (j % 2 == 0)
                    {
                        _height = -_height;
                    }
                    curPos += _height;
                    if (curPos >= 0 && curPos >= 0 && curPos <= (width * height) - 1)
                    {
                        Debug.Log(curPos);
                    }

                }
            }


            yield return new WaitForEndOfFrame();
            StopDrop = false;
            DropPiece();
        }

        /// <summary>
        /// Common removal step for effects. A sleeping piece wakes instead, a key is kept, and
        /// anything else is destroyed, an eviPiece taking PowerDamage first. rainbow selects the
        /// plain Destory() call; other effects call Destory(false, false, true).
        /// </summary>
        void pieceDestoryProcess(Piece piece, bool rainbow = false)
        {

            switch (piece.State)
            {
                case PieceState.sle:
                    piece.WakeUpAction(Vector2.zero);
                    break;
                case PieceState.key:
                    Debug.Log("Key は　死なない！");
                    break;
                default:
                    if (piece.State == PieceState.eviPiece)
                    {
                        piece.PowerDamage();
                    }
                    if (rainbow)
                    {

                        piece.Destory();
                    }
                    else
                    {

                        piece.Destory(false, false, true);
                    }
                    break;
            }
        }

        public void PieceSelfFixDestroy(float posX, float posY, PieceType type)
        {
            FixGimmick fix = GimmickManager.fixGimmicks[(int)posX * width + (int)posY];
        }

        /// <summary>
        /// Applies a blast to one cell. It damages the cell's move gimmick, then removes a
        /// non-rainbow piece, or fires an idle rainbow with the blast's colour and removes it. An
        /// off-board cell only requests a drop.
        /// </summary>
        void powerPieceActionProcess(int x, int y, PieceType type)
        {
            if (x < 0 || x >= width || y < 0 || y >= height)
            {
                DropPiece();
                return;
            }
            int pos = x * width + y;
            Piece piece = PieceMap[pos];
            MoveGimmick gim = GimmickManager.moveGimmicks[pos];
            FixGimmick fix = GimmickManager.fixGimmicks[pos];
            // The move gimmick is hit even when the cell holds no piece.
            gim.PowerDamage();
            if (piece != null && piece.powerType != PowerType.rainbow)
            {
                pieceDestoryProcess(piece);
            }
            else if (piece != null && !piece.IsPowerAction && piece.powerType == PowerType.rainbow)
            {
                piece.IsPowerAction = true;
                piece.IsPowerAction = true;
                StartCoroutine(rainbowDestroyType(type, piece.Position));
                pieceDestoryProcess(piece, true);
            }

        }


        /// <summary>
        /// Preloads the particle slots the power effects use, each slot index matching the name's
        /// position in particleList. Other slots stay empty until LoadParticle fills them.
        /// </summary>
        void StartLoadParticle()
        {
            gameParticle[0] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/arrow_h_par1");
            gameParticle[1] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/arrow_v_par1");
            gameParticle[7] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/board_make_par");
            gameParticle[8] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/bomb_par");
            gameParticle[12] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/change_par");
            gameParticle[24] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/hit_par");
            gameParticle[26] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/light_boss_par");
            gameParticle[31] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/rainbow_spawn_par");
            gameParticle[33] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/skill_heart_par");
            gameParticle[40] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/strong_hit_par");
            gameParticle[48] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/clear_bonus_par");
            gameParticle[49] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/piece_del_all_par");
            gameParticle[51] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/big_arrow_h_par1");
            gameParticle[52] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/big_arrow_v_par1");
            gameParticle[55] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/piece_light_par");
            gameParticle[57] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/a_bomb_par");
            gameParticle[66] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/rainbow_par1");
            gameParticle[69] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/big_bomb_par");
            gameParticle[70] =
            (GameObject)Resources.Load("Prefabs/Particles/prefabs/start_par02");
        }

        /// <summary>
        /// Loads particle parNum on demand unless its number is already recorded in loadedParticle.
        /// It records the number at position countPar and loads the prefab named
        /// particleList[parNum].
        /// </summary>
        public void LoadParticle(int parNum)
        {
            for (int i = 0; i < loadedParticle.Length; i++)
            {
                if (parNum == loadedParticle[i])
                {
                    return;
                }
            }
            loadedParticle[countPar] = parNum;
            countPar++;
            gameParticle[parNum] =
                (GameObject)Resources.Load("Prefabs/Particles/prefabs/" + particleList[parNum]);
        }

        int countPar = 0;
        /// <summary>
        /// Empties every particle slot and forces a garbage collection. loadedParticle keeps its
        /// records, so LoadParticle will not reload a number it loaded before.
        /// </summary>
        public void DeleteParticle()
        {
            for (int i = 0, il = gameParticle.Length; i < il; ++i)
            {
                gameParticle[i] = null;
            }
            System.GC.Collect();

        }

        /// <summary>
        /// Instantiates particle num under local, or under the grid's piece parent when local is
        /// null, and places it at (x, y, z) in that parent's space. A particle whose slot is empty
        /// is logged and skipped.
        /// </summary>
        public void InstantiateParticleTest(Vector2 localPosition,
                            int num, float z = -5, Transform local = null)
        {
            Transform target = null;
            if (local != null)
            {
                target = local;
            }
            else
            {
                target = GridManager.create.GetPieceParent;
            }

            GameObject newobj;

            if (gameParticle[num])
            {
                newobj = (GameObject)Instantiate(gameParticle[num]);
            }
            else
            {
                Debug.Log("Particle Missing :" + num + "," + particleList[num]);
                return;
            }
            newobj.transform.localScale = new Vector3(1, 1, 1);
            Vector3 vector = new Vector3(
                localPosition.x,
                localPosition.y,
                z);
            Quaternion quaternion = newobj.transform.rotation;
            // SetParent with false keeps the prefab's local values, so the scale of 1 set above
            // stays relative to the parent.
            newobj.transform.SetParent(target, false);
            // Under an explicit local parent the prefab's position is kept, so localPosition is
            // ignored there.
            if (!local)
            {
                newobj.transform.localPosition = vector;
            }
            // The prefab's own rotation, read before parenting, is applied again as a local
            // rotation.
            newobj.transform.localRotation = quaternion;
        }



        /// <summary>
        /// Builds the static sprite table from the serialized arrays. Keys 0 to 9 follow PieceState
        /// values, with both arrow states sharing ArrowSprites; the higher keys are further state
        /// codes reached through the int GetSprite overload. Clearing first lets a later call
        /// replace every entry.
        /// </summary>
        public void Init(

            )
        {
            sprite.Clear();
            sprite.Add(0, PieceSprites);		//pieceの画像
            sprite.Add(1, ArrowSprites);
            sprite.Add(2, ArrowSprites);
            sprite.Add(3, BoomSprites);
            sprite.Add(4, RainbowSprite);
            sprite.Add(5, eviSprite);
            sprite.Add(6, sleSprite);
            sprite.Add(7, dynaPieceSprite);
            sprite.Add(8, dynaBlockSprite);
            sprite.Add(9, keySprite);
            sprite.Add(25, pieceBoardSprite);
            sprite.Add(28, starCubeSprite);
            sprite.Add(31, footMarkSprite);
            sprite.Add(38, numSwitchSprite);
            sprite.Add(42, glassPlateSprite);
            sprite.Add(45, asagiriSprite);
            sprite.Add(46, arakidaSprite);
            sprite.Add(47, ootaniSprite);
            sprite.Add(48, makiSprite);
            sprite.Add(49, kaguraSprite);
            sprite.Add(50, hiyamaSprite);
            sprite.Add(51, makotoSprite);
            sprite.Add(52, kyosukeSprite);
            sprite.Add(53, hattoriSprite);
            sprite.Add(54, suganoSprite);
            sprite.Add(55, kirisimaSprite);
            sprite.Add(56, kanameSprite);
            sprite.Add(57, shindoSprite);
            sprite.Add(58, kujyoSprite);
            sprite.Add(59, miyaseSprite);
            sprite.Add(62, watabeSprite);
            sprite.Add(63, sekiSprite);
        }

        public static int GetState(PieceState state)
        {
            return (int)state;
        }
        /// <summary>
        /// Enum overload of the sprite lookup.
        /// </summary>
        public static Sprite GetSprite(PieceState state, int type)
        {
            return GetSprite((int)state, type);
        }

        /// <summary>
        /// Returns sprite number type for a state code, treating a type of -1 as 0. Returns null
        /// when the code has no entry, the array is null, or type is past its end. Every call is
        /// logged.
        /// </summary>
        public static Sprite GetSprite(int state, int type)
        {
            if (type == -1)
            {
                type = 0;
            }
            Debug.Log("state = " + state + ".type = " + type);
            // Example: state 3 with type 2 returns BoomSprites[2] when that array has at least
            // three entries, and null when it has two.
            if (!sprite.ContainsKey(state) || sprite[state] == null || type >= sprite[state].Length) return null;
            return sprite[state].GetValue(type) as Sprite;
        }
    }
}
