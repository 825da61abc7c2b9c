/*
 * Runs the party's four skills on a puzzle board and the board effects that skills trigger. Init
 * loads the leader skill, three member icons and one SubSkill instance per slot. LeaderSubSkill
 * and IconSubSkill fire a ready skill and reset its countdown, which is held in
 * StageManager.SubSkill. SetSubSkillTurn counts those countdowns down at each turn end unless a
 * skill was used that turn. Starter runs a board effect chosen by number: it resets the
 * skillendchecker flags, calls one effect method, and skillCheck polls until every flag is true
 * before dropping pieces and returning to Playing. Effects address PieceManager.PieceMap at index
 * x * width + y, and effects that wait for taps share the pointer field that pieceSelector fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameScene.Object;
using GameScene.Skill;
using multi;
using UnityEngine;
using UnityEngine.UI;

namespace GameScene.Manager
{
    /// <summary>
    /// Derives from GameScene.Object.Grid, which supplies the width and height that bound every
    /// board loop and index below.
    /// </summary>
    public class SkillManager : GameScene.Object.Grid
    {
        /// <summary>
        /// Shared reference to this manager, assigned in Start, so it is null until that Start has
        /// run.
        /// </summary>
        public static SkillManager skillMana;

        /// <summary>
        /// Chooses how a board effect finds its targets. In the Delete methods, Random draws cells
        /// with the randomselect helpers, and any other value waits for taps through Select.
        /// Shooting reads it the other way round: it waits for a tap on Random and draws cells
        /// otherwise. DeleteHeart alone gives Fixed its own branch.
        /// </summary>
        public enum SkillState
        {
            Random,
            Any,
            Fixed
        }

        public enum SubSkillType
        {
            ran_del = 1,
            des_del = 2
        }

        [Header("Subskillクラス関係")]
        [SerializeField]
        private GameObject SkillAnimationManager;

        /// <summary>
        /// One instance per party slot, with index 0 for the leader and 1 to 3 for the members, in
        /// the same order as StageManager.SubSkill. A slot stays null when its prefab or its
        /// SubSkill component fails to load.
        /// </summary>
        private SubSkill[] SubSkills;
        [SerializeField]
        private SubSkillPerformance _subPerform;

        /// <summary>
        /// IconImg holds only the three member icons, so member i uses IconImg[i - 1]; the leader
        /// has no entry.
        /// </summary>
        [Header("画像関係")]
        [SerializeField]
        private Image[] IconImg;
        [SerializeField]
        private Image LeaderGage;
        /// <summary>
        /// Countdown labels for all four slots, with index 0 for the leader.
        /// </summary>
        [SerializeField]
        private Text[] IconNums;
        /// <summary>
        /// Ready markers for all four slots, indexed like IconNums.
        /// </summary>
        [SerializeField]
        private GameObject[] Readys;
        /// <summary>
        /// Highlights for the three member slots only, so member i uses Lights[i - 1].
        /// </summary>
        [SerializeField]
        private GameObject[] Lights;
        [SerializeField]
        private string leaderName;
        [SerializeField]
        private int num;

        /// <summary>
        /// Set when LeaderSubSkill or IconSubSkill fires. The next SetSubSkillTurn clears it and
        /// skips that turn's countdown, so the turn in which a skill is used costs no recast.
        /// </summary>
        public bool isSkillLaunch = false;

        /// <summary>
        /// Nothing in this class reassigns it, so Starter always passes Any to the effects that
        /// take a state.
        /// </summary>
        private SkillState skillState = SkillState.Any;

        /// <summary>
        /// skillcount and skillpower are both fixed at 3 and passed unchanged to each effect that
        /// Starter dispatches, as the target count and the strength.
        /// </summary>
        private int skillcount = 3;
        private int skillpower = 3;
        /// <summary>
        /// Completion flags for one Starter run. Slot 0 belongs to the effect itself, and slots 1
        /// to 9 belong to extra targets that run in parallel. Each part sets its slot back to true
        /// when it ends. With ten slots, a target count above 10 would index past the array.
        /// </summary>
        bool[] skillendchecker = new bool[10];
        /// <summary>
        /// SetSubSkillTurn sets this to 1 when any slot reaches zero, so the recast sound plays
        /// once per turn no matter how many slots become ready.
        /// </summary>
        int skillrecast;
        /// <summary>
        /// Last tapped object that pieceSelector accepted. Coroutines that wait for a tap set it to
        /// null, poll until it is set again, and then read its Piece.
        /// </summary>
        GameObject pointer;
        LeaderSkill lSkill = null;

        private void Start()
        {
            skillMana = this;
        }

        void Awake()
        {
        }
        /// <summary>
        /// Prepares the skill bar for a party of four. On a null party it only logs a warning and
        /// returns, leaving SubSkills unset. Slot data comes from StageManager.SubSkill; party and
        /// cardData are read only for the leader skill and for the member icon names.
        /// </summary>
        public void Init(PartyInfo party, global::DataManager.CardDataManager cardData)
        {
            if(party == null)
            {
                Debug.LogWarning("SubSkillManager: fail to load Party.");
                return;
            }

            SubSkills = new SubSkill[4];
            foreach (GameObject obj in Readys)
            {
                obj.SetActive(false);
            }
            foreach (GameObject obj in Lights)
            {
                obj.SetActive(false);
            }

            // The gauge fills as the leader countdown falls, so it starts empty.
            LeaderGage.fillAmount = 0;

            //パーティーメンバー１人ずつ、Subskillを作る
            for (int i = 0; i < 4; ++i)
            {
                //リーダースキルの生成
                if (i == 0 && cardData.GetCard(party.member[i].uuid).LeaderSkill != null && !SceneDataManager.Instance.StageData.isLeaderSkillDebug) {
                    // Leader skill from the leader's card. The prefab named by its Effect is
                    // loaded from Resources, its LeaderSkill component is copied with Instantiate,
                    // and Action runs once with the card's Value. A missing prefab is skipped
                    // without a log.
                    global::DataManager.LeaderSkill ls = cardData.GetCard(party.member[i].uuid).LeaderSkill;
                    GameObject Leaderprefab = (GameObject)Resources.Load("Prefabs/leaderSkill/" + ls.Effect);
                    if (Leaderprefab)
                    {
                        LeaderSkill leader = Leaderprefab.GetComponent<LeaderSkill>();    //Prefabから直接スクリプト呼出し
                        LeaderSkill Newleader = Instantiate(leader);
                        Newleader.Action(ls.Value);
                    }
                }
                //デバッグ用
                else if(i == 0 && SceneDataManager.Instance.StageData.isLeaderSkillDebug) {
                    // With the stage's debug flag set, the card's own leader skill is ignored, and
                    // the stage supplies the prefab name and value instead. Only slot 0 goes
                    // through either branch.
                    GameObject Leaderprefab = (GameObject)Resources.Load("Prefabs/leaderSkill/"+SceneDataManager.Instance.StageData.leaderskill);
                    if (Leaderprefab)
                    {
                        LeaderSkill leader = Leaderprefab.GetComponent<LeaderSkill>();    //Prefabから直接スクリプト呼出し
                        LeaderSkill Newleader = Instantiate(leader);
                        Newleader.Action(SceneDataManager.Instance.StageData.leaderskillnumber);
                    }
                }

                // Member icons load in a coroutine, so an icon may appear after Init returns. The
                // leader slot has no icon entry to load.
                if (i != 0)
                {
                    string subskillname = cardData.GetCard(party.member[i].uuid).SystemName;
                    StartCoroutine(setSprite(subskillname, i));
                }
                Debug.Log("subSkillName = " + StageManager.SubSkill[i].systemName);
                // The SubSkill prefab is chosen by the stage's slot data, not by the card. Each
                // slot gets its own instantiated copy, and that copy receives the
                // SkillAnimationManager object.
                GameObject prefab = Resources.Load<GameObject>("Prefabs/subSkill/" + StageManager.SubSkill[i].systemName);

                //prefabからSubSkillスクリプトの呼び出し
                if (prefab)
                {
                    SubSkill subSkill = prefab.GetComponent<SubSkill>();
                    if (subSkill)
                    {
                        SubSkills[i] = Instantiate(subSkill);
                        SubSkills[i].SkillAnimationmanager =SkillAnimationManager;
                    }
                    else
                    {
                        Debug.Log("SubSkillManager: fail to Load SubSkill Component: " + prefab.name);
                    }
                }
                else
                {
                    Debug.LogWarning("SubskillManager: faail to load SubSkillObj :" + StageManager.SubSkill[i].systemName);
                }

                // The label starts at the remaining turns given by the stage data.
                IconNums[i].text = StageManager.SubSkill[i].restTurn.ToString();
            }
        }

        /// <summary>
        /// Loads a member's icon AssetBundle from the local cache with WWW and waits by yielding
        /// the request. The bundle file is named memberName plus "_icons", and the sprite inside it
        /// has the same name plus ".png". Unload(false) frees the bundle but keeps the loaded
        /// sprite usable. If the bundle fails to load, an error and the file name are logged, and
        /// the icon keeps its current sprite.
        /// </summary>
        IEnumerator setSprite(string memberName, int i) {
            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + memberName + "_icons"))
            {
                yield return www;

                AssetBundle bundle = www.assetBundle;

                if (bundle != null)
                {
                    Sprite icon = bundle.LoadAsset<Sprite>(string.Format("{0}.png", memberName+ "_icons"));

                    if (icon != null)
                    {
                        // i is the party slot, from 1 to 3, so the icon array index is one lower.
                        IconImg[i - 1].sprite = icon;
                    }

                    bundle.Unload(false);
                }
                else
                {
                    Debug.LogError("SkillManager:");
                    print("Fail to Load: " + memberName + "_icons");
                }
            }
        }
		/// <summary>
		/// Makes every slot ready at once, the leader included. Countdowns become 0, all markers
		/// and member highlights turn on, labels show 0, and the recast sound plays. A -1 countdown
		/// left by a spent one-shot skill is overwritten too, so that skill becomes usable again.
		/// </summary>
		public void ContinueSubskills(){
			for (int i = 0; i < 4; ++i) {
				StageManager.SubSkill [i].restTurn = 0;
                Readys[i].SetActive(true);
                if (i != 0)
                {
                    Lights[i - 1].SetActive(true);
                }
                IconNums[i].text = 0.ToString();
			}
            AudioManager.PlaySoundEffect(AudioManager.GameSe.skillRecast ,1.0f);
        }

        //リーダースキル
        public void LeaderSubSkill()
        {
            // Fires only when the leader countdown is 0 or below and the game state is Playing.
            if (StageManager.SubSkill[0].restTurn >= 1 ||GameManager.curState!=GameState.Playing)
            {
                return;
            }
            PieceManager.endCheck = false;
            Debug.Log(SubSkills[0]);
            StartCoroutine(_subPerform.SubSkillPerformanceStart(SubSkills[0], 0));
            Readys[0].SetActive(false);
            // Resets the countdown to the full recast and empties the gauge. SetSubSkillTurn then
            // refills the gauge one step per turn.
            StageManager.SubSkill[0].restTurn = StageManager.SubSkill[0].recastTurn;

            IconNums[0].text = StageManager.SubSkill[0].restTurn.ToString();
            LeaderGage.fillAmount = 0;
            isSkillLaunch = true;

            UnityAnalytics.SkillUse(StageManager.SubSkill[0].systemName, StageManager.SubSkill[0].charaname);
        }

        //id:サブスキル番号1-3
        public void IconSubSkill(int id)
        {

            // id is a member slot from 1 to 3; an id of 0 would index Lights at -1. A countdown
            // above 0 means the skill is still recharging, and -1 means it was already spent. Both
            // cases return without firing.
            if (StageManager.SubSkill[id].restTurn >= 1 || StageManager.SubSkill[id].restTurn == -1)
            {
                return;
            }
            Debug.Log(StageManager.SubSkill[id].restTurn);
            Debug.Log("sbSkill = " + SubSkills[id]);
            StartCoroutine(_subPerform.SubSkillPerformanceStart(SubSkills[id], id));
            Readys[id].SetActive(false);
            Lights[id - 1].SetActive(false);
            // With SubskillRepeat on, the skill recharges over recastTurn turns. Otherwise
            // restTurn becomes -1 and the label shows 0. SetSubSkillTurn skips a -1 slot, and only
            // ContinueSubskills clears it.
            if (GameManager.action.SubskillRepeat)
            {
                StageManager.SubSkill[id].restTurn = StageManager.SubSkill[id].recastTurn;
                IconNums[id].text = StageManager.SubSkill[id].restTurn.ToString();
            }
            else
            {
                StageManager.SubSkill[id].restTurn = -1;
                IconNums[id].text = 0.ToString();
            }

            isSkillLaunch = true;
            
            UnityAnalytics.SkillUse(StageManager.SubSkill[id].systemName, StageManager.SubSkill[id].charaname);
        }

        //ターン終了時
        public void SetSubSkillTurn()
        {


            // Runs at turn end. If a skill fired during the turn, the flag is consumed and no
            // countdown moves.
            Debug.Log((isSkillLaunch) ? "リキャスト消費しない" : "リキャスト消費する");
            if (isSkillLaunch)
            {
                isSkillLaunch = false;
                return;
            }

            // Slots at 0 (ready) or -1 (spent) are skipped, and every other slot loses one turn.
            // Example: restTurn 2 becomes 1, and the marker and highlight stay off. restTurn 1
            // becomes 0, so the ready marker and highlight turn on (or the leader plays its
            // chargeSkill motion), and the sound flag is raised.
            skillrecast = 0;
            for (int i = 0; i < 4; ++i)
            {
                if (StageManager.SubSkill[i].restTurn < 1)
                {
                    continue;
                }

                int renewturn = --StageManager.SubSkill[i].restTurn;
                if (renewturn == 0)
                {
                    Readys[i].SetActive(true);
                    if (i != 0)
                    {
                        Lights[i - 1].SetActive(true);
                    }else
                    {
                        Live2dController.Instance.MotionChange ("chargeSkill");
                    }
                    skillrecast = 1;

                }
                else
                {
                    Readys[i].SetActive(false);
                    if (i != 0)
                    {
                        Lights[i - 1].SetActive(false);
                    }
                }
                IconNums[i].text = renewturn.ToString();
                if (i == 0)
                {
                    // The gauge shows the share of the recast already waited. With recastTurn 5
                    // and renewturn 2 it is (5 - 2) / 5 = 0.6, and it reaches 1 when the countdown
                    // hits 0. Both sides are cast to float so the division is not truncated to 0.
                    int max = StageManager.SubSkill[i].recastTurn;
                    LeaderGage.fillAmount = (float)(max - renewturn) / (float)(max);
                }


            }
			// Plays the sound once after the loop, however many slots became ready.
			if (skillrecast == 1) {
				AudioManager.PlaySoundEffect(AudioManager.GameSe.skillRecast ,1.0f);
			}
        }
        //Testで呼び出し
        public void TestRenderSkill(int i)
        {
            // Only refreshes the label of slot i from its countdown; markers, highlights and the
            // gauge keep their state.
            int num = StageManager.SubSkill[i].restTurn;
            IconNums[i].text = num.ToString();
        }
        /// <summary>
        /// Shortens the countdowns of member slots 1 to 3 by num but never below 1, so a slot
        /// becomes ready only through the next SetSubSkillTurn. Example: restTurn 4 with num 2
        /// gives 2, and restTurn 2 with num 3 gives 1. Ready (0) and spent (-1) slots are left
        /// alone, and only the labels are refreshed.
        /// </summary>
        public void ChangeSubRecastTurn(int num)
        {
            for (int i = 1; i < 4; ++i)
            {
                if (StageManager.SubSkill[i].restTurn < 1)
                {
                    continue;
                }
                if (StageManager.SubSkill[i].restTurn <= num)
                {
                    StageManager.SubSkill[i].restTurn = 1;
                }
                else
                {
                    StageManager.SubSkill[i].restTurn -= num;
                }
                IconNums[i].text = StageManager.SubSkill[i].restTurn.ToString();
            }
        }

        /// <summary>
        /// Applies the same clamp-at-1 rule to the leader slot alone. The gauge is not recomputed
        /// here, so it keeps its old fraction until SetSubSkillTurn runs.
        /// </summary>
        public void ChangeLeaderRecastTurn(int num)
        {
            if (StageManager.SubSkill[0].restTurn < 1)
            {
                return;
            }
            if (StageManager.SubSkill[0].restTurn <= num)
            {
                StageManager.SubSkill[0].restTurn = 1;
            }
            else
            {
                StageManager.SubSkill[0].restTurn -= num;
            }
            IconNums[0].text = StageManager.SubSkill[0].restTurn.ToString();
        }
        /// <summary>
        /// The loop covers four slots, but only i == 0 acts. It sets the leader gauge to one turn
        /// short of full, (recastTurn - 1) / recastTurn, for example 4 / 5 = 0.8 with a recast of
        /// 5. No countdown changes.
        /// </summary>
        public void AllSubSkillHaste() {
            for(int i = 0; i < 4; i++) {
                if(i == 0) {
                    LeaderGage.fillAmount = (float)(StageManager.SubSkill[i].recastTurn - 1) / (float)(StageManager.SubSkill[i].recastTurn);
                }
            }
        }
        /// <summary>
        /// Sets the same gauge value as the leader step of AllSubSkillHaste, without the loop;
        /// restTurn stays as it was.
        /// </summary>
        public void LeaderSubSkillHaste() {
            LeaderGage.fillAmount = (float)(StageManager.SubSkill[0].recastTurn - 1) / (float)(StageManager.SubSkill[0].recastTurn);

        }

        /// <summary>
        /// Runs a board effect chosen by its Skill.SkillName value. Slot 0 of skillendchecker
        /// starts false and slots 1 to 9 start true; multi-target effects then set slots 1 to num -
        /// 1 false themselves. Every branch must leave slot 0 true in the end, because skillCheck
        /// moves on only when all ten slots are true. A skillnum that matches no case leaves slot 0
        /// false.
        /// </summary>
        public void Starter(int skillnum)
        {
            skillendchecker[0] = false;
            for (int i = 1; i < 10; ++i)
            {
                skillendchecker[i] = true;
            }


            switch (skillnum)
            {
                case (int)Skill.SkillName.Shooting:
                    Shooting(skillState, skillcount);
                    break;

                case (int)Skill.SkillName.RandomShoot:
                    RandomShoot(skillcount);
                    break;

                case (int)Skill.SkillName.DeleteHeart:
                    DeleteHeart(skillState, skillcount);
                    break;

                case (int)Skill.SkillName.DeleteBlock:
                    DeleteBlock(skillState, skillcount, skillpower);
                    break;

                case (int)Skill.SkillName.DeleteCircle:
                    DeleteCircle(skillState, skillcount, skillpower);
                    break;

                case (int)Skill.SkillName.DeleteColum:
                    DeleteColum(skillState, skillcount, skillpower);
                    break;

                case (int)Skill.SkillName.DeleteRow:
                    DeleteRow(skillState, skillcount, skillpower);
                    break;

                case (int)Skill.SkillName.DeleteV:
                    DeleteV(skillState, skillcount);
                    break;

                case (int)Skill.SkillName.DeleteX:
                    DeleteX(skillState, skillcount);
                    break;

                case (int)Skill.SkillName.DeleteCross:
                    DeleteCross(skillState, skillcount, skillpower);
                    break;

                case (int)Skill.SkillName.MakeArrow:
                    MakeArrow(skillcount);
                    break;

                case (int)Skill.SkillName.DeleteCircumference:
                    DeleteCircumference(skillState, skillcount, skillpower);
                    break;

                case (int)Skill.SkillName.DeleteAsDrawn:
                    DeleteAsDrawn(skillpower);
                    break;

                case (int)Skill.SkillName.Present:
                    Present(skillpower);
                    break;

                case (int)Skill.SkillName.Cracker:
                    Cracker(skillpower);
                    break;

                // Machinegan receives skillnum itself as its count argument, and machinegan
                // multiplies it by 10 to size the tapping window.
                case (int)Skill.SkillName.Machinegan:
                    Machinegan(skillnum, skillpower);
                    break;

                case (int)Skill.SkillName.Refresh:
                    Refresh();
                    break;

                case (int)Skill.SkillName.SkillSwap:
                    SkillSwap();
                    break;
            }

            // StartCoroutine runs skillCheck up to its first wait. An effect that has already set
            // every flag synchronously, as RandomShoot does, therefore drops pieces and restores
            // Playing before Starter returns.
            StartCoroutine(skillCheck());
        }

        /// <summary>
        /// Polls the ten flags every 0.02 s and restarts the scan from slot 0 after each wait. It
        /// exits only when a full pass finds no false flag, then calls
        /// PieceManager.action.DropPiece and sets the state back to Playing.
        /// </summary>
        private IEnumerator skillCheck()
        {
            bool flg = true;
            while (flg)
            {
                flg = false;
                for (int i = 0; i < 10; ++i)
                {
                    if (skillendchecker[i] == false)
                    {
                        flg = true;
                        yield return new WaitForSeconds(0.02f);
                        break;
                    }
                }
            }
            PieceManager.action.DropPiece();
            GameManager.SetState(GameState.Playing);
        }

        /// <summary>
        /// Sends every occupied cell to deletepiece. x runs to width and y runs to height, using
        /// the shared x * width + y index.
        /// </summary>
        public void SkillTemplate()
        {
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
					if (PieceManager.PieceMap [i * width + j] != null) {
						deletepiece (PieceManager.PieceMap [i * width + j]);
					}
                }
            }
        }
        /// <summary>
        /// The one place where every effect destroys a piece. Shapes pass cells without checking
        /// for null, so a null piece here only logs and calls DropPiece.
        /// </summary>
        private void deletepiece(Piece piece)
        {
            if (piece == null)
            {
                Debug.Log("piece was null");
                PieceManager.action.DropPiece();
                return;
            }
            // A rainbow piece draws a colour index from 0 to 5 (the int Range excludes its upper
            // bound). Every piece whose Type has that index is then sent to deletepiece, with both
            // coordinates scanned up to width. Any rainbow piece hit this way draws a colour
            // again.
            if(piece.powerType == PieceManager.PowerType.rainbow) {
                int randomColor = UnityEngine.Random.Range(0, 6);
                for (int i = 0; i < width; ++i)
                {
                    for (int j = 0; j < width; ++j)
                    {
                        if (PieceManager.PieceMap[i * width + j] != null && (int)PieceManager.PieceMap[i * width + j].Type == randomColor)
                        {
                            deletepiece(PieceManager.PieceMap[i * width + j]);
                        }
                    }
                }

            } else {
                piece.Destory(false, false, false, false);
            }
        }


        /// <summary>
        /// Accepts a tap only on the frame the left button goes down, and only while pointer is
        /// null, so callers must set pointer to null before waiting for a new tap. A hit whose
        /// object name lacks "Piece" is dropped, leaving pointer null for the next poll.
        /// </summary>
        private void pieceSelector()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (pointer == null)
                {
                    pointer = pieceTouchChecker(Input.mousePosition);
                }
                if (pointer != null)
                {
                    if (!pointer.gameObject.name.Contains("Piece"))
                    {
                        pointer = null;
                    }
                }
            }
        }
        /// <summary>
        /// Converts the screen position to world space with the main camera and returns the object
        /// under that 2D point, or null if no Collider2D covers it. On a hit, OverlapPoint is
        /// evaluated twice.
        /// </summary>
        private GameObject pieceTouchChecker(Vector3 mousePosition)
        {
            var tapPoint = Camera.main.ScreenToWorldPoint(mousePosition);
            Vector2 tapPoint2D = new Vector2(tapPoint.x, tapPoint.y);

            if (Physics2D.OverlapPoint(tapPoint2D))
            {
                return Physics2D.OverlapPoint(tapPoint2D).gameObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Waits for one tapped piece and deletes it. It then puts back the pointer value from
        /// before the wait and marks slot 0 done.
        /// </summary>
        IEnumerator Shoot()
        {
            GameObject temp = pointer;
            pointer = null;
            pieceSelector();
            while (pointer == null)
            {
                yield return new WaitForSeconds(0.02f);
                pieceSelector();
            }
            Piece piece = pointer.GetComponent<Piece>();
            deletepiece(piece);
            pointer = temp;
            skillendchecker[0] = true;
        }
        /// <summary>
        /// Fires num shots. With SkillState.Random, each shot is a Shoot coroutine; all of them
        /// start at once, wait on the shared pointer, and set slot 0 when they end. Any other state
        /// deletes num randomly drawn occupied cells at once and then sets slot 0. The draw loop
        /// ends only if at least one cell holds a piece.
        /// </summary>
        public void Shooting(SkillState skillstate, int num)
        {
            while ((num--) > 0)
            {
                if (skillstate == SkillState.Random)
                {
                    StartCoroutine("Shoot");
                }
                else
                {
                    int x, y;
                    do
                    {
                        x = UnityEngine.Random.Range(0, width);
                        y = UnityEngine.Random.Range(0, height);

                    } while (PieceManager.PieceMap[x * width + y] == null);
                    deletepiece(PieceManager.PieceMap[x * width + y]);
                }
            }
            if (skillstate != SkillState.Random)
            {
                skillendchecker[0] = true;
            }
        }

        /// <summary>
        /// Deletes num randomly drawn cells, redrawing until a drawn cell holds a piece. With num 0
        /// nothing is drawn and slot 0 is set at once, which is how machinegan ends when no presses
        /// were counted.
        /// </summary>
        public void RandomShoot(int num)
        {
            int x, y;
            int[,] tmp = new int[num, 2];
            for (int i = 0; i < num; ++i)
            {
                do
                {
                    x = UnityEngine.Random.Range(0, width);
                    y = UnityEngine.Random.Range(0, height);
                    if (PieceManager.PieceMap[x * width + y] == null)
                    {
                        continue;
                    }
                    deletepiece(PieceManager.PieceMap[x * width + y]);
                    tmp[i, 0] = x;
                    tmp[i, 1] = y;
                    break;
                } while (true);
            }
            skillendchecker[0] = true;
        }
        /// <summary>
        /// Turns num random plain pieces (non-null, with powerType none) into arrows, each vertical
        /// or horizontal with equal chance. i advances only on a success, so the loop ends only if
        /// at least num plain pieces exist. Only powerType changes here; no ChangeState call is
        /// made.
        /// </summary>
        public void MakeArrow(int num)
        {
            int x = -1, y = -1;
            for (int i = 0; i < num;)
            {
                x = UnityEngine.Random.Range(0, width);
                y = UnityEngine.Random.Range(0, height);
                if (PieceManager.PieceMap[x * width + y] == null || PieceManager.PieceMap[x * width + y].powerType != PieceManager.PowerType.none)
                {
                    continue;
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        PieceManager.PieceMap[x * width + y].powerType = PieceManager.PowerType.arrowVertical;
                    }
                    else
                    {
                        PieceManager.PieceMap[x * width + y].powerType = PieceManager.PowerType.arrowHorizontal;
                    }
                    i++;
                }

            }
            skillendchecker[0] = true;
        }
        /// <summary>
        /// Uses the same selection as MakeArrow and turns each chosen piece into an initiatingBomb.
        /// </summary>
        public void MakeBomb(int num)
        {
            int x = -1, y = -1;
            for (int i = 0; i < num;)
            {
                x = UnityEngine.Random.Range(0, width);
                y = UnityEngine.Random.Range(0, height);
                if (PieceManager.PieceMap[x * width + y] == null || PieceManager.PieceMap[x * width + y].powerType != PieceManager.PowerType.none)
                {
                    continue;
                }
                else
                {
                    PieceManager.PieceMap[x * width + y].powerType = PieceManager.PowerType.initiatingBomb;
                    i++;
                }

            }
            skillendchecker[0] = true;
        }
        /// <summary>
        /// Uses the same selection again and makes rainbow pieces, which deletepiece later turns
        /// into a clear of one whole colour.
        /// </summary>
        public void MakeRainbow(int num)
        {
            int x = -1, y = -1;
            for (int i = 0; i < num;)
            {
                x = UnityEngine.Random.Range(0, width);
                y = UnityEngine.Random.Range(0, height);
                if (PieceManager.PieceMap[x * width + y] == null || PieceManager.PieceMap[x * width + y].powerType != PieceManager.PowerType.none)
                {
                    continue;
                }
                else
                {
                    PieceManager.PieceMap[x * width + y].powerType = PieceManager.PowerType.rainbow;
                    i++;
                }

            }
            skillendchecker[0] = true;
        }
        /// <summary>
        /// Recolours every plain piece while keeping the board's colour totals, then runs again if
        /// a run of three forms. Colornum first counts plain pieces per colour index from 0 to 5,
        /// before any change.
        /// </summary>
        public void Refresh()
        {
            int[] Colornum = new int[6];
            bool[] check = new bool[6];

            int pieceNum = 0;
            int maxIndex = 0;

            int cnt = -1;
            //ピースのカラーを確認
            for (int j = 0; j < 6; ++j)
            {
                Colornum[j] = 0;
            }

            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    if (PieceManager.PieceMap[i * width + j] == null)
                    {
                        continue;
                    }
                    if (PieceManager.PieceMap[i * width + j].powerType != PieceManager.PowerType.none)
                    {
                        continue;
                    }
                    Colornum[(int)PieceManager.PieceMap[i * width + j].Type]++;
                }
            }

            // r, from 1 to 10, shuffles the order of x. Because 11 is prime, (i * r) % 11 takes
            // each value from 1 to 10 once as i goes from 1 to 10, and subtracting 1 gives x from
            // 0 to 9. Example with r = 3: x runs 2, 5, 8, 0, 3, 6, 9, 1, 4, 7. Values that are not
            // below width are skipped.
            int r = UnityEngine.Random.Range(1, 11);

            for (int i = 1; i < 11; ++i)
            {

                int line = ((i * r) % 11) - 1;

                if (line >= width)
                {
                    continue;
                }
                for (int j = 0; j < height; ++j)
                {
                    if (PieceManager.PieceMap[line * width + j] == null)
                    {
                        continue;
                    }
                    if (PieceManager.PieceMap[line * width + j].powerType != PieceManager.PowerType.none)
                    {
                        continue;
                    }
                    // Each plain piece takes the colour with the largest remaining count, but
                    // never the colour given to the previous piece (cnt); ties are settled by a
                    // coin flip. That colour's count is then used up by one. Example: with counts
                    // 4, 4, 1 and no previous colour, index 0 leads first, then index 1 ties it
                    // and replaces it on a coin flip.
                    pieceNum = 0;
                    for (int k = 0; k < 6; ++k)
                    {
                        if (k != cnt)
                        {
                            if (pieceNum < Colornum[k])
                            {
                                pieceNum = Colornum[k];
                                maxIndex = k;
                            }
                            else if (pieceNum == Colornum[k])
                            {
                                if (UnityEngine.Random.Range(0, 2) == 0)
                                {
                                    maxIndex = k;

                                }
                            }
                        }
                    }
                    cnt = maxIndex;

                    Colornum[maxIndex]--;
                    PieceManager.PieceMap[line * width + j].Type = (PieceManager.PieceType)maxIndex;
                    PieceManager.PieceMap[line * width + j].ChangeState(PieceManager.PieceState.normal, maxIndex, 0);

                }
            }

            // For each y, scans along x and counts consecutive neighbours with equal Type; an
            // empty cell resets the count. Two matches in a row (count > 1) mean three equal
            // pieces, so Refresh starts over with a fresh count, and that call sets slot 0.
            int count = 0;
            for (int j = 0; j < height; ++j)
            {
                for (int i = 1; i < width; ++i)
                {
                    if (PieceManager.PieceMap[(i - 1) * width + j] == null || PieceManager.PieceMap[i * width + j] == null)
                    {
                        count = 0;
                    }
                    else
                    {
                        if (PieceManager.PieceMap[(i - 1) * width + j].Type == PieceManager.PieceMap[i * width + j].Type)
                        {
                            count++;
                        }
                        else
                        {
                            count = 0;
                        }
                        if (count > 1)
                        {
                            Refresh();
                            return;
                        }
                    }
                }
            }
            skillendchecker[0] = true;
        }

        /// <summary>
        /// An effect with no board change; it only marks slot 0 done.
        /// </summary>
        public void Restore()
        {
            skillendchecker[0] = true;
        }

        /// <summary>
        /// Collects num taps for the targeted shapes, then starts one shape per tap, using the
        /// tap's index as its completion slot. position[i, 0] == -1 marks an empty slot, and each
        /// pass of the outer loop fills the empty slots in order. The pointer value from before the
        /// call is saved and restored at the end.
        /// </summary>
        private IEnumerator Select(string s, int num, int power)
        {
            GameObject temp = pointer;
            bool flg = true;
            int[,] position = new int[num, 2];
            for (int i = 0; i < num; ++i)
            {
                position[i, 0] = -1;
            }
            while(true)
            {
                for (int i = 0; i < num; ++i)
                {
                    if (position[i, 0] != -1)
                    {
                        continue;
                    }
                    pointer = null;
                    pieceSelector();
                    while (pointer == null)
                    {
                        yield return new WaitForSeconds(0.01f);
                        pieceSelector();
                    }
                    position[i, 0] = (int)(pointer.GetComponent<Piece>().Position.x);
                    position[i, 1] = (int)(pointer.GetComponent<Piece>().Position.y);

                    // Tapping a cell that an earlier slot already holds empties both slots, so a
                    // second tap deselects the cell. The next outer pass asks for both slots
                    // again.
                    for (int j = 0; j < i; ++j)
                    {
                        if (position[j, 0] == position[i, 0] && position[j, 1] == position[i, 1])
                        {
                            position[j, 0] = -1;
                            position[i, 0] = -1;

                        }
                    }

                    // Compares the new slot with earlier slots by shape: Colum compares x, Row
                    // compares y, and the others compare both. On a match, i is stepped back, so
                    // the following ++i returns to the same slot.
                    switch (s)
                    {
                        case "Colum":
                            for (int j = 0; j < i; ++j)
                            {
                                if (position[j, 0] == position[i, 0])
                                {
                                    i--;
                                    break;
                                }
                            }
                            break;

                        case "Row":
                            for (int j = 0; j < i; ++j)
                            {
                                if (position[j, 1] == position[i, 1])
                                {
                                    i--;
                                    break;
                                }
                            }
                            break;

                        default:
                            for (int j = 0; j < i; ++j)
                            {
                                if (position[j, 0] == position[i, 0] && position[j, 1] == position[i, 1])
                                {
                                    i--;
                                    break;
                                }
                            }
                            break;
                    }
                    yield return new WaitForSeconds(0.02f);




                }

                // The collection loop is left only when a full check finds no slot at -1.
                for (int i = 0; i < num; ++i)
                {
                    if (position[i, 0] == -1)
                    {


                        flg = false;
                    }
                }

                if (flg == true)
                {
                    break;
                }
                flg = true;
            }

            // Block, Colum, Row, V, X, Cross and Heart run as coroutines and animate in parallel,
            // while Circle and Circumference finish synchronously. An unknown name only logs, and
            // its slot stays false.
            for (int i = 0; i < num; ++i)
            {
                //select効果へのジャンプ
                switch (s)
                {
                    case "Block":
                        StartCoroutine(deleteBlock(position[i, 0], position[i, 1], i, power));
                        break;
                    case "Colum":
                        StartCoroutine(deleteColum(position[i, 0], position[i, 1], i, power));
                        break;
                    case "Row":
                        StartCoroutine(deleteRow(position[i, 0], position[i, 1], i, power));
                        break;
                    case "Circle":
                        deleteCircle(position[i, 0], position[i, 1], i, power);
                        break;
                    case "Circumference":
                        deleteCircumference(position[i, 0], position[i, 1], i, power);
                        break;
                    case "V":
                        StartCoroutine(deleteV(position[i, 0], position[i, 1], i));
                        break;
                    case "X":
                        StartCoroutine(deleteX(position[i, 0], position[i, 1], i));
                        break;
                    case "Cross":
                        StartCoroutine(deleteCross(position[i, 0], position[i, 1], i, power));
                        break;
                    case "Heart":
                        StartCoroutine(deleteHeart(position[i, 0], position[i, 1], i));
                        break;

                    default:
                        Debug.Log("skill didn't called");
                        break;
                }
            }
            pointer = temp;
        }
        /// <summary>
        /// Draws num cells that share no x and no y with one another; any clash repeats the slot
        /// (--i). It ends only if num is at most the smaller of width and height.
        /// </summary>
        private void randomselect(int[,] point, int num)
        {
            for (int i = 0; i < num; ++i)
            {
                point[i, 0] = UnityEngine.Random.Range(0, width);
                point[i, 1] = UnityEngine.Random.Range(0, height);
                for (int j = 0; j < i; ++j)
                {
                    if (point[j, 0] == point[i, 0] || point[j, 1] == point[i, 1])
                    {
                        --i;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Draws num centres for the X shape with y limited to 0 to height / 2 - 1. A centre on the
        /// same diagonal (equal x - y) or the same anti-diagonal (equal x + y) as an earlier one is
        /// redrawn. Example: (2, 1) then (4, 3) gives 2 - 4 == 1 - 3, so (4, 3) is drawn again.
        /// </summary>
        private void randomselectX(int[,] point, int num)
        {
            for (int i = 0; i < num; ++i)
            {
                point[i, 0] = UnityEngine.Random.Range(0, width);
                point[i, 1] = UnityEngine.Random.Range(0, height / 2);
                for (int j = 0; j < i; ++j)
                {
                    //座標がかぶっていた
                    if (point[j, 0] - point[i, 0] == point[j, 1] - point[i, 1])
                    {
                        --i;
                        break;
                    }
                    else if (point[j, 0] + point[j, 1] == point[i, 0] + point[i, 1])
                    {
                        --i;
                        break;
                    }
                }
            }
        }
        private void randomselectV(int[,] point, int num)
        {
            for (int i = 0; i < num; ++i)
            {
                point[i, 0] = UnityEngine.Random.Range(2, width - 2);
                point[i, 1] = UnityEngine.Random.Range(2, height - 2);
                for (int j = 0; j < i; ++j)
                {
                    //座標がかぶっていた
                    if (point[j, 0] - point[i, 0] == point[j, 1] - point[i, 1])
                    {
                        --i;
                        break;
                    }
                    else if (point[j, 0] + point[j, 1] == point[i, 0] + point[i, 1])
                    {
                        --i;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Sets slots 1 to num - 1 false so that skillCheck waits for every block; slot 0 is
        /// already false from Starter. Random draws centres with randomselect, and any other state
        /// lets the player tap them through Select. The other straight and diagonal shapes below
        /// follow this same pattern.
        /// </summary>
        public void DeleteBlock(SkillState skillstate, int num, int power)
        {
            for (int j = 1; j < num; ++j)
            {
                skillendchecker[j] = false;
            }
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    StartCoroutine(deleteBlock(point[i, 0], point[i, 1], i, power));
                }
            }
            else
            {
                StartCoroutine(Select("Block", num, power));
            }
        }
        /// <summary>
        /// Grows a square around (x, y) step by step. Step k clears every in-bounds cell within k
        /// of the centre on both axes, then waits 0.06 s. Example with length 3: a 1x1, then a 3x3,
        /// then a 5x5 square, with inner cells sent to deletepiece again at each step. num is the
        /// slot marked done at the end.
        /// </summary>
        private IEnumerator deleteBlock(int x, int y, int num, int length)
        {
            for (int k = 0; k < length; ++k)
            {
                for (int i = x - k; i <= x + k; ++i)
                {
                    for (int j = y - k; j <= y + k; ++j)
                    {
                        if (i >= 0 && i < width && j >= 0 && j < height)
                        {
                            deletepiece(PieceManager.PieceMap[i * width + j]);
                        }
                    }
                }
                yield return new WaitForSeconds(0.06f);

            }
            skillendchecker[num] = true;
        }
        /// <summary>
        /// Random passes the drawn x with y fixed at 0, while a tapped column keeps the tapped y.
        /// </summary>
        public void DeleteColum(SkillState skillstate, int num, int power)
        {
            for (int i = 1; i < num; ++i)
            {
                skillendchecker[i] = false;
            }
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    StartCoroutine(deleteColum(point[i, 0], 0, i, power));
                }
            }
            else
            {
                StartCoroutine(Select("Colum", num, power));
            }
        }
        /// <summary>
        /// Walks k from width - 1 down to 0 and deletes the cells at y - k and y + k in column
        /// colum. The sweep therefore closes in on y from the far ends, one distance every 0.06 s,
        /// and at k = 0 the cell at y is sent twice.
        /// </summary>
        private IEnumerator deleteColum(int colum, int y, int num, int power)
        {
            for (int k = width - 1; k > -1; --k)
            {
                if (y - k >= 0)
                {
                    deletepiece(PieceManager.PieceMap[colum * width + y - k]);
                }
                if (y + k < height)
                {
                    deletepiece(PieceManager.PieceMap[colum * width + y + k]);
                }
                if (y - k < 0 && y + k >= height)
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.06f);

                }

            }
            skillendchecker[num] = true;
        }
        /// <summary>
        /// Random fixes x at 0 and keeps the drawn y as the row.
        /// </summary>
        public void DeleteRow(SkillState skillstate, int num, int power)
        {
            for (int j = 1; j < num; ++j)
            {
                skillendchecker[j] = false;
            }
            //行
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    StartCoroutine(deleteRow(0, point[i, 1], i, power));
                }
            }
            else
            {
                StartCoroutine(Select("Row", num, power));
            }
        }
        /// <summary>
        /// Spreads outward from x along row: step j deletes x + j and x - j, waits 0.06 s between
        /// steps, and stops once both are off the board. Starting at x = 0, as the random path
        /// does, it sweeps from one end of the row to the other.
        /// </summary>
        private IEnumerator deleteRow(int x, int row, int num, int power)
        {
            for (int j = 0; j < width; ++j)
            {
                if (x + j < width)
                {
                    deletepiece(PieceManager.PieceMap[(x + j) * width + row]);
                }
                if (x - j >= 0)
                {
                    deletepiece(PieceManager.PieceMap[(x - j) * width + row]);
                }
                if (x - j < 0 && x + j >= width)
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.06f);
                }


            }
            skillendchecker[num] = true;
        }
        /// <summary>
        /// Unlike the other Delete methods, it sets slots from 0 false. In the random path
        /// deleteCircle runs synchronously, so each slot is set back to true before this method
        /// returns.
        /// </summary>
        public void DeleteCircle(SkillState skillstate, int num, int power)
        {
            for (int i = 0; i < num; ++i)
            {
                skillendchecker[i] = false;
            }
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    deleteCircle(point[i, 0], point[i, 1], i, power);
                }
            }
            else
            {
                StartCoroutine(Select("Circle", num, power));
            }
        }
        /// <summary>
        /// Compares the squared distance with r = power * 1.5 itself, not with r squared. Example
        /// with power 3: r = 4.5 admits squared offsets of 0, 1, 2 or 4. That is the centre, its 8
        /// neighbours and the four cells two away in a straight line, 13 cells; offset (2, 1) at 5
        /// is left out.
        /// </summary>
        private void deleteCircle(int x, int y, int num, int power)
        {
            float r = power * 1.5f;
            for (int dx = 0; dx < width; ++dx)
            {
                for (int dy = 0; dy < height; ++dy)
                {
                    if ((dx - x) * (dx - x) + (dy - y) * (dy - y) <= r)
                    {
                        deletepiece(PieceManager.PieceMap[dx * width + dy]);
                    }
                }
            }
            skillendchecker[num] = true;
        }

        /// <summary>
        /// Sets slots 1 to num - 1 false and places ring centres by random draw or by tap.
        /// </summary>
        public void DeleteCircumference(SkillState skillstate, int num, int power)
        {
            for (int i = 1; i < num; ++i)
            {
                skillendchecker[i] = false;
            }
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    deleteCircumference(point[i, 0], point[i, 1], i, power);
                }
            }
            else
            {
                StartCoroutine(Select("Circumference", num, power));
            }
        }
        /// <summary>
        /// Deletes a fixed ring: the cells whose squared offset d from (x, y) satisfies 3.6 &lt;= d
        /// &lt;= 5, so d is 4 or 5. These are (±2, 0), (0, ±2), (±2, ±1) and (±1, ±2), twelve
        /// cells; the centre and its neighbours stay.
        /// </summary>
        private void deleteCircumference(int x, int y, int num, int power)
        {
            int r = 5;
            for (int dx = 0; dx < width; ++dx)
            {
                for (int dy = 0; dy < height; ++dy)
                {
                    if ((dx - x) * (dx - x) + (dy - y) * (dy - y) <= r && (dx - x) * (dx - x) + (dy - y) * (dy - y) >= r - 1.4)
                    {
                        deletepiece(PieceManager.PieceMap[dx * width + dy]);
                    }
                }
            }
            skillendchecker[num] = true;

        }

        public void DeleteV(SkillState skillstate, int num)
        {
            for (int j = 1; j < num; ++j)
            {
                skillendchecker[j] = false;
            }
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    StartCoroutine(deleteV(point[i, 0], point[i, 1], i));
                }
            }
            else
            {
                StartCoroutine(Select("V", num, 0));
            }
        }
        /// <summary>
        /// Draws a V with its point at (x, y). Step i deletes (x - i, y + i) and (x + i, y + i), so
        /// both arms rise in y. The loop stops once y + i leaves the board or both arms leave it
        /// sideways (&amp;&amp; binds before ||), with a 0.06 s pause per step.
        /// </summary>
        private IEnumerator deleteV(int x, int y, int num)
        {
            for (int i = 0; i < width; ++i)
            {
                if (x - i >= 0 && y + i < height)
                {
                    deletepiece(PieceManager.PieceMap[(x - i) * width + (y + i)]);
                }
                if (x + i < width && y + i < height)
                {
                    deletepiece(PieceManager.PieceMap[(x + i) * width + (y + i)]);
                }
                if (x - i < 0 && x + i >= width || y + i >= height)
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.06f);

                }

            }
            skillendchecker[num] = true;
        }
        /// <summary>
        /// Uses randomselectX, so random X centres never share a diagonal.
        /// </summary>
        public void DeleteX(SkillState skillstate, int num)
        {
            for (int j = 1; j < num; ++j)
            {
                skillendchecker[j] = false;
            }
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselectX(point, num);
                for (int i = 0; i < num; ++i)
                {
                    StartCoroutine(deleteX(point[i, 0], point[i, 1], i));
                }
            }
            else
            {
                StartCoroutine(Select("X", num, 0));
            }
        }
        /// <summary>
        /// Spreads along all four diagonals from (x, y), one step per 0.06 s. At i = 0 the centre
        /// is sent to deletepiece four times.
        /// </summary>
        private IEnumerator deleteX(int x, int y, int num)
        {
            for (int i = 0; i < width; ++i)
            {
                if (x - i >= 0 && y - i >= 0)
                {
                    deletepiece(PieceManager.PieceMap[(x - i) * width + (y - i)]);
                }
                if (x + i < width && y - i >= 0)
                {
                    deletepiece(PieceManager.PieceMap[(x + i) * width + (y - i)]);
                }
                if (x - i >= 0 && y + i < height)
                {
                    deletepiece(PieceManager.PieceMap[(x - i) * width + (y + i)]);
                }
                if (x + i < width && y + i < height)
                {
                    deletepiece(PieceManager.PieceMap[(x + i) * width + (y + i)]);
                }
                if ((x - i < 0 && x + i >= width) || (y - i < 0 && y + i > height))
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.06f);

                }

            }
            skillendchecker[num] = true;
        }
        public void DeleteCross(SkillState skillstate, int num, int power)
        {

            for (int j = 1; j < num; ++j)
            {
                skillendchecker[j] = false;
            }
            //ランダムならば
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    StartCoroutine(deleteCross(point[i, 0], point[i, 1], i, power));
                }
            }
            else
            {
                StartCoroutine(Select("Cross", num, power));
            }
        }
        /// <summary>
        /// Extends the horizontal and vertical arms from (x, y) one cell per step, for up to width
        /// steps, with a 0.06 s pause each.
        /// </summary>
        private IEnumerator deleteCross(int x, int y, int num, int power)
        {
            for (int i = 0; i < width; ++i)
            {
                if (x - i >= 0)
                {
                    deletepiece(PieceManager.PieceMap[(x - i) * width + y]);
                }
                if (x + i < width)
                {
                    deletepiece(PieceManager.PieceMap[(x + i) * width + y]);
                }
                if (y - i >= 0)
                {
                    deletepiece(PieceManager.PieceMap[x * width + (y - i)]);
                }
                if (y + i < height)
                {
                    deletepiece(PieceManager.PieceMap[x * width + (y + i)]);
                }
                if (x - i < 0 && x + i >= width && y - i < 0 && y + i > height)
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.06f);

                }

            }
            skillendchecker[num] = true;
        }
        /// <summary>
        /// Fixed ignores targeting and draws one heart at cell (4, 3) under slot 0, then marks
        /// slots 1 to num - 1 done because no other hearts run. Random and Any use the usual random
        /// or tapped centres.
        /// </summary>
        public void DeleteHeart(SkillState skillstate, int num)
        {
            for (int j = 1; j < num; ++j)
            {
                skillendchecker[j] = false;
            }
            if (skillstate == SkillState.Random)
            {
                int[,] point = new int[num, 2];
                randomselect(point, num);
                for (int i = 0; i < num; ++i)
                {
                    StartCoroutine(deleteHeart(point[i, 0], point[i, 1], i));
                }
            }
            else if (skillstate == SkillState.Any)
            {
                StartCoroutine(Select("Heart", num, 0));
            }
            else
            {
                StartCoroutine(deleteHeart(4, 3, 0));
                for (int i = 1; i < num; i++)
                {
                    skillendchecker[i] = true;
                }
            }
        }
        /// <summary>
        /// Deletes in two waves 0.1 s apart. The first wave takes the centre and the cells at (x ±
        /// 1, y + 1); the second takes an outline around them. The centre has no bounds check, so x
        /// and y must be on the board. Unlike the other shapes, it calls DropPiece itself before
        /// marking its slot.
        /// </summary>
        private IEnumerator deleteHeart(int x, int y, int num)
        {
            if (x + 1 < width && y + 1 < height)
            {
                deletepiece(PieceManager.PieceMap[(x + 1) * width + (y + 1)]);
            }
            if (x - 1 >= 0 && y + 1 < height)
            {
                deletepiece(PieceManager.PieceMap[(x - 1) * width + (y + 1)]);
            }
            deletepiece(PieceManager.PieceMap[x * width + y]);
            yield return new WaitForSeconds(0.1f);
            if (x - 2 > 0 && y + 1 < height)
            {
                deletepiece(PieceManager.PieceMap[(x - 2) * width + (y + 1)]);
            }
            if (x - 1 > 0 && y + 2 < height)
            {
                deletepiece(PieceManager.PieceMap[(x - 1) * width + (y + 2)]);
            }
            if (x - 1 > 0)
            {
                deletepiece(PieceManager.PieceMap[(x - 1) * width + (y)]);
            }
            if (y + 1 < height)
            {
                deletepiece(PieceManager.PieceMap[x * width + (y + 1)]);
            }
            if (y - 1 > 0)
            {
                deletepiece(PieceManager.PieceMap[x * width + (y - 1)]);
            }
            if (x + 1 < width && y + 2 < height)
            {
                deletepiece(PieceManager.PieceMap[(x + 1) * width + (y + 2)]);
            }
            if (x + 1 < width)
            {
                deletepiece(PieceManager.PieceMap[(x + 1) * width + (y)]);
            }
            if (x + 2 < width && y + 1 < height)
            {
                deletepiece(PieceManager.PieceMap[(x + 2) * width + (y + 1)]);
            }
            PieceManager.action.DropPiece();
            skillendchecker[num] = true;
        }

        /// <summary>
        /// Starter passes skillpower, so num is the number of cells the stroke must cover.
        /// </summary>
        private void DeleteAsDrawn(int num)
        {
            StartCoroutine(deleteAsDrawn(num));
        }
        /// <summary>
        /// Records a drag path of num cells, then deletes them in order, 0.02 s apart. The local
        /// pointer array hides the field of the same name, so the field is untouched here.
        /// Releasing the button resets count to 0, so the path must be drawn in one stroke;
        /// pressing the button records the first cell.
        /// </summary>
        private IEnumerator deleteAsDrawn(int num)
        {
            int count = 0;
            int[,] pointer = new int[num, 2];
            GameObject pointer2 = null;
            while (true)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    count = 0;
                    yield return new WaitForSeconds(0.01f);
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    pointer2 = pieceTouchChecker(Input.mousePosition);
                    if (pointer2 == null)
                    {
                        yield return new WaitForSeconds(0.01f);
                        continue;
                    }
                    if (!pointer2.gameObject.name.Contains("Piece"))
                    {

                        pointer2 = null;
                        yield return new WaitForSeconds(0.01f);
                        continue;
                    }

                    pointer[0, 0] = (int)pointer2.GetComponent<Piece>().Position.x;
                    pointer[0, 1] = (int)pointer2.GetComponent<Piece>().Position.y;
                    count++;
                    yield return new WaitForSeconds(0.01f);
                }
                else if (Input.GetMouseButton(0))
                {
                    pointer2 = pieceTouchChecker(Input.mousePosition);
                    if (pointer2 == null)
                    {
                        yield return new WaitForSeconds(0.01f);
                        continue;
                    }
                    if (!pointer2.gameObject.name.Contains("Piece"))
                    {

                        pointer2 = null;
                        yield return new WaitForSeconds(0.01f);
                        continue;
                    }
                    // Staying on the last recorded cell adds nothing.
                    if (count > 0 && (int)pointer2.GetComponent<Piece>().Position.x == pointer[count - 1, 0] && (int)pointer2.GetComponent<Piece>().Position.y == pointer[count - 1, 1])
                    {
                        yield return new WaitForSeconds(0.01f);
                        continue;
                    }
                    // Dragging back onto an earlier cell cuts the path there: count drops to that
                    // index, and the cell is appended again below. Example: with path A, B, C, D
                    // and a move back onto B, count becomes 1, then B is stored at index 1,
                    // leaving A, B.
                    for (int i = 0; i < count - 1; ++i)
                    {
                        if ((int)pointer2.GetComponent<Piece>().Position.x == pointer[i, 0])
                        {
                            if ((int)pointer2.GetComponent<Piece>().Position.y == pointer[i, 1])
                            {
                                for (int j = i + 1; j < count - 1; ++j)
                                {
                                    pointer[j, 0] = -1;
                                }
                                count = i;
                                yield return new WaitForSeconds(0.01f);
                                break;
                            }
                        }
                    }

                    pointer[count, 0] = (int)pointer2.GetComponent<Piece>().Position.x;
                    pointer[count, 1] = (int)pointer2.GetComponent<Piece>().Position.y;
                    count++;
                    // The stroke is complete once num cells are stored.
                    if (count == num)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(0.01f);

                }
                else
                {
                    yield return new WaitForSeconds(0.01f);
                }
            }
            for (int i = 0; i < num; ++i)
            {
                deletepiece(PieceManager.PieceMap[pointer[i, 0] * width + pointer[i, 1]]);
                yield return new WaitForSeconds(0.02f);
            }
            skillendchecker[0] = true;
        }

        private void Present(int power)
        {
            StartCoroutine(present(power));
        }
        /// <summary>
        /// Makes power random upgrades, each a bomb, an arrow or a rainbow with equal chance.
        /// Yielding a plain float makes Unity wait one frame. Each Make call also sets slot 0
        /// itself.
        /// </summary>
        private IEnumerator present(int power)
        {

            for (int i = 0; i < power; ++i)
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        MakeBomb(1);
                        break;

                    case 1:
                        MakeArrow(1);
                        break;
                    case 2:
                        MakeRainbow(1);
                        break;
                }
                yield return 0.01f;
            }
            skillendchecker[0] = true;
        }
        private void Cracker(int power)
        {
            StartCoroutine(cracker(power));
        }
        /// <summary>
        /// Picks power plain pieces. Marking each one as initiatingBomb at once keeps it from being
        /// picked again, because pieces that are not plain are redrawn. After 0.1 s in the bomb
        /// state, all of them go to deletepiece. The board needs at least power plain pieces for
        /// the draw to end.
        /// </summary>
        private IEnumerator cracker(int power)
        {
            Piece[] pieces = new Piece[power];
            for (int i = 0; i < power; ++i)
            {
                pieces[i] = PieceManager.PieceMap[UnityEngine.Random.Range(0, width) * width + UnityEngine.Random.Range(0, height)];
                if (pieces[i] == null)
                {
                    i--;
                    continue;
                }
                if (pieces[i].powerType != PieceManager.PowerType.none)
                {
                    i--;
                    continue;
                }
                pieces[i].powerType = PieceManager.PowerType.initiatingBomb;
                pieces[i].ChangeState(PieceManager.PieceState.bomb, pieces[i].Type, 0);
            }
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < power; ++i)
            {
                deletepiece(pieces[i]);
            }
            skillendchecker[0] = true;
        }
        private void Machinegan(int num, int power)
        {
            StartCoroutine(machinegan(num, power));
        }

        /// <summary>
        /// Counts left-button presses seen over num * 10 waits of 0.01 s, then fires that many
        /// RandomShoot hits. Example: num 2 gives 20 waits, at least 0.2 s, and 7 presses in that
        /// time delete 7 random pieces.
        /// </summary>
        private IEnumerator machinegan(int num, int power)
        {
            int count = 0;
            num *= 10;
            while (num-- > 0)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    count++;
                }
                yield return new WaitForSeconds(0.01f);
            }

            RandomShoot(count);
        }

        private void SkillSwap()
        {
            StartCoroutine(skillSwap());
        }
        /// <summary>
        /// Waits for two taps 0.1 s apart; tapping the same piece twice starts over. The two pieces
        /// then exchange colour and power type through SwapPiece.
        /// </summary>
        private IEnumerator skillSwap()
        {
            GameObject temp = pointer;
            pointer = null;
            GameObject pointer2 = null;
            while (true)
            {
                pieceSelector();
                while (pointer == null)
                {
                    yield return new WaitForSeconds(0.01f);
                    pieceSelector();
                }
                pointer2 = pointer;
                pointer = null;

                yield return new WaitForSeconds(0.1f);

                pieceSelector();
                while (pointer == null)
                {
                    yield return new WaitForSeconds(0.01f);
                    pieceSelector();
                }

                if (pointer == pointer2)
                {
                    pointer = null;
                    pointer2 = null;
                }
                else
                {
                    break;
                }
            }
            Piece piece = pointer.GetComponent<Piece>();
            Piece piece2 = pointer2.GetComponent<Piece>();
            SwapPiece(piece, piece2);
            skillendchecker[0] = true;
        }
        /// <summary>
        /// Swaps the Type and powerType fields of the two pieces while the pieces stay in their
        /// cells. No ChangeState call is made.
        /// </summary>
        void SwapPiece(Piece piece1, Piece piece2)
        {
            var temp = piece1.powerType;
            piece1.powerType = piece2.powerType;
            piece2.powerType = temp;
            var temp2 = piece1.Type;
            piece1.Type = piece2.Type;
            piece2.Type = temp2;
        }

        public void Action()
        {
        }

    }
}
