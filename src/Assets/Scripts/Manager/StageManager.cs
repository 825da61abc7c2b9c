/*
 * Keeps the current stage's settings in static state that Init loads from a JSON node: stage and
 * clear type, move or time limits, star scores, targets, piece drop rates and dialogue file names.
 * Init must run before TargetCount, DropFrequency or SubSkillInit, since those work on arrays that
 * Init allocates. SubSkillInit then fills four sub-skill slots from the party's cards. Later calls
 * change the loaded values in place: multipliers scale target counts and drop rates, the count
 * setters add to the remaining moves or time, and the turn changers shift sub-skill cooldowns.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using multi;
using System;
using torretroLib;
using DataManager;

namespace GameScene.Manager {
    public class StageManager {

        /// ステージタイプ
        public enum StageType
        {
            time,
            move,
            evi,
        }
        /// クリアタイプ
        public enum ClearType
        {
            target = 1,
            score = 3,
            evi = 5,
        }

        /// <summary>ターゲット情報</summary>
        public struct target
        {
            public int id;
            public int state;
            public int type;
            public int count;
        }

        /// <summary>ステージの会話 ファイル名</summary>
        public static string dialogueFileA;
        public static string dialogueFileB;

		/// <summary>ギミックのチュートリアル情報</summary>
		public static List<string> gimTutorial = new List<string>();

		/// <summary>ステージのチュートリアル 0:about 1:ギミック 2:カード 3:エビデンス </summary>
		public static int StageTutorial { get; private set; }

        private static SimpleJSON.JSONNode stage;   // ステージのjsonデータ

        /* ステージの設定 */
        public static StageType CurStageType { get; private set; }   // 現在のステージタイプ
        public static ClearType CurClearType { get; private set; }
        public static JSONNode PieceMap { get { return stage["pieceMap"]; } }    // ピースのマップ
        private static int moveCount;       // 手数
        public static int MoveCount 
		{ 
			get { return moveCount; }
			// Assigning adds rather than replaces: with 10 moves left, MoveCount = -1 leaves 9 and
			// MoveCount = 3 leaves 13.
			set { moveCount += value; } 	// 残り手数増加
		}
        private static int continueMoveCount;   // コンティニュー時付与されるの手数
        public static int ContinueMoveCount { get { return continueMoveCount; } set { continueMoveCount = value; } }
        private static int pieceLimit;  // ピース配置可能数
        public static int PieceLimit { get { return pieceLimit; } private set { pieceLimit = value; } }
        private static int timeCount;   // 残り時間
        public static int TimeCount 
		{ 
			get { return timeCount; }
			// Also additive: TimeCount = 15 with 60 left gives 75.
			set { timeCount += value; }     // 残り時間増加
		}
        private static int dynaCount;   // ステージのダイナマボタン残り回数
        public static int DynaCount { 
			get { return dynaCount; }
			set { dynaCount = value; }
		}
        /// 目標点数
        private static int[] starScore = new int[3];
        public static int[] StarScore { get { return starScore; } }
        /// 経験値加算可能割合
        private static int[] expRate = new int[3];
        public static int[] ExpRate { get { return expRate; } }

        public static int TargetScore = 0;

        public static int targetCnt { get; private set; }
        /// 目標の情報
        private static target[] targets;
        public static target[] Target { get { return targets; } }

        /// <summary>ピースドロップ情報</summary>
        public struct pieceDrop
        {
            public int id;
            public int state;
            public int type;
            public int acquisition;
            public int probability;
        }
        /// ピースドロップの設定
        private static pieceDrop[] drops;
        private static int dropCnt;
        public static pieceDrop[] PieceDrop { get { return drops; } }

        /// 目標件数倍率設定　倍率を変更なしの場合1を設定
        public static void TargetCount(float num)
        {
            // Rounds up after scaling, so a count of 5 times 1.5 becomes 8, and any positive count
            // stays at least 1 under a positive multiplier.
            for(int i = 0; i < targetCnt; i++){
                float count = (float)targets[i].count;
                count = count * num;
                targets[i].count = (int)Math.Ceiling(count);
            }
        }

        /// ピースの出現確立倍率設定
        public static void DropFrequency(float num, PieceManager.PieceState state, PieceManager.PieceType type)
        {
            // Only entries that match both state and type are scaled, and the result is rounded
            // down: probability 25 times 0.5 becomes 12.
            for (int i = 0; i < dropCnt; i++)
            {
                int a_state = drops[i].state;
                int a_type = drops[i].type;
                if (a_state == (int)state && a_type == (int)type)
                {
                    float count = (float)drops[i].probability;
                    count = count * num;
                    drops[i].probability = (int)Math.Floor(count);
                }
            }
        }

        public static bool timeSpeed = false;

        /// タイムカウント
        public void TimerChange(int num)
        {
                // Goes through the additive setter, so num is added to the remaining time rather
                // than stored.
                StageManager.TimeCount = num;
        }

        /// ムーブカウント
        public void MoveChange(int num)
        {
            StageManager.MoveCount = num;
        }

        public static int MapID = 1;
        public static int StageID = 1;

        /// ステージ初期化
        public static void Init(JSONNode stageData)
        {
            Debug.Log(stageData.ToString());

            stage = stageData;
            // A zero continueNum falls back to 5 extra moves on continue, and a zero pieceLimit
            // likewise falls back to 6.
            if (stage["continueNum"].AsInt == 0) ContinueMoveCount = 5;     // デフォルト値
            else ContinueMoveCount = stage["continueNum"].AsInt;
            if (stage["pieceLimit"].AsInt == 0) PieceLimit = 6;             // デフォルト値
            else PieceLimit = stage["pieceLimit"].AsInt;
            dynaCount = stage["dynaCount"].AsInt;   // ステージのダイナマボタン使用回数
            StageTutorial = stage["stageTutorial"].AsInt;   // ステージのチュートリアルフラグ (3は重ねて表示)

			// Cleared first because the list is static and would otherwise keep the previous
			// stage's entries.
			gimTutorial.Clear();
			for (int i = 0; i < stage ["gimmickTutorial"].Count; i++) {		// ギミックチュートリアル
				gimTutorial.Add(stage["gimmickTutorial"][i]);
			}

            // Writes the field directly, since the public setter would add to the last stage's
            // count. A positive move count gives a move stage. Otherwise the stage is timed and
            // timeSpeed is set, and a nonzero eviStage makes it an evidence stage with the evi
            // clear type.
            moveCount = stage["moveCount"].AsInt;
            if (moveCount > 0)
            {
                timeSpeed = false;
                CurStageType = StageType.move;
            }
            else
            {
                timeSpeed = true;
                timeCount = stage["timeCount"].AsInt;
                CurStageType = StageType.time;
                if (stage["eviStage"].AsInt != 0)
                {
                	// 証拠ステージ
                    CurStageType = StageType.evi;
                    CurClearType = ClearType.evi;
                }
            }
			// Reads exactly three entries from both starScore and expRate.
			for (int i = 0; i < 3; i++) {
				starScore[i] = stage ["starScore"] [i].AsInt;				// スター評価スコア
				expRate[i] = stage["expRate"][i].AsInt; 					// 経験値加算割合
			}

            // The chapter comes from blocks of ten stage IDs. ID 23 misses the 1 and 11 blocks and
            // matches at 21, giving chapter 3 and in-chapter number 23 - 20 = 3, so the files are
            // main3_3a and main3_3b. An ID outside 1 to 150 matches no block and leaves chapter at
            // 16.
            int s_Id = SingletonMonoBehaviour<SceneDataManager>.Instance.StageData.stageID;
            int chapter = 1;
            for (int i = 1; i < 150; i += 10)
            {
                if (s_Id >= i && s_Id < i + 10)
                {
                    break;
                }
                chapter++;
            }

            // Chapter-based dialogue files are used only when the player's isTutorial value equals
            // 5; any other value picks the fixed tutorial files.
            if (SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.isTutorial == 5)
            {
                // ステージの会話フラグ
                StageManager.dialogueFileA = "main" + chapter.ToString() + "_" + (s_Id - (chapter - 1) * 10).ToString() + "a";
                StageManager.dialogueFileB = "main" + chapter.ToString() + "_" + (s_Id - (chapter - 1) * 10).ToString() + "b";
            }
            else {
                StageManager.dialogueFileA = "tutorial1";
                StageManager.dialogueFileB = "tutorial2";
            }


            // ターゲット情報初期化
            targetCnt = stage["target"].Count;
            targets = new target[targetCnt];
            for(int i = 0; i < targetCnt; i++){
                JSONNode ji = stage["target"][i];
                targets[i].id = ji["id"].AsInt;
                targets[i].state = ji["state"].AsInt;
                targets[i].type = ji["type"].AsInt;
                targets[i].count = ji["count"].AsInt;
                CurClearType = ClearType.target;
            }
            // 目標スコア
            if (stage["targetScore"].AsInt > 0)
            {
                StageManager.TargetScore = stage["targetScore"].AsInt;

                Debug.Log("score = " + StageManager.TargetScore);
                CurClearType = ClearType.score;
            }

            // ピースドロップ情報初期化
            dropCnt = stage["pieceDrop"].Count;
            drops = new pieceDrop[dropCnt];
            for(int i = 0; i < dropCnt; i++){
                JSONNode ji = stage["pieceDrop"][i];
                drops[i].id = ji["id"].AsInt;
                drops[i].acquisition = ji["acquisition"].AsInt;
                drops[i].state = ji["state"].AsInt;
                drops[i].type = ji["type"].AsInt;
                drops[i].probability = ji["probability"].AsInt;
            }

            /// サブスキル情報初期化
            subskills = new subSkill[4];
        }

		/// ピースの出現確立倍率設定
		public static void DropFrequency(float num, PieceManager.PieceType type)
		{
			// Unlike the other overload, this one matches on type alone across every state, and
			// rounds down the same way.
			for (int i = 0; i < dropCnt; i++)
			{
				int a_type = drops[i].type;
				if (a_type == (int)type)
				{
					float count = (float)drops[i].probability;
					count = count * num;
					drops[i].probability = (int)Math.Floor(count);
				}
			}
		}

		public enum Aff
		{
			MATORI	= 1,
			POLICE	= 2,
			CELEB	= 3,
			BROTHER = 4,
			KUJO	= 5,
			OTHERS	= 6,
			LABOS	= 7,
		}

        /// <summary>サブスキル情報</summary>
        public struct subSkill
        {
            /// <summary>リーダーなのか</summary>
            public bool isLeader;
            /// <summary>キャラ名</summary>
            public string charaname;
            /// <summary>サブスキルのシステム名称</summary>
            public string systemName;
            /// <summary>サブスキル再使用ターン</summary>
            public int recastTurn;
            /// <summary>サブスキル残りターン</summary>
            public int restTurn;
            /// <summary>サブスキル名</summary>
            public string subSkillName;
            /// <summary>サブスキル効果量</summary>
            public int efValue;
            /// <summary>サブスキルキャラ属性</summary>
            public Aff aff;
            /// <summary>サブスキル効果的中音</summary>
            public string waveFile;
        }
        /// サブスキルの設定
        private static subSkill[] subskills;
        public static subSkill[] SubSkill { get { return subskills; } }

        /// サブスキル情報初期化
        public static void SubSkillInit(PartyInfo party, CardDataManager cardData, bool isDebug)
        {
            if (party == null)
                return;

            // Writes slot i for each party member, so a party needs at most four members; with
            // fewer members, the trailing slots keep default values.
            for (int i = 0; i < party.member.Length; ++i)
            {
                var card = cardData.GetCard(party.member[i].uuid);
                subskills[i].isLeader = party.member[i].isLeader == 1 ? true : false;
                subskills[i].charaname = card.SystemName;
                // In debug mode, both turn values are set to 1, 3, 5 and 7 for members 0 to 3
                // instead of the card's recast, and both start equal.
                subskills[i].recastTurn = (isDebug == false) ?
                                    card.SubSkill.Recast : i * 2 + 1;
                subskills[i].restTurn = (isDebug == false) ?
                                    card.SubSkill.Recast : i * 2 + 1;
                subskills[i].subSkillName = card.SubSkill.Name;
                subskills[i].systemName = card.SubSkill.Effect;
                subskills[i].efValue = card.SubSkill.Value;
                subskills[i].aff = (Aff)card.affiliation;
            }
        }

        /// サブスキルのアイコンの画像を削除する。
        public static void DeleteIcon() {
            // Walks all four slots, not only the party's members, and passes each slot's
            // systemName to the bundle unloader.
            for(int i=0;i<4;i++){
                LoadAsset.AssetBundleFile.Unload(subskills[i].systemName,false);
            }
        }

        /// サブスキルのターン数を変更する。
        public static void SubSkill_TurnChanger(int val)
        {
            for (int index = 0; index < 4; ++index)
            {
                // Adds val, which may be negative, to every slot's remaining turns and redraws
                // that slot right away.
                subskills[index].restTurn += val;
                SkillManager.skillMana.TestRenderSkill(index);
            }

        }

        /// サブスキルのターン数を変更する。
        public static void SubSkill_LeaderTurnChanger(int val)
        {
            // Changes only the first slot, whatever its isLeader flag, and does not redraw.
            subskills[0].restTurn += val;
        }
    }
}
