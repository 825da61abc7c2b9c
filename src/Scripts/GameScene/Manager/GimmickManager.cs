/*
 * Keeps the board's gimmicks in two flat static arrays, one for moving gimmicks and one for fixed
 * ones, with cell (x, y) stored at index x * Grid.width + y. GimmickArrayInit sizes the arrays and
 * fills the type-to-data-id table. InstanceMoveGimmick and InstanceFixGimmick then fill cells from
 * stage JSON, and the first of them records the parent transform that later regeneration calls
 * reuse. Turn hooks forward BeginOfTurn and EndOfTurn to the cells, while strike and bomb helpers
 * remove pieces from PieceManager.PieceMap and damage gimmicks. Static state for switches, magma
 * spread, oil spread and the water/muddy-water choice lasts across calls until Reset clears it
 * between stages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameScene.Manager {

    /// <summary>
    /// ギミック管理
    /// </summary>
    public class GimmickManager : GameScene.Object.Grid
    {
        private static UnityEngine.GameObject moveGimmick;    // MoveGimmickPrefab
        /// <summary>
        /// One entry per board cell, indexed as x * Grid.width + y. Most loops below read .state on
        /// entries without a null check, so they rely on every cell holding a gimmick, with an
        /// empty cell holding one whose state is cell.
        /// </summary>
        public static GameScene.Object.MoveGimmick[] moveGimmicks;
        /// <summary>
        /// Same indexing as moveGimmicks. RegenerationFixGimmick replaces single entries, and
        /// isGimmick(int) scans the whole array.
        /// </summary>
        public static GameScene.Object.FixGimmick[] fixGimmicks;
        /// <summary>
        /// Set only by the first InstanceMoveGimmick call while it is still unset.
        /// RegenerationFixGimmick, RegenerationGimmick and CreateGimmickAtOutOfRange parent new
        /// objects under it. Reset does not touch it.
        /// </summary>
        private static Transform moveGimmickParent = null;

        /// <summary>
        /// Prefab assigned on the scene instance and cloned by InstatiateParticle, the only method
        /// here that needs an instance rather than static state.
        /// </summary>
        [SerializeField]
        private GameObject bossParticle;

        /// <summary>
        /// Guard checked at the start of MagmaUp. Every path through MagmaUp after that check sets
        /// it back to false, and Reset clears it too.
        /// </summary>
        public static bool magmaStart = false;

        /// <summary>
        /// Written by WaterSpawnCheck. It is true when only DoroAru is set, false when only
        /// WaterAru is set, and random when both are set.
        /// </summary>
        public static bool WaterOrDoro = false;

        /// <summary>
        /// Each member carries an explicit number. The values missing from this range (16, 17, 25
        /// and 42) are exactly the ones FixGimmickState uses, so no number appears in both enums.
        /// </summary>
        public enum MoveGimmickState {
            none = -1,
			cell = 18,
			cloud = 19,
			crack = 20,
			cube = 21,
			water = 22,
			magma = 23,
			weed = 24,
            trafficker = 26,
            junkie = 27,
			starCube = 28,
			donutEater = 29,
			donutMark = 30,
            footMark  = 31,
            cracker   = 32,
            beamDrop  = 33,
            bell =      34,
            ballon =    35,
            muddyWater =36,
            chimney =   37,
            numSwitch = 38,
            movingBeam= 39,
            thunder   = 40,
            sloth     = 41,
            oil       = 43,
            donutCube = 44,
            asagiri = 45,
            arakiba = 46,
            otani = 47,
            maki = 48,
            kagura = 49,
            hiyama = 50,
            makoto = 51,
            kyosuke = 52,
            hattori = 53,
            sugano = 54,
            kirisima = 55,
            kaname = 56,
            shindo = 57,
            kujyo = 58,
            miyase = 59,
            timeCube = 60,
            eviCube = 61,
            watabe = 62,
            seki = 63,
            kingyo = 64,
            wataame = 65,
            shatekiGun = 66,
            arakida_fes = 67
		};

		/// <summary>
		/// isGimmick(int) treats a fixed gimmick whose state is none as no gimmick at all.
		/// </summary>
		public enum FixGimmickState {
            none = -1,
            capsuleHole = 16,
            wall = 17,
            pieceBoard = 25,
            board = 42
        }

        /// <summary>
        /// Keys for regenerationGim. none, glass_2 and glass_3 have no entry there, so passing them
        /// to RegenerationGimmick or CreateGimmickAtOutOfRange makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public enum CreateGimmickType {
            none     = -1,
			cell     = 0,
			cloud_1  = 1,
			cloud_2  = 2,
			cloud_3  = 3,
			water    = 4,
			magma    = 5,
			muddyWater    = 6,
            oil      = 7,
            dounteater   = 8,
            trafficker   = 9,
			weed     = 10,
            cube           = 11,
			stcube_1 = 12,
			stcube_2 = 13,
			glass_1  = 14,
			glass_2  = 15,
			glass_3  = 16,
			weed_2   = 17,
			weed_1   = 18,
			cube_1   = 19,
			chimney  = 20,
            bell   = 21,
            sloth = 22,
            wataame_2=23,
            thunder = 24
        }
		/// <summary>
		/// Returns the per-stage statics to their start values: switch arrays, magma and oil flags,
		/// and the spawn counters kept on Junkie, DonutMark and Footmark. It does not touch the
		/// gimmick arrays or moveGimmickParent.
		/// </summary>
		public static void Reset() {
			CleanSwitch();
			// ステージごとの状態を戻す
			WaterAru = DoroAru = magmaStart = magmaSeikou = magmaLimit = oilCheck = false;
			// -1 means no magma position is recorded. SetMagma increments before writing, so the
			// first position lands in slot 0.
			magmaIndex = -1;
			// An x of -1 lets OilGenerate get past its first guard, which returns whenever x is
			// above 0.
			oilPosition = new Vector3(-1f, 0f);
			GameScene.Object.Junkie.makeTraffickerCounter = 0;
			GameScene.Object.DonutMark.makeEaterCounter = 0;
			GameScene.Object.Footmark.FootmarkPlaces.Clear();
		}
        /// <summary>
        /// SwapGimmickPiece sets this to 0.1 on entry and to -0.1 before returning. It is only
        /// assigned within this file.
        /// </summary>
        public static float gimSwapTime = 0;
        /// <summary>
        /// Maps a CreateGimmickType to the id passed to DataManager.GetPieceData. It is filled in
        /// GimmickArrayInit, so regeneration calls only work after that init has run.
        /// </summary>
        private static Dictionary<CreateGimmickType, int> regenerationGim = new Dictionary<CreateGimmickType, int>();

        /// <summary>
        /// ギミック配列の初期化
        /// </summary>
        public static void GimmickArrayInit() {
            // Both arrays are reallocated at width * height, which drops every old entry; every
            // cell must be instanced again before the turn loops run.
            moveGimmicks = new GameScene.Object.MoveGimmick[GameScene.Object.Grid.width * GameScene.Object.Grid.height];
            fixGimmicks = new GameScene.Object.FixGimmick[GameScene.Object.Grid.width * GameScene.Object.Grid.height];

            // Dictionary.Add throws ArgumentException on a duplicate key, so the table is cleared
            // first; without this, a second init call in a later stage would throw.
            regenerationGim.Clear();
            regenerationGim.Add(CreateGimmickType.cell, 72);
            regenerationGim.Add(CreateGimmickType.cloud_1, 73);
            regenerationGim.Add(CreateGimmickType.cloud_2, 74);
            regenerationGim.Add(CreateGimmickType.cloud_3, 75);
            regenerationGim.Add(CreateGimmickType.water, 81);
            regenerationGim.Add(CreateGimmickType.magma, 82);
            regenerationGim.Add(CreateGimmickType.muddyWater, 103);
            regenerationGim.Add(CreateGimmickType.oil, 112);
            regenerationGim.Add(CreateGimmickType.dounteater, 96);
            regenerationGim.Add(CreateGimmickType.trafficker, 92);
            regenerationGim.Add(CreateGimmickType.weed, 85);
            regenerationGim.Add(CreateGimmickType.cube, 80);
            regenerationGim.Add(CreateGimmickType.weed_2  , 84);
            regenerationGim.Add(CreateGimmickType.weed_1  ,83);
            regenerationGim.Add(CreateGimmickType.cube_1, 79);
            regenerationGim.Add(CreateGimmickType.stcube_2 , 95);
            regenerationGim.Add(CreateGimmickType.glass_1, 109);
            regenerationGim.Add(CreateGimmickType.chimney, 104);
            regenerationGim.Add(CreateGimmickType.bell  , 101);
            regenerationGim.Add(CreateGimmickType.sloth, 108);
            regenerationGim.Add(CreateGimmickType.wataame_2, 152);
            regenerationGim.Add(CreateGimmickType.thunder, 107);
            regenerationGim.Add(CreateGimmickType.stcube_1, 94);
        }
        /// <summary>
        /// Capacity of the switch arrays. It starts at 15, but CleanSwitch (called by Reset)
        /// reallocates at 20. SETSWITCH writes without a bounds check, so more switches than slots
        /// throws IndexOutOfRangeException.
        /// </summary>
        private static int SwitchLimit = 15;  //gimmick script
        /// <summary>
        /// Flat cell indices (x * width + y) of registered numSwitch gimmicks, in the order
        /// FindSwitch scans them.
        /// </summary>
        public static int[] SwitchPosition = new int[SwitchLimit];
        /// <summary>
        /// Indices into SwitchPosition that have already been chosen. Slot 0 comes from SETSWITCH
        /// and later slots from Increment at LastBuffer. FindSwitch fills the array with -1 so that
        /// unused slots never equal a real index.
        /// </summary>
        private static int[] LastSwitchActivated = new int[SwitchLimit];  //gimmick script採用要素は0始まりであることを想定されている。ここでは36始まり。
        /// <summary>
        /// Number of switches picked by Increment after the first one. Increment stops once it
        /// reaches switchcount - 1.
        /// </summary>
        private static int LastBuffer = 0; //gimmick script
        /// <summary>
        /// Number of switches registered so far. It is also the next free slot in SwitchPosition.
        /// </summary>
        private static int switchcount = 0;
        /// <summary>
        /// Index into SwitchPosition of the switch currently shown. -1 makes GETSWITCH return -1.
        /// </summary>
        private static int nextcounter = -1;
        /// <summary>
        /// Has two jobs. In FindSwitch, true means the scan has already run. In Increment it is the
        /// match flag of the draw loop, and it is left false whenever Increment passes its first
        /// check, so a later FindSwitch call would scan again.
        /// </summary>
        private static bool SwitchFF = false;
        /// <summary>
        /// ギミックを取得
        /// </summary>
        /// <returns>The move gimmick.</returns>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        public static GameScene.Object.MoveGimmick GetmoveGimmick(int x, int y) { return moveGimmicks[x * GameScene.Object.Grid.width + y]; }
        /// <summary>
        /// Same index layout and the same lack of bounds checking as GetmoveGimmick.
        /// </summary>
        public static GameScene.Object.FixGimmick GetfixGimmick(int x, int y) { return fixGimmicks[x * GameScene.Object.Grid.width + y]; }

        /// <summary>
        /// Scratch position for OilGenerate. An x of -1 marks it idle.
        /// </summary>
        public static Vector3 oilPosition = new Vector3(-1f ,0f );
        /// <summary>
        /// Set on the first OilGenerate call that passes the position guard, and cleared only by
        /// Reset, so oil spreads at most once between Resets.
        /// </summary>
        public static bool oilCheck = false;


        // 固定ギミックの再生成
        public static void RegenerationFixGimmick(UnityEngine.Vector2 pos, bool glass = false) {
            // The float position is cast to int, which truncates toward zero; positions outside
            // the grid are ignored.
            int X = (int)pos.x;
            int Y = (int)pos.y;
            if (!checkArea(X, Y)) {
                return;
            }

            // The glass flag chooses between two prefabs. The old fixed gimmick's GameObject is
            // destroyed, which requires a non-null entry at that cell.
            var go = (GameObject)Instantiate(Resources.Load(glass ? "Prefabs/Gimmicks/glass_plate" : "Prefabs/Gimmicks/fixcell"));
            Destroy(fixGimmicks[X * GameScene.Object.Grid.width + Y].gameObject);
            // Data id 109 is looked up in both branches but only handed to Init in the glass
            // branch. It is the same id regenerationGim maps to glass_1.
            int s = 109;
            var data = DataManager.GetPieceData(s);
            // A fixed gimmick is parented under moveGimmickParent here, so InstanceMoveGimmick
            // must have run earlier in the stage.
            go.transform.SetParent(moveGimmickParent.transform, false);
            go.transform.localPosition = new Vector3(X, Y);
            GameScene.Object.FixGimmick gim = go.GetComponent<GameScene.Object.FixGimmick>();
            if (glass) {
                gim.Init(go.transform.localPosition, data);  //フォグオブウォー
            } else {
                gim.Init(go.transform.localPosition, null); //ギミック初期化
            }
            // The new gimmick takes over the array slot of the destroyed one, and then DropPiece
            // is called with 0.42f, as RegenerationGimmick also does.
            fixGimmicks[X * GameScene.Object.Grid.width + Y] = gim;
            PieceManager.action.DropPiece(0.42f);
        }
        //ミッション用にギミック作成
        public static void RegenerationGimmick(UnityEngine.Vector2 pos, CreateGimmickType type = CreateGimmickType.cell, bool score = true) {

            // Coordinates are truncated to ints and checked against the grid before anything is
            // destroyed.
            int X = (int)pos.x;
            int Y = (int)pos.y;

            if (!checkArea(X, Y)) {
                return;
            }
            // For any type other than cell, a piece standing on the target cell is destroyed
            // first. For example, OilGenerate passes oil onto a normal piece, and that piece is
            // removed; a cell type leaves the piece in place.
            if (type != CreateGimmickType.cell) {
                if (PieceManager.PieceMap[X * GameScene.Object.Grid.width + Y]) {
                    PieceManager.PieceMap[X * GameScene.Object.Grid.width + Y].Destory(false, true, true , true);
                    
                }
            }
            // With score set, PuzzleScore is assigned 80, not added to. MagmaUp and OilGenerate
            // pass false.
            if (score) {
                GameManager.action.PuzzleScore = 80;
            }

            // The old move gimmick's GameObject is destroyed, and its array slot is overwritten a
            // few steps below.
            Destroy(moveGimmicks[X * GameScene.Object.Grid.width + Y].gameObject);
            // Looks up the data id for the type; types without an entry throw KeyNotFoundException
            // here.
            int s = regenerationGim[type];
            var data = DataManager.GetPieceData(s);

            // The prefab path is taken from the piece data's "path" field and loaded through
            // Resources.
            var go = (GameObject)Instantiate(Resources.Load(data["path"]));
            go.transform.SetParent(moveGimmickParent.transform, false);
            go.transform.localPosition = new Vector3(X, Y);
            GameScene.Object.MoveGimmick gim = go.GetComponent<GameScene.Object.MoveGimmick>();
            // Init receives the local position, which at this point equals (X, Y).
            gim.Init(go.transform.localPosition, data, false); //ギミック初期化
            moveGimmicks[X * GameScene.Object.Grid.width + Y] = gim;
            PieceManager.action.DropPiece(0.42f);
        }

		/// <summary>
		/// ムーブギミックのインスタンス生成
		/// JSONからギミック情報を読み取ってインスタンスを生成する
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="pieces">モンスターのJSONデータ.</param>
		/// <param name="parent">親オブジェクト</param>
		public static void InstanceMoveGimmick(int x, int y, SimpleJSON.JSONNode gim, Transform parent) {
				// An id of 0 in the stage JSON falls back to data id 72, which is the id
				// GimmickArrayInit maps to CreateGimmickType.cell.
				int s = gim["id"].AsInt == 0 ? 72 : gim["id"].AsInt;
				var data = DataManager.GetPieceData(s);
				GameObject go = (GameObject)Instantiate(Resources.Load(data["path"]));
				go.transform.SetParent(parent.transform, false);
				go.transform.localPosition = new Vector3(x, y);
				GameScene.Object.MoveGimmick gimmick = go.GetComponent<GameScene.Object.MoveGimmick>();
			// Only the first parent is kept. Later calls with a different parent still place their
			// gimmick under that parent, but the stored one stays.
			if (!moveGimmickParent) {
				moveGimmickParent = parent;
			}
				gimmick.Init(go.transform.localPosition, data, false); //ギミック初期化
				// The previous occupant of the slot is not destroyed, so each cell is meant to be
				// instanced once after GimmickArrayInit.
				moveGimmicks[x * GameScene.Object.Grid.width + y] = gimmick;
		}

		/// <summary>
		/// フィックスギミックのインスタンス生成
		/// JSONからギミック情報を読み取ってインスタンスを生成する
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="pieces">ギミックのJSONデータ.</param>
		/// <param name="parent">親オブジェクト</param>
		public static void InstanceFixGimmick(int x, int y, SimpleJSON.JSONNode gim, Transform parent) {
			// An id of 0 loads the plain fixcell prefab and passes null data to Init, as the
			// non-glass branch of RegenerationFixGimmick does.
			int s = gim["id"].AsInt;
			string str = string.Empty;
			SimpleJSON.JSONNode data = null;
			if(s == 0) {
				str = "Prefabs/Gimmicks/fixcell";
			} else {
				data = DataManager.GetPieceData(s);
                str = data["path"];
			}
			var go = (GameObject)Instantiate(Resources.Load(str));
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x , y );
			GameScene.Object.FixGimmick gimmick = go.GetComponent<GameScene.Object.FixGimmick>();
			gimmick.Init(go.transform.localPosition, data); //ギミック初期化
			fixGimmicks[x * GameScene.Object.Grid.width + y] = gimmick;
		}

        /// <summary>
        /// ギミックエフェクトの制御
        /// </summary>
        /// <param name="state">If set to<c>true</c>.</param>
        /// <param name="state">If set to<c>false</c>.</param>
        public static void GimmickEffect(bool start) {
            // Visits every cell, x outer and y inner, and dereferences each entry, so every slot
            // must be filled.
            for (int i = 0; i < GameScene.Object.Grid.width; i++) {
                for (int j = 0; j < GameScene.Object.Grid.height; j++) {
                    if (start) {
                        moveGimmicks[i * GameScene.Object.Grid.width + j].StartEffect();
                    } else {
                        moveGimmicks[i * GameScene.Object.Grid.width + j].StopEffect();
                    }
                }
            }
        }
    /// <summary>
    /// ターン開始時の処理実行
    /// </summary>
    public static void callBeginOfTurn()
		{
			// Cells are visited row by row (y outer, x inner). At each cell the move gimmick's
			// BeginOfTurn runs before the fixed gimmick's.
			for (int j = 0; j < GameScene.Object.Grid.height; j++)
			{
				for (int i = 0; i < GameScene.Object.Grid.width; i++)
				{
					moveGimmicks [i * GameScene.Object.Grid.width + j].BeginOfTurn();
					fixGimmicks [i * GameScene.Object.Grid.width + j].BeginOfTurn();
				}
			}
            return;
		}

		// ターン終了後の処理実行
		public static void callEndOfTurn() { 
			// Only move gimmicks are handled here. Fixed gimmicks end their turn in
			// callFixGimmickEndOfTurn, so the caller controls the order between the two.
			for (int j = 0; j < GameScene.Object.Grid.height; j++) { 
				for (int i = 0; i < GameScene.Object.Grid.width; i++) { 
					moveGimmicks [i * GameScene.Object.Grid.width + j].EndOfTurn();                    
                }
			}
            return; 
		}

        public static void callFixGimmickEndOfTurn() {
            // Same row-by-row order as callEndOfTurn, applied to the fixed gimmicks.
            for (int j = 0; j < GameScene.Object.Grid.height; j++) {
                for (int i = 0; i < GameScene.Object.Grid.width; i++) {
                    fixGimmicks[i * GameScene.Object.Grid.width + j].EndOfTurn();
                }
            }
            return;
        }

		/// <summary>
		/// ギミックとピースのスワップを実行
		/// </summary>
		/// <param name="pos">ギミックのポジション</param>
		/// <param name="nextPos">ピースのポジション</param>
		/// <param name="swapspeed">Swapのスピード</param>
		/// <param name="z">The height coordinate.</param>
		public static void SwapGimmickPiece(GameScene.Object.MoveGimmick gim,Vector2 pos, Vector2 nextPos, float swapspeed = 0.4f, float z = 0f) {
            // Marks that a swap is in progress; it is set back to -0.1 at the end of this method.
            gimSwapTime = 0.1f;
			int newX = (int)nextPos.x;
			int newY = (int)nextPos.y;
			// The gimmick currently at the destination. The two gimmicks trade cells, and a piece
			// on the destination moves the other way.
			GameScene.Object.MoveGimmick moveGrim = moveGimmicks[newX * GameScene.Object.Grid.width + newY];
            GameScene.Object.Piece piece = null;
            // Unity's object truthiness treats a destroyed piece as null here, so a destroyed
            // piece is not moved.
            if (PieceManager.PieceMap[newX * GameScene.Object.Grid.width + newY]) {
                piece = PieceManager.PieceMap[newX * GameScene.Object.Grid.width + newY];
            }

            // Each MoveTo call is given the other object's current localPosition as its target,
            // read before any Position field below is changed.
            GameScene.Utility.Util.MoveTo(gim.gameObject, moveGrim.gameObject.transform.localPosition, swapspeed, 0f, null, null);
			GameScene.Utility.Util.MoveTo(moveGrim.gameObject, gim.gameObject.transform.localPosition, swapspeed, 0f, null, null);
			// Example: gim at (2,3) with nextPos (3,3). gim is stored at index 3 * width + 3, and
			// the displaced gimmick is stored at 2 * width + 3 with Position (2,3).
			gim.Position = new Vector2(nextPos.x,nextPos.y);
            moveGimmicks[newX * GameScene.Object.Grid.width + newY] = gim;
			moveGrim.Position = new Vector2(pos.x, pos.y);
			moveGimmicks[(int)pos.x * GameScene.Object.Grid.width + (int)pos.y] = moveGrim;

            // The piece from the destination animates back to pos, so after the swap it stands
            // where the moved gimmick used to be. RuleCheck runs only after PieceMap has been
            // updated.
            if (piece) {
                moveTo(piece.gameObject, pos, swapspeed, 0);
                PieceManager.PieceMap[newX * GameScene.Object.Grid.width + newY] = null;
                piece.Position = pos;
                PieceManager.PieceMap[(int)pos.x * GameScene.Object.Grid.width + (int)pos.y] = piece;
                piece.RuleCheck();
            }

			gimSwapTime = -0.1f;
		}



		/// <summary>
		/// Plays a legacy clip that moves the object linearly from its current local x and y to
		/// newPos over duration, holding z at the given value. It needs an Animation component on
		/// the object, because the GetComponent result is used without a check.
		/// </summary>
		private static void moveTo(GameObject piece, Vector2 newPos, float duration, float z)
		{
			UnityEngine.Animation animation = piece.GetComponent<UnityEngine.Animation> ();
			// Once the component holds more than five clips, the old "Moveto" clip is removed
			// before a new clip is added under the same name.
			if (animation.GetClipCount() > 5) {
				animation.RemoveClip ("Moveto");
			}
			animation.enabled = true;
			UnityEngine.AnimationClip clip = new AnimationClip ();
			clip.legacy = true;
			UnityEngine.AnimationCurve curveX;
			UnityEngine.AnimationCurve curveY;
			UnityEngine.AnimationCurve curveZ;
			UnityEngine.AnimationCurve curveEnable;

			curveX = AnimationCurve.Linear (0, piece.transform.localPosition.x, duration, newPos.x);
			curveY = AnimationCurve.Linear (0, piece.transform.localPosition.y, duration, newPos.y);
			curveZ = AnimationCurve.Linear (0, z, duration, z);
			// This curve animates the Transform's "m_Enabled" property from 1 down to 0 over the
			// same duration.
			curveEnable = AnimationCurve.Linear (0, 1.0f, duration, 0.0f);

			if (curveX != null) {
				clip.SetCurve (string.Empty, typeof(UnityEngine.Transform), "localPosition.x", curveX);
			}
			clip.SetCurve (string.Empty, typeof(UnityEngine.Transform), "localPosition.y", curveY);
			clip.SetCurve (string.Empty, typeof(UnityEngine.Transform), "localPosition.z", curveZ);
			clip.SetCurve (string.Empty, typeof(UnityEngine.Transform), "m_Enabled", curveEnable);
			animation.AddClip (clip, "Moveto");
			animation.Play ("Moveto");
			// The clip asset is destroyed once duration seconds have passed.
			Destroy (clip, duration);
		}

		/// <summary>
		/// Reallocates both switch arrays at 20 slots and resets every counter. nextcounter returns
		/// to -1, so GETSWITCH yields -1 until a switch is registered, and SwitchFF returns to
		/// false, so FindSwitch will scan again.
		/// </summary>
		private static void CleanSwitch() {
			SwitchLimit = 20;
			SwitchPosition = new int[SwitchLimit];  //gimmick script
			LastSwitchActivated = new int[SwitchLimit];  //gimmick script
			LastBuffer = 0;  // gimmick script
			switchcount = 0;
			nextcounter = -1;
			SwitchFF = false;

		}

		/// <summary>
		/// スイッチ配列初期化
		/// </summary>
		public static void SETSWITCH(int number) {  //gimmick script
			// Appends a switch and picks a new random current index. UnityEngine.Random.Range with
			// ints excludes the upper bound, so after the third registration nextcounter is 0, 1
			// or 2. Only the pick from the last registration remains, stored as the first
			// activated switch.
			SwitchPosition[switchcount] = number;
			switchcount++;
			nextcounter = UnityEngine.Random.Range(0, switchcount);
			LastSwitchActivated[0] = nextcounter;
		}

		/// <summary>
		/// 表示するスイッチ配列
		/// </summary>
		public static int GETSWITCH() {  //gimmick script
			// Returns the flat cell index of the current switch, or -1 before any switch has been
			// registered.
			if(nextcounter >= 0)
				return SwitchPosition[nextcounter];
			return -1;
		}

		/// <summary>ランダムの要素に変える（重複はしない）
		/// </summary>
		public static void Increment() {  //gimmick script
			// Stops once every switch has been used. Example with 3 switches: LastBuffer goes 0 to
			// 1, then 1 to 2, and the third call returns here without a change.
			if (LastBuffer == switchcount - 1) {
				return;
			}
			LastBuffer++;
			SwitchFF = false;
            int check = 0;
            // Keeps drawing random switch indices until it finds one not yet in
            // LastSwitchActivated; slots still holding -1 never match. After more than 2000
            // rejected draws it logs the state and gives up without changing nextcounter.
            while (true) {
                int count = UnityEngine.Random.Range(0, switchcount);
                for (int i = 0; i <= switchcount; i++)
                {
                    if (count == LastSwitchActivated[i])
                    {
                        SwitchFF = true;

                    }
                }
                // A fresh index is recorded at LastBuffer and becomes the switch GETSWITCH
                // returns.
                if(!SwitchFF) {
                    LastSwitchActivated[LastBuffer] = count;
                    nextcounter = count;
                    break;
                }
                SwitchFF = false;
                check++;
                if(check > 2000) {
                    Debug.LogError("CounterError, Number of Switch: " + switchcount);
                    for (int k = 0; k <= switchcount; k++) {
                        Debug.LogError("ActivatedSwitch: " + LastSwitchActivated[k]);
                    }
                    break;
                }

            }
		}

		public static void FindSwitch() {  //gimmick script
			// Runs only while SwitchFF is false. It writes 20 slots of LastSwitchActivated, the
			// size CleanSwitch allocates, so Reset must have run first. It then registers each
			// numSwitch found among flat indices 0 to 80 of moveGimmicks.
			if (!SwitchFF) {
				for (int i = 0;i < 20 ;i++) {
					LastSwitchActivated [i] = -1;
				}
				SwitchFF = true;
				for (int i = 0; i < 81; i++) {
					// The number registered is the flat index i, so GETSWITCH later returns x *
					// width + y of the chosen switch.
					if (moveGimmicks [i].state == MoveGimmickState.numSwitch) {
						SETSWITCH (i);
					}
				}
			}
		}

        public void InstatiateParticle(Vector2 localPosition) {
            // Clones bossParticle at this object's transform and reparents it under the piece
            // parent with worldPositionStays false. It then sets scale to 1 and places the clone
            // at the given local position.
            Transform parent = GridManager.create.GetPieceParent;
            GameObject go = (GameObject)Instantiate(bossParticle, transform.position, transform.rotation);
            go.transform.localScale = new Vector3(1f,1f,1f); 
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
        }

        public static void OilGenerate(Vector3 pos) {

            // Returns while a position with x above 0 is stored. This method restores x to -1 only
            // on the path that actually spreads oil.
            if(oilPosition.x > 0) {
                return;
            }
            oilPosition = pos;
            // A one-shot guard: once oilCheck is true, every later call stops at one of these two
            // checks until Reset.
            if (oilCheck) {
                return;
            }
            oilCheck = true;
            // i counts placed oil, so the loop ends after one placement. j counts tries: starting
            // at 2 and stopping when it reaches 50 allows at most 48 tries.
            int i = 0;
            int j = 2;
            Vector3 old = oilPosition;
            while( i < 1 ) {
                // oilPosition is reset to old at the end of every try, so each try checks one
                // random neighbour of the original position rather than walking further away.
                int moveX = UnityEngine.Random.Range(0, 4);
                if(moveX == 0) {
                    oilPosition = oilPosition + Vector3.left;
                }
                if(moveX == 1) {
                    oilPosition = oilPosition + Vector3.right;
                }
                if (moveX == 2) {
                    oilPosition = oilPosition + Vector3.up;
                }
                if (moveX == 3) {
                    oilPosition = oilPosition + Vector3.down;
                }
                int x = (int)oilPosition.x;
                int y = (int)oilPosition.y;
                // Only rows 0 to 6 are accepted here, and columns are checked against Grid.Width.
                if ((x >= 0 && y >= 0 && y < 7 && x < GameScene.Object.Grid.Width)) {
                    GameScene.Object.Piece checkPiece = PieceManager.PieceMap[x * GameScene.Object.Grid.width + y];
                    if (checkPiece != null) {
                        // Only normal, eviPiece and dynaPiece pieces are turned into oil. An empty
                        // cell or any other piece state counts as a failed try.
                        if ((checkPiece.State == PieceManager.PieceState.normal || checkPiece.State == PieceManager.PieceState.eviPiece || checkPiece.State == PieceManager.PieceState.dynaPiece)) {
                            // With score false, RegenerationGimmick destroys the piece and places
                            // an oil gimmick without setting PuzzleScore.
                            GimmickManager.RegenerationGimmick(oilPosition, GimmickManager.CreateGimmickType.oil ,false);
                            i++;
                        }    
                    }
                        

                }
                oilPosition = old;
                j++;
                if(j >= 50) {
                    i = 2;
                    break;
                }
            }
            // The marker is set back to idle, although oilCheck still blocks further spreads.
            oilPosition = new Vector3(-1f, 0f);
        }


        /// <summary>
        /// Last used slot of the magma array; -1 means empty.
        /// </summary>
        private static int magmaIndex = -1;
        /// <summary>
        /// Candidate magma positions for MagmaUp. SetMagma writes without a bounds check, so at
        /// most 90 positions can be registered between clears.
        /// </summary>
        private static Vector2[] magma = new Vector2[90];
        /// <summary>
        /// Set true when MagmaUp places magma or gives up. Only Reset clears it.
        /// </summary>
        public static bool magmaSeikou = false;
        /// <summary>
        /// When true, the next MagmaUp call gives up immediately.
        /// </summary>
        public static bool magmaLimit = false;
        /// <summary>
        /// Counts MagmaUp calls since the last CleanMagma. Once it reaches 350, spreading stops.
        /// </summary>
        private static int loopInt = -1;

        /// <summary>
        /// Callers register candidate magma cells here before calling MagmaUp. Because the index is
        /// incremented before the write, the first call fills slot 0.
        /// </summary>
        public static void SetMagma(int x , int y) {
            magmaIndex++;
            Debug.Log("index Magma" + magmaIndex);
            magma[magmaIndex] = new Vector2(x, y);
        }

        public static void MagmaUp() {
            // Every path below sets magmaStart back to false, so this guard only stops a call
            // while the public flag has been set true elsewhere.
            if (magmaStart) {
                return;
            }
            magmaStart = true;
            int i;
            Vector3 checkPos = new Vector3(0f,0f);
            // With no registered positions there is nothing to spread from, so the state is
            // cleared.
            if(magmaIndex < 0) {
                CleanMagma();
                return;
            }
            // loopInt starts at -1, so the first call counts as 0. On the 351st call since the
            // last clear it reaches 350, and MagmaUp gives up: it marks magmaSeikou and clears.
            loopInt++;
            if (loopInt >= 350 || magmaLimit) {
                Debug.Log( "MAGMA 増えない");
                magmaSeikou = true;
                CleanMagma();
                return;
            }
            // The upper bound is exclusive, so adding 1 makes the last registered slot selectable.
            int selectMagma = UnityEngine.Random.Range(0, magmaIndex + 1);
            Vector2 selectMgPos = magma[selectMagma];
            i = 0;
            int moveX = UnityEngine.Random.Range(0, 4);
            if (moveX == 0) {
                checkPos = selectMgPos + Vector2.left;
            }
            if (moveX == 1) {
                checkPos = selectMgPos + Vector2.right;
            }
            if (moveX == 2) {
                checkPos = selectMgPos + Vector2.up;
            }
            if (moveX == 3) {
                checkPos = selectMgPos + Vector2.down;
            }

            int checkPosX = (int)checkPos.x;
            int checkPosY = (int)checkPos.y;
            // Only rows 0 to 6 are accepted, as in OilGenerate.
            if ((checkPosX >= 0 && checkPosY >= 0 && checkPosY < 7 && checkPosX < GameScene.Object.Grid.Width)) {
                GameScene.Object.MoveGimmick checkGimmick = moveGimmicks[checkPosX * GameScene.Object.Grid.Width + checkPosY];
                // The target must not already be magma and must not be a Boss. On success the list
                // is cleared, so callers must register positions again before the next spread.
                if(checkGimmick.state != MoveGimmickState.magma && !checkGimmick.Boss) {
                    GimmickManager.RegenerationGimmick(checkPos, GimmickManager.CreateGimmickType.magma, false);
                    i++;
                    magmaSeikou = true;
                    CleanMagma();
                    return;
                }else {
                    // On failure the flag is released while the positions and loopInt are kept, so
                    // the next call retries from the same list.
                    magmaStart = false;
                }
            }else {
                magmaStart = false;
            }
        }

        /// <summary>
        /// Zeroes the used slots, resets magmaIndex and loopInt to -1 and releases the magmaStart
        /// guard. The Vector3 is stored into a Vector2 slot, so its z is dropped.
        /// </summary>
        private static void CleanMagma() {
            for(int i = 0;i <= magmaIndex;i++) {
                magma[i] = new Vector3(0f, 0f);
            }
            magmaIndex = -1;
            loopInt = -1;
            magmaStart = false;
        }

        /// <summary>
        /// WaterAru and DoroAru are inputs to WaterSpawnCheck and are cleared by Reset.
        /// </summary>
        public static bool WaterAru = false;
        public static bool DoroAru = false;

        public static void WaterSpawnCheck() {
            // When both flags are set, the int Range gives 0 to 100, and values above 49 make up
            // 51 of those 101 values, so the result is true slightly more than half the time. When
            // neither flag is set, WaterOrDoro keeps its previous value.
            if(WaterAru && DoroAru) {
                int i = UnityEngine.Random.Range(0,101);
                if(i > 49) {
                    WaterOrDoro = true;
                    return;
                }else {
                    WaterOrDoro = false;
                    return;
                }
            } else if (!WaterAru && DoroAru) {
                WaterOrDoro = true;
                return;
            }else if(WaterAru && !DoroAru) {
                WaterOrDoro = false;
                return;
            }
            
        }

        /// <summary>
        /// Stands for "no position" in the search helpers below, and callers compare it with ==.
        /// Code that stores it in a Vector2 ends up with (-99,-99).
        /// </summary>
        public static Vector3 nilVector3 = new Vector3(-99, -99, -99);
        /// <summary>
        /// Scratch labels for Check_Oil_num, indexed [y, x]. Its fixed 9 by 9 size limits that
        /// method to grids no larger than 9 in either direction.
        /// </summary>
        public static int[,] array = new int[9, 9];
       
        /// <summary>
        /// A System.Random shared by RandEnum and getAroundNoGimmickSpaceRandomly, separate from
        /// UnityEngine.Random.
        /// </summary>
        static readonly System.Random rnd = new System.Random();

        //xとyがgridの中にあるかどうか
        public static bool checkArea(int x, int y) {
            // x is checked against width and y against height. Both bounds are exclusive, and
            // negative values are rejected.
            if (x >= GameScene.Object.Grid.width || x < 0) {
                return false;
            }
            if (y >= GameScene.Object.Grid.height || y < 0) {
                return false;
            }
            return true;
        }
        //vecがgridの中にあるかどうか
        public static bool checkArea(Vector3 vec) {
            // The int cast truncates toward zero, so x = -0.5 becomes 0 and passes the check.
            int x = (int)vec.x;
            int y = (int)vec.y;

            if (x >= GameScene.Object.Grid.width || x < 0) {
                return false;
            }
            if (y >= GameScene.Object.Grid.height || y < 0) {
                return false;
            }
            return true;
        }
        //posにピースがあるかどうか
        public static bool isPiece(int x, int y) {

            // The && short-circuits, so PieceMap is only indexed after checkArea has passed.
            if (checkArea(x, y) && PieceManager.PieceMap[x * GameScene.Object.Grid.width + y] != null) {
                return true;
            }
            return false;
        }
        //posにピースがあるかどうか
        public static bool isPiece(Vector3 vec) {
            int x = (int)vec.x;
            int y = (int)vec.y;

            if (checkArea(x, y) && PieceManager.PieceMap[x * GameScene.Object.Grid.width + y] != null) {
                return true;
            }
            return false;
        }
        //posにギミックがあるかどうかL
        public static bool isGimmick(int x, int y) {

            // True only for a non-null move gimmick whose state is not cell. Pieces and fixed
            // gimmicks are ignored here, unlike isGimmick(int).
            if (checkArea(x, y) && moveGimmicks[x * GameScene.Object.Grid.width + y] != null  && moveGimmicks[x * GameScene.Object.Grid.width + y].state != GimmickManager.MoveGimmickState.cell) {
                return true;
            }
            return false;
        }
        //posにギミックがあるかどうか
        public static bool isGimmick(Vector3 vec,bool kuhaku = false) {
            int x = (int)vec.x;
            int y = (int)vec.y;

            // Only cells with no piece can count. With kuhaku, any empty cell counts. Without it,
            // the empty cell must hold a move gimmick other than cell, so a cell with a piece
            // always returns false.
            if (checkArea(x, y) && PieceManager.PieceMap[x * GameScene.Object.Grid.width + y] == null) {
                if (kuhaku) {
                    return true;
                }
                if (moveGimmicks[x * GameScene.Object.Grid.width + y].state != GimmickManager.MoveGimmickState.cell) {
                    return true;
                }
            }
            return false;
        }

        //posにあるピースをdelete　基本使われてないはず
        public static void deletePiece(Vector3 pos) {
            // The piece first receives GimmickDamage and is then destroyed. Nothing happens when
            // the cell is outside the grid or empty.
            if (isPiece(pos)) {
                GameScene.Object.Piece checkPiece = PieceManager.PieceMap[(int)pos.x * GameScene.Object.Grid.width + (int)pos.y];
                GameScene.Object.FixGimmick checkFix = fixGimmicks[(int)pos.x * GameScene.Object.Grid.width + (int)pos.y];
                checkPiece.GimmickDamage();

                checkPiece.Destory(false, true, true,false);
            }
        }
        //posにあるピースをdelete　基本使われてないはず
        public static void deletePiece(int posX, int posY) {
            if (isPiece(posX, posY)) {
                GameScene.Object.Piece checkPiece = PieceManager.PieceMap[posX * GameScene.Object.Grid.width + posY];
                GameScene.Object.FixGimmick checkFix = fixGimmicks[posX * GameScene.Object.Grid.width + posY];
                checkPiece.GimmickDamage();
                checkPiece.Destory(false, true, true,false);
            }
        }

        public static void strikeGimmick(Vector3 pos, MoveGimmickState state ,GameScene.Object.MoveGimmick gim = null) {
            // This overload goes through isGimmick(Vector3), which returns false when a piece
            // stands on the cell. The int overload uses isGimmick(int,int), which ignores pieces.
            if(checkArea(pos)) {
                if(isGimmick(pos)) {
                    moveGimmicks[(int)pos.x * GameScene.Object.Grid.width + (int)pos.y].GimmickDamage(state,gim);
                }
                
            }
        }

        public static void strikeGimmick(int x, int y, MoveGimmickState state, GameScene.Object.MoveGimmick gim = null) {
            if (checkArea(x,y)) {
                if (isGimmick(x, y)) {
                    moveGimmicks[x * GameScene.Object.Grid.width + y].GimmickDamage(state, gim);
                }

            }
        }

        public static void strikeBlock(Vector3 pos, MoveGimmickState state,GameScene.Object.MoveGimmick gim = null) {
            // The piece is handled before the gimmick at the same cell, so any piece check in the
            // gimmick step runs after the deletion.
            deletePiece(pos);
            strikeGimmick(pos, state , gim);
        }

        public static void strikeBlock(int x, int y, MoveGimmickState state, GameScene.Object.MoveGimmick gim = null) {
            deletePiece(x, y);
            strikeGimmick(x, y, state, gim);
        }

        public static void bombAround8(Vector3 pos, MoveGimmickState state, GameScene.Object.MoveGimmick gim = null) {
            int y = (int)pos.y;
            int x = (int)pos.x;

            // Hits the 3 by 3 block around pos except the centre, 8 cells in all. Out-of-grid
            // cells are filtered by the checks inside strikeBlock.
            for (int i = -1; i < 2; i++) {
                for (int j = -1; j < 2; j++) {
                    if(i == 0 && j == 0) {
                        continue;
                    }
                    strikeBlock(x + i, y + j, state,gim);
                }
            }
        }

        public static void bombAround4(Vector3 pos, MoveGimmickState state, GameScene.Object.MoveGimmick gim = null) {
            int y = (int)pos.y;
            int x = (int)pos.x;
            for(int i = -1; i < 2; i++) {
                for(int j = -1; j < 2; j++) {
                    // i * j is nonzero only on the four diagonals, which are skipped. The centre
                    // (0,0) is kept, so five cells are hit: the centre and its four orthogonal
                    // neighbours.
                    if(i * j >= 1 || i * j <= -1 ) {
                        continue;
                    }
                    strikeBlock(x + i, y + j, state, gim);

                }
            }
        }

        public static void bombRhombus(Vector3 axisPos , MoveGimmickState state) {
            int axisX = (int)axisPos.x;
            int axisY = (int)axisPos.y;
            for(int i = -2; i < 3; i++) {
                for(int j = -2; j < 3; j++) {
                    // Skipping |i * j| >= 2 and the centre leaves the 12 cells within Manhattan
                    // distance 2. For example, (1,1) is kept, while (2,1) with a product of 2 is
                    // skipped.
                    if (i * j >= 2 || i * j <= -2) {
                        continue;
                    }
                    if ( i == 0 && j == 0 ) {
                        continue;
                    }
                    strikeBlock(axisX + i, axisY + j, state);
                }
            }
        }

        public static bool strikeBlockLine(int x , int y , int movX ,  int movY , MoveGimmickState state) {
            // Strikes (x,y), then recurses one step further until it leaves the grid. At least one
            // of movX and movY must be nonzero, or the recursion never ends. Returns whether the
            // starting cell was inside the grid.
            if(checkArea(x,y)) {
                strikeBlock(x,y,state);
                strikeBlockLine(x + movX , y + movY , movX , movY , state);
                return true;
            }
            return false;
        }

        public static bool strikeBlockLine(int x, int y, int movX, int movY, int goalX, int goalY, MoveGimmickState state) {
            // Only deletes pieces, with no gimmick strike, and stops after the goal cell, which is
            // included. If the step never lands on the goal, it runs on to the edge of the grid.
            if (checkArea(x, y)) {
                deletePiece(x, y);
                if(x == goalX && y == goalY) {
                    return false;
                }
                strikeBlockLine(x + movX, y + movY, movX, movY, goalX, goalY, state);
                return true;
            }
            return false;
        }


        public static void movePiece(Vector3 pre, Vector3 post) {
            int prex = (int)pre.x;
            int prey = (int)pre.y;
            int postx = (int)post.x;
            int posty = (int)post.y;

            // Both ends must be in the grid, with a piece at pre. Whatever entry post held is
            // overwritten in PieceMap. The move is animated by a coroutine started on the piece
            // itself.
            if (checkArea(prex, prey) && checkArea(postx, posty) && isPiece(prex, prey)) {
                GameScene.Object.Piece checkPiece = PieceManager.PieceMap[prex * GameScene.Object.Grid.width + prey];
                checkPiece.Position = post;
                PieceManager.PieceMap[prex * GameScene.Object.Grid.width + prey] = null;
                PieceManager.PieceMap[postx * GameScene.Object.Grid.width + posty] = checkPiece;
                checkPiece.StartCoroutine(Common.moveFromLocal(checkPiece, post,2));
            }
        }

        //ステイト同じ数
        public static int countSameGimmicks(MoveGimmickState state) {
            // Counts every cell whose move gimmick has the given state.
            int counter = 0;

            for (int y = 0; y < GameScene.Object.Grid.height; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {

                    if (moveGimmicks[x * GameScene.Object.Grid.width + y].state == state) {
                        counter++;
                    }
                }
            }
            return counter;
        }

        //ステイト同じの数　重複なし
        public static int Check_Oil_num(MoveGimmickState state) {
            // Counts 4-connected groups of cells with the given state by flood fill, labelling
            // each cell in array with its group number. Example: two oil cells side by side plus
            // one separate oil cell give 2.
            int counter = 0;
            for(int j = 0 ;j < GameScene.Object.Grid.height; j++) {
                for(int i = 0; i < GameScene.Object.Grid.width; i++) {
                    array[j, i] = -1;
                }
            }
            for (int y = 0; y < GameScene.Object.Grid.height; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {
                    if (moveGimmicks[x * GameScene.Object.Grid.width + y].state == state && array[y, x] == -1) {
                        array[y, x] = counter;
                        check_oil(state, y, x, counter);
                        counter++;
                    }
                }
            }
            return counter;
        }

        //周りのCheck
        public static void check_oil(MoveGimmickState state, int i, int j, int number) {
            // Here i is the row (y) and j the column (x). Each neighbour with the same state and
            // no label yet gets the group number and is explored in turn, so recursion depth can
            // grow to the size of the group.
            if (i < GameScene.Object.Grid.height - 1 && moveGimmicks[j * GameScene.Object.Grid.width + (i + 1)].state == state && array[i + 1, j] == -1) {
                array[i + 1, j] = number;
                check_oil(state, i + 1, j, number);
            }
            if(i > 0 && moveGimmicks[j * GameScene.Object.Grid.width + (i - 1)].state == state && array[i - 1, j] == -1) {
                array[i - 1, j] = number;
                check_oil(state, i - 1, j, number);
            }
            if(j < GameScene.Object.Grid.width - 1 && moveGimmicks[(j + 1) * GameScene.Object.Grid.width + ( i )].state == state && array[i, j + 1] == -1) {
                array[i, j + 1] = number;
                check_oil(state, i, j + 1, number);
            }
            if (j > 0 && moveGimmicks[(j - 1) * GameScene.Object.Grid.width + (i)].state == state && array[i, j - 1] == -1) {
                array[i, j - 1] = number;
                check_oil(state, i, j - 1, number);
            }
        }

        //ギミックを囲んでいるピースを返す
        public static Vector2 CheckGimmicks(GimmickManager.MoveGimmickState state) {
            Vector2 checkGimmick;
            checkGimmick.x = 0f;
            checkGimmick.y = 0f;
            List<int> num = new List<int>();
            List<int> numCell = new List<int>();

            // Only rows 0 to 6 are scanned. For each matching gimmick, the four orthogonal
            // neighbours are checked: empty cells holding a plain cell go into numCell, and
            // normal, eviPiece or dyna pieces go into num. A neighbour shared by two gimmicks is
            // added twice, which doubles its chance of being picked.
            for (int y = 0; y < 7; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {
                    if (moveGimmicks[x * GameScene.Object.Grid.width + y].state == state) {
                        int i = x * GameScene.Object.Grid.width + (y + 1);
                        int k = x * GameScene.Object.Grid.width + (y - 1);
                        int n = (x + 1) * GameScene.Object.Grid.width + (y);
                        int w = (x - 1) * GameScene.Object.Grid.width + (y);
                        PieceManager.PieceState normalPie = PieceManager.PieceState.normal;
                        PieceManager.PieceState evilPiece = PieceManager.PieceState.eviPiece;
                        PieceManager.PieceState dyPiece = PieceManager.PieceState.dyna;


                        if (y < GameScene.Object.Grid.height - 1 && PieceManager.PieceMap[i] == null && moveGimmicks[i].state == GimmickManager.MoveGimmickState.cell) {
                            numCell.Add(i);
                        }else if(y < GameScene.Object.Grid.height - 1 && PieceManager.PieceMap[i] != null) {
                            if(PieceManager.PieceMap[i].State == normalPie || PieceManager.PieceMap[i].State == evilPiece || PieceManager.PieceMap[i].State == dyPiece) {
                                num.Add(i);
                            }
                        }

                        if (y > 0 && PieceManager.PieceMap[k] == null && moveGimmicks[k].state == GimmickManager.MoveGimmickState.cell) {
                            numCell.Add(k);
                        }else if(y > 0 && PieceManager.PieceMap[k] != null) {
                            if (PieceManager.PieceMap[k].State == normalPie || PieceManager.PieceMap[k].State == evilPiece || PieceManager.PieceMap[k].State == dyPiece) {
                                num.Add(k);
                            }
                        }
                        
                        if (x < GameScene.Object.Grid.width - 1 && PieceManager.PieceMap[n] == null && moveGimmicks[n].state == GimmickManager.MoveGimmickState.cell) {
                            numCell.Add(n);
                        }else if(x < GameScene.Object.Grid.width - 1 && PieceManager.PieceMap[n] != null){
                            if (PieceManager.PieceMap[n].State == normalPie || PieceManager.PieceMap[n].State == evilPiece || PieceManager.PieceMap[n].State == dyPiece) {
                                num.Add(n);
                            }
                        }
                        if (x > 0 && PieceManager.PieceMap[w] == null && moveGimmicks[w].state == GimmickManager.MoveGimmickState.cell) {
                            numCell.Add(w);
                        }else if(x > 0 && PieceManager.PieceMap[w] != null) {
                            if (PieceManager.PieceMap[w].State == normalPie || PieceManager.PieceMap[w].State == evilPiece || PieceManager.PieceMap[w].State == dyPiece) {
                                num.Add(w);
                            }
                        }
                    }
                }
            }
            // Empty cells take priority over pieces. The chosen flat index is decoded as y = n %
            // width and x = (n - y) / width; with width 9, index 31 gives (3,4). When nothing
            // qualifies, (-1,-1) is returned.
            if (num.Count > 0 || numCell.Count > 0) {
                int n0 = 0;
                int n1 = 0;
                if (numCell.Count > 0) {
                    n0 = UnityEngine.Random.Range(0, numCell.Count);
                    n1 = numCell[n0];
                }else {
                    n0 = UnityEngine.Random.Range(0, num.Count);
                    n1 = num[n0];
                }
                
                 checkGimmick.y = n1 % GameScene.Object.Grid.width;
                checkGimmick.x = (n1 - checkGimmick.y) / GameScene.Object.Grid.width;
                return checkGimmick;
            }
            checkGimmick.x = -1;
            checkGimmick.y = -1;
            return checkGimmick;
        }

        //パワー持ち一覧をリストに格納
        public static void setPowerPieces(ref List<Vector3> ppLists) {
            // Clears the list, then adds the position of every piece whose powerType is not none,
            // row by row.
            ppLists.Clear();
            for (int y = 0; y < GameScene.Object.Grid.height; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {

                    if (PieceManager.PieceMap[x * GameScene.Object.Grid.width + y] != null && PieceManager.PieceMap[x * GameScene.Object.Grid.width + y].powerType != PieceManager.PowerType.none) {
                        Vector3 pos = new Vector3(x, y);
                        ppLists.Add(pos);
                    }
                }
            }
        }

        //ピースマップ場にある数;
        public static int PieceMapSpaceNum() {
            // Counts cells where isGimmick(x,y) is false, meaning the move gimmick is null or a
            // plain cell, whether or not a piece stands there. The checkArea call always passes
            // inside these loops.
            int counter = 0;
            for (int y = 0; y < GameScene.Object.Grid.height; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {
                    if (checkArea(x, y) && !isGimmick(x, y)) {
                        counter++;
                    }
                }
            }
            return counter;
        }

        public static void deleteAllPiece() {
            // Calls deletePiece on every cell; empty cells are skipped inside it.
            for (int y = 0; y < GameScene.Object.Grid.height; y++) {  
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {
                    deletePiece(x, y);
                }
            }
        }

        //最初に見つかった同じ種類
        public static Vector3 findFirstCall(MoveGimmickState state) {
            // Scanning by row from y = 0 returns the match with the lowest y, and within that row
            // the lowest x. Returns nilVector3 when there is no match.
            for (int y = 0; y < GameScene.Object.Grid.height; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {
                    if (moveGimmicks[x * GameScene.Object.Grid.width + y].state == state) {
                        return new Vector3(x, y);
                    }
                }
            }
            return nilVector3;
        }

        //最後に見つかった同じ種類
        public static Vector2 getFinalCall(MoveGimmickState state) {
            // Keeps overwriting the result, so the match with the highest y (then the highest x)
            // wins. With no match, the Vector2 holds (-99,-99).
            Vector2 pos = nilVector3;
            for (int y = 0; y < GameScene.Object.Grid.height; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {
                    if (moveGimmicks[x * GameScene.Object.Grid.width + y].state == state) {
                        pos = new Vector3(x, y);
                    }
                }
            }
            return pos;
        }

        // Pieceのpos位置が侵食出来るか
        public static Vector3 getErosionedPos(Vector3 pPos, MoveGimmickState state, bool gimmick = false) {
            // Neighbours are tried in the order down, left, right, up, and the first one that
            // passes canCreateNewGimmick is returned. Vector3.down lowers y by 1.
            if (canCreateNewGimmick(pPos + Vector3.down, state, gimmick)) {
                return pPos + Vector3.down;
            }

            if (canCreateNewGimmick(pPos + Vector3.left, state, gimmick)) {
                return pPos + Vector3.left;
            }

            if (canCreateNewGimmick(pPos + Vector3.right, state, gimmick)) {
                return pPos + Vector3.right;
            }

            if (canCreateNewGimmick(pPos + Vector3.up, state, gimmick)) {
                return pPos + Vector3.up;
            }
            return nilVector3; //見当たらないとき
        }

        public static bool canCreateNewGimmick(Vector3 pos, MoveGimmickState state, bool gimmick = false) {
            // The target must be inside the grid and not already of this state. With gimmick
            // false, it must also fail isGimmick(Vector3): a cell with a piece passes, while an
            // empty cell holding a non-cell gimmick fails.
            if (checkArea(pos) && !isGimmickType(pos, state)) {
                if (!gimmick && isGimmick(pos)) {
                    return false;
                }else {
                    return true;
                }
            }
            return false;
        }

        public static bool isGimmickType(Vector3 pos, MoveGimmickState state) {
            if (checkArea(pos) && moveGimmicks[(int)pos.x * GameScene.Object.Grid.width + (int)pos.y].state == state) {
                return true;
            }
            return false;
        }

        public static bool isGimmickType(int x , int y, MoveGimmickState state) {
            if (checkArea(x, y) && moveGimmicks[x * GameScene.Object.Grid.width + y].state == state) {
                return true;
            }
            return false;
        }
        //候補に入力
        public static void setErosionCandidates(ref List<Vector3> candidates, MoveGimmickState state, bool gimmick = false) {
            // Keeps the gimmick positions (not their targets) whose erosion target has the
            // smallest y, together with all ties. minY starts at height, above any valid y.
            // Example: targets at y = 3, 1 and 1 leave the two gimmicks whose targets are at y =
            // 1. An empty result becomes a single nilVector3.
            candidates.Clear();
            int minY = GameScene.Object.Grid.height;

            for (int y = 0; y < GameScene.Object.Grid.height; y++) {
                for (int x = 0; x < GameScene.Object.Grid.width; x++) {
                    Vector3 startPos = new Vector3(x, y);

                    if (moveGimmicks[(int)startPos.x * GameScene.Object.Grid.width + (int)startPos.y].state == state) {
                        Vector3 candidatePos = getErosionedPos(startPos, state, gimmick);
                        if (candidatePos == nilVector3) {
                            continue;
                        }
                        if (candidatePos.y > minY) {
                            continue;
                        }
                        if (candidatePos.y < minY) {
                            candidates.Clear();
                            candidates.Add(startPos);
                            minY = (int)candidatePos.y;
                        } else {
                            candidates.Add(startPos);
                        }
                    }
                }
            }
            if(candidates.Count <= 0) {
                candidates.Add(nilVector3);
            }
            
        }



        //ギミックのセット
        public static MoveGimmickState getGimmickType(Vector3 pos) {
            // No bounds check; the position must be inside the grid.
            return moveGimmicks[(int)pos.x * GameScene.Object.Grid.width + (int)pos.y].state;
        }
        public static MoveGimmickState getGimmickType(int x, int y) {
            return moveGimmicks[x * GameScene.Object.Grid.width + y].state;
        }
        //Enumのランダムな要素返してくる
        public static T RandEnum<T>() {
            // Orders all declared values by random keys and returns the first, so any value,
            // including none, can come out. FirstOrDefault returns default(T) for an enum with no
            // values.
            return System.Enum.GetValues(typeof(T))
                              .Cast<T>()
                              .OrderBy(c => rnd.Next())
                              .FirstOrDefault();
        }

        //同じのギミックが存在するpositionをリストに格納する
        public static void setGimmickPlaces(List<Vector3> places, MoveGimmickState state) {
            // Appends without clearing the list first, unlike setPowerPieces. It walks flat index
            // order and adds each gimmick's own Position.
            for (int i = 0; i < moveGimmicks.Length; i++) {
                if (moveGimmicks[i].state == state) {
                    places.Add(moveGimmicks[i].Position);
                }
            }
        }

        //Listの番号からポジションに天の替え
        public static Vector3 reverseNumToVector3(int num) {
            // The inverse of the flat index: with width 9, num 31 gives x = 3 and y = 4. Indices
            // outside the grid return nilVector3.
            if (checkArea(num)) {
                int x = num / GameScene.Object.Grid.width;
                int y = num % GameScene.Object.Grid.width;
                return new Vector3(x, y, 0);
            } else {
                return nilVector3;
            }
        }

        //Listの番号からポジションに天の替え
        public static int reverseVector3toNum(Vector3 pos) {
            // Truncates both coordinates and applies the same x * width + y layout as the arrays.
            return (int)pos.x * GameScene.Object.Grid.width + (int)pos.y;
        }


        //番号が正しい
        public static bool checkArea(int num) {
            // Valid flat indices run from 0 to width * height - 1.
            if (num >= 0 && num < GameScene.Object.Grid.width * GameScene.Object.Grid.height) {
                return true;
            }
            return false;
        }
        //番号にギミックが存在する
        public static bool isGimmick(int num) {
            // A non-cell move gimmick counts first. Failing that, the whole fixGimmicks array is
            // scanned for an entry whose state is not none and whose Position maps to num, so each
            // call costs one pass over the board.
            if (checkArea(num)) {
                if (moveGimmicks[num] != null && moveGimmicks[num].state != MoveGimmickState.cell) {
                    return true;
                }
                foreach (GameScene.Object.FixGimmick g in fixGimmicks) {
                    if (g != null && g.state != FixGimmickState.none && reverseVector3toNum(g.Position) == num) {
                        return true;
                    }
                }
            }
            return false;
        }

        //HereのDistanceMapセット
        public static void setDistanceMap(ref int[] map, int x, int y) {
            // Fills each slot with the Manhattan distance from (x,y). Example: from (1,1) to (3,4)
            // gives 2 + 3 = 5. Indices outside the grid get 0.
            for (int i = 0; i < map.Length; i++) {
                int distanceX = 0;
                int distanceY = 0;
                Vector3 pos = reverseNumToVector3(i);
                if (pos != nilVector3) {
                    distanceX = System.Math.Abs(x - (int)pos.x);
                    distanceY = System.Math.Abs(y - (int)pos.y);
                } else {
                    distanceX = 0;
                    distanceY = 0;
                }
                map[i] = distanceX + distanceY;
            }
        }

        //ギミックの無いスペースの場所に移動する
        public static Vector3 getAroundNoGimmickSpaceRandomly(Vector3 pos, bool kuhaku = false) {
            // The pre-check guarantees at least one free neighbour, which is what lets the loop
            // below end. rnd.Next(4) only yields 0 to 3, so the default branch is never reached.
            if (!isNoGimmickSpaceAround(pos, kuhaku)) {
                return nilVector3;
            }
            while (true) {
                int Select = rnd.Next(4);
                switch (Select) {
                    case 0:
                        if (isNoGimmickSpace(pos + Vector3.up, kuhaku)) {
                            return pos + Vector3.up;
                        }
                        break;
                    case 1:
                        if (isNoGimmickSpace(pos + Vector3.right, kuhaku)) {
                            return pos + Vector3.right;
                        }
                        break;
                    case 2:
                        if (isNoGimmickSpace(pos + Vector3.down, kuhaku)) {
                            return pos + Vector3.down;
                        }
                        break;
                    case 3:
                        if (isNoGimmickSpace(pos + Vector3.left, kuhaku)) {
                            return pos + Vector3.left;
                        }
                        break;
                    default:
                        return nilVector3;
                }
            }
        }

        //周り４つをチェックする
        public static bool isNoGimmickSpaceAround(Vector3 pos, bool kuhaku = false) {
            // Checks up, right, down and left, and returns as soon as one of them is free.
            if (isNoGimmickSpace(pos + Vector3.up, kuhaku)) {
                return true;
            }
            if (isNoGimmickSpace(pos + Vector3.right, kuhaku)) {
                return true;
            }
            if (isNoGimmickSpace(pos + Vector3.down, kuhaku)) {
                return true;
            }
            if (isNoGimmickSpace(pos + Vector3.left, kuhaku)) {
                return true;
            }
            return false;
        }


        public static bool isNoGimmickSpace(Vector3 pos, bool kuhaku = false) {
            // Free means inside the grid and not isGimmick(pos, kuhaku). With kuhaku true, only
            // cells holding a piece count as free. Without it, cells with a piece or empty plain
            // cells count as free.
            if (checkArea(pos) && !isGimmick(pos,kuhaku)) {
                return true;
            }
            return false;
        }



        public static GameScene.Object.MoveGimmick CreateGimmickAtOutOfRange(Vector2 pos ,CreateGimmickType type) {
            // There is no checkArea here: the new gimmick is neither stored in moveGimmicks nor
            // placed in an existing cell. For a non-cell type, however, PieceMap is still indexed
            // at (X,Y), so that index must exist.
            int X = (int)pos.x;
            int Y = (int)pos.y;

            if (type != CreateGimmickType.cell) {
                if (PieceManager.PieceMap[X * GameScene.Object.Grid.width + Y]) {
                    PieceManager.PieceMap[X * GameScene.Object.Grid.width + Y].Destory(false, true, false,false);

                }
            }
            // Uses the same regenerationGim lookup as RegenerationGimmick, with the same
            // KeyNotFoundException for types that have no entry.
            int s = regenerationGim[type];
            var data = DataManager.GetPieceData(s);
            Debug.Log(data["path"]);
            var go = (GameObject)Instantiate(Resources.Load(data["path"]));

            // A missing parent is only logged; the SetParent call right after dereferences it, so
            // InstanceMoveGimmick must have run.
            if(moveGimmickParent == null)
            {
                Debug.Log("nullだよ"); 
            }
            go.transform.SetParent(moveGimmickParent.transform, false);
            go.transform.localPosition = new Vector3(X, Y);
            GameScene.Object.MoveGimmick gim = go.GetComponent<GameScene.Object.MoveGimmick>();
            // The transform sits at (X,Y), but Init is given (20,20,0) as the gimmick's position.
            // The returned gimmick belongs to the caller, since no array keeps it.
            gim.Init(new Vector3(20,20,0), data, false); //ギミック初期化
            return gim;
        }
    }
}
