/*
 * Builds a stage-select map screen from a JSON map response. MapData parses stages and blocks and
 * works out the latest reachable stage, how many blocks are unlocked, and which map phase the
 * character icon and the latest stage fall in; the MapCreator behaviour turns that model into UI.
 * CreateMap clears the previous map's objects, builds a MapData and starts GenerateMapCo, which in
 * order fades the old BGM, loads sounds and the background from cached asset bundles, creates
 * stage and block buttons, and lays dotted paths. GenerateMapFinish stays false until that
 * sequence ends, so callers should wait on it before asking for buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using multi;
using DG.Tweening;
using SimpleJSON;

public class MapCreator : MonoBehaviour
{
    /// <summary>
    /// Model of one map built from the API response. The constructor leaves LastestStage on the
    /// first uncleared stage, or on the last stage when all are cleared. CheckLastStageInfo may
    /// then pull it back one stage while the newest block is unreleased, and LastBlockRelease later
    /// moves it forward again.
    /// </summary>
    public class MapData
    {
        public int MapID = 0;
        public string BGMFileName;
        public string BackGroundFileName;
        public int StageNumInMap;
        public StageInfo LastestStage;
        public StageInfo[] Stages;
        public BlockInfo[] Blocks;
        public bool isAllCleared;
        public bool isCelebrate = false;

        //コンストラクタ
        public MapData(JSONNode MapAPIData, int mapID)
        {
            MapID = mapID;
            JSONNode maps = MapAPIData["map"];
            BGMFileName = maps["bgm"];
            BackGroundFileName = maps["background"];
            // Number of stages per map page, used by GetMapPhase; 10 when the response has no
            // "data" entry.
            StageNumInMap = maps["data"] != null ? maps["data"].AsInt : 10;

            //攻略データ
            bool isLastStageInfo = false;
            Stages = new StageInfo[maps["stage"].Count];
            for (int i = 0; i < Stages.Length; ++i)
            {
                Stages[i] = new StageInfo();
                Stages[i].Init(maps["stage"][i]);
                // Only the first uncleared stage in array order becomes LastestStage; the flag
                // stops later uncleared stages from overwriting it.
                if (Stages[i].IsCelar == 0 && !isLastStageInfo)
                {
                    LastestStage = Stages[i];
                    isLastStageInfo= true;
                }
            }
            //ﾏｯﾌﾟ全体を開放していた場合
            if(!isLastStageInfo)
            {
                // Reached only when no stage has IsCelar == 0.
                isAllCleared = true;
                LastestStage = Stages[Stages.Length - 1];
            }

            //ブロックデータ
            Blocks = new BlockInfo[maps["block"].Count];
            for (int i = 0; i < Blocks.Length; ++i)
            {
                Blocks[i] = new BlockInfo();
                Blocks[i].Init(maps["block"][i]);
            }
            // Must run after both arrays are filled, because it reads Stages and Blocks through
            // BlockNum and LastestBlockInfo.
            CheckLastStageInfo();
        }

        /// <summary>
        /// ブロックの設置数
        /// 最新のブロックの解放に成功していたとき,ステージ位置までのブロック設置数を取得
        /// それ以外は常識の設置数を返す
        /// </summary>
        public int BlockNum
        {
            get
            {
                int blockNum = 0;
                // Counts cleared stages with nextBlock == 1 among array indices below
                // LastestStage.No, so only blocks up to the latest stage count as unlocked; e.g.
                // LastestStage.No 6 with flagged, cleared stages at indices 1 and 4 gives 2. Once
                // every stage is cleared, every block counts.
                if (!isAllCleared)
                {
                    for (int i = 0; i < LastestStage.No; i++)
                    {
                        if (Stages[i].nextBlock == 1 && Stages[i].IsCelar == 1)
                        {
                            blockNum++;
                            continue;
                        }
                    }
                }
                else
                {
                    blockNum = Blocks.Length;
                }
                return blockNum;
            }
        }

        /// <summary>
        ///　クリアしたステージの最大値を取得
        /// </summary>
        public int StageNum
        {
            get { return LastestStage.No; }
        }

        /// <summary>
        /// 追加予定の新しい扉の情報
        /// </summary>
        public BlockInfo LastestBlockInfo
        {
            // The block at index BlockNum - 1, the most recently unlocked one, or null when no
            // block is counted or that index is past the end of Blocks.
            get { return BlockNum != 0 ? GetBlockInfo(BlockNum - 1) : null; }
        }

        public int NowMapPhase
        {
            get { return GetMapPhase(IconPos); }
        }

        public int IconPos
        {
            get
            {
                // The icon position lives in the shared stage data rather than in this object,
                // with separate slots for event and normal maps, so building a new MapData does
                // not reset it.
                StageDataManager stageM = SceneDataManager.Instance.StageData;
                return this.IsEventMap ? stageM.CharEventIconPos : stageM.CharIconPos;
            }
            set
            {
                StageDataManager stageM = SceneDataManager.Instance.StageData;
                if (this.IsEventMap)
                {
                    stageM.CharEventIconPos = value;
                }
                else
                {
                    stageM.CharIconPos = value;
                }
            }
        }

        /// <summary>
        /// キャラのアニメーションを流すかどうかのフラグを返す
        /// </summary>
        public bool IsIconAnimation
        {
            get
            {
                //現在のキャラの位置
                int nowStageNo = this.IconPos;

                //最新のステージがキャラの位置より先ならアニメーションを流す
                if (LastestStage.No > nowStageNo) return true;
                // True only when the latest stage number is ahead of the icon's stored position,
                // e.g. icon at 3 and latest stage 5.
                return false;
            }
        }

        /// <summary>
        /// マップのアニメーションを流すかどうかのフラグを返す(マップを拡張するかどうか)
        /// </summary>
        public bool IsMapAnimation
        {
            get
            {
                //現在のキャラの位置
                int nowStageNo = this.IconPos;
                int nowMapPhase = GetMapPhase(nowStageNo);

                //クリア済みのステージとマップフェーズを取得 & 比べる
                int newMapPhase = GetMapPhase(LastestStage.No);
                // With 10 stages per map: icon at 9 (phase 1) and latest stage 12 (phase 2)
                // returns true; icon at 11 and latest 12 are both phase 2 and return false.
                if (newMapPhase > nowMapPhase) return true;
                return false;
            }
        }
        /// <summary>
        /// マップがイベントマップか否か
        /// </summary>
        public bool IsEventMap
        {
            get
            {
                // Every MapID other than 1 counts as an event map.
                return MapID == 1 ? false : true;
            }
        }

        public int AllStarNum
        {
            get
            {
                int starSUm = 0;
                // Sums Star over array indices below LastestStage.No, i.e. the stages up to the
                // latest one.
                for (int i = 0; i < this.LastestStage.No; i++)
                {
                    starSUm += Stages[i].Star;
                }
                return starSUm;
            }
        }

        /// <summary>
        /// マップの段階 何枚目のマップか計算し返す
        /// </summary>
        public int GetMapPhase(int No)
        {
            // Walks windows of StageNumInMap stage numbers, (0,10], (10,20] and so on with the
            // default of 10, and returns the 1-based window that holds No; No 15 returns 2. A No
            // outside every window, such as 0, returns the number of windows checked, e.g. 3 for
            // 25 stages.
            int mapPhase = 0;
            int mapNo = 0;
            while (mapNo < Stages.Length)
            {
                mapPhase++;
                if (No > mapNo && No <= mapNo + StageNumInMap)
                {
                    return mapPhase;
                }
                mapNo += StageNumInMap;
            }
            return mapPhase;
        }

        /// <summary>
        /// 新しいブロックを開放する
        /// </summary>
        public bool LastBlockRelease()
        {
            // Nothing is left to release once every stage is cleared, so the caller gets false.
            if (isAllCleared)
            {
                return false;
            }

            //1コ前のブロックを見る(配列は0スタートだから)
            int newLastStageInfo = this.LastestStage.No;
            // Moves LastestStage to the element at index LastestStage.No. When No equals index +
            // 1, that is the next stage, which undoes the step back made by CheckLastStageInfo.
            LastestStage = Stages[newLastStageInfo];
            // LastestBlockInfo is recomputed from the new LastestStage, so this must stay after
            // the move: the block marked released is the newest one counted from the new stage.
            LastestBlockInfo.IsRelease = 1;
            isCelebrate = false;
            return true;
        }

        /// <summary>
        /// 座標を出すスクリプトが入ってるから
        /// ステージを表示させるかどうかのフラグを返す
        /// </summary>
        public bool IsStageActive(int No)
        {
            // Stages numbered above StageNum, the latest stage, are created inactive by
            // CreateStages.
            if (No > StageNum)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ブロックのデータを返す.
        /// </summary>
        public BlockInfo GetBlockInfo(int idx)
        {
            return idx >= Blocks.Length ? null : Blocks[idx];
        }

        /// <summary>
        /// クリアしているステージから見て、アイコンのいるマスが取得できているかどうか確認
        /// 取得できていない場合、1段階前のステージ情報を更新する
        /// </summary>
        public void CheckLastStageInfo()
        {
            //1コ前のブロックを見る
            //ブロックの解放がされていなかったら,最後のステージを未クリアとしておく
            if (LastestBlockInfo != null && LastestBlockInfo.IsRelease == 0)
            {
                // While the newest unlocked block is unreleased, the latest stage is pulled back
                // one: with No equal to index + 1, No 5 becomes Stages[3], stage 4. When
                // everything is cleared it stays put. Either way isCelebrate makes GenerateMapCo
                // load the celebration sound.
                LastestStage = !isAllCleared ? Stages[LastestStage.No - 2] : LastestStage;
                Debug.Log("MapCreator: Is not Released");
                isCelebrate = true;
            }
        }
    }


    /// <summary>
    /// Static handle set in Awake; the last MapCreator to wake replaces any earlier one.
    /// </summary>
    public static MapCreator mapCreator;
    private void Awake()
    {
        mapCreator = this;
    }

    [Header("BGM")]
    public AudioSource MapBGM;
    public AudioSource Celebrate;

    [Header("背景オブジェクト")]
    public GameObject NormalMapBgObjParent;     //背景を表示/非表示するためのparent
    public Transform EventMapBgObjParent;       //イベントマップ背景追加用parent
    public Image EventBgImg;

    [Header("ステージアイコン")]
    public StageButton stageButton = null;
    public BlockButton blockButton = null;
    public GameObject PointObj;
    public Sprite[] PointSprite;                //道になる点の画像

    //マップ以下の構成物
    [Header("ステージコンテントを格納する場所")]
    public Transform MapButtonParent;   //ステージとブロック格納
    public Transform MapBossParent;
    public Transform MapNumParent;
    public Transform PointParent;       //ステージ間を結ぶ点


    /// <summary>
    /// Buttons are kept in the order of Stages and of the unlocked Blocks, which the 1-based
    /// lookups in GetStageObj and GetBlockObj rely on.
    /// </summary>
    private List<StageButton> stageObjList = new List<StageButton>();
    private List<BlockButton> blockObjList = new List<BlockButton>();
    /// <summary>
    /// False from the start of CreateMap until GenerateMapCo has finished every step; exposed as
    /// GenerateMapFinish.
    /// </summary>
    private bool isLoadFinish = false;
    private MapData mapData;

    /// <summary>
    /// One-second wait reused by GenerateMapCo, matching the one-second BGM fade started just
    /// before it.
    /// </summary>
    private WaitForSeconds waitBGMFade = new WaitForSeconds(1.0f);

    //攻略情報を取得し、画面に流す前処理
    public void CreateMap(JSONNode data, int MapID)
    {
        //マッップファイルが読み込まれていない間通らないようにする
        isLoadFinish = false;

        //前のマップオブジェクトを初期化するだけ
        ClearAllContents();

        // Assigned before the coroutine starts, so Map already returns the new data while loading
        // is still in progress.
        Map = new MapData(data, MapID);

        StartCoroutine(GenerateMapCo(mapData));
    }

    /// <summary>
    /// MAPシーンのBGMを再生する時に呼び出す
    /// </summary>
    public void PlayBGM()
    {
        MapBGM.Stop();
        // Volume is reset because GenerateMapCo fades MapBGM to 0 before swapping its clip.
        MapBGM.volume = 1.0f;
        MapBGM.Play();
    }
    public void PlayCelebrate()
    {
        Celebrate.Stop();
        // Same reset and restart as PlayBGM, for the clip loaded by SetCelebrateSE.
        Celebrate.volume = 1.0f;
        Celebrate.Play();
    }

    /// <summary>
    /// マップ作成時点のフラグ
    /// </summary>
    public bool GenerateMapFinish {
        get { return isLoadFinish; }
    }

    /// <summary>
    /// 作るマップの各種情報.
    /// </summary>
    public MapData Map {
        get { return mapData; }
        set { mapData = value; }
    }

    /// <summary>
    /// Hierarchy上のマップのオブジェクトをクリアしていたもの
    /// </summary>
    public void ClearMapObj()
    {
        // Only forgets the references; the instantiated objects stay in the hierarchy.
        stageObjList.Clear();
        blockObjList.Clear();
    }

    /// <summary>
    /// ステージオブジェクトを返す.
    /// </summary>
    public StageButton GetStageObj(int idx)
    {
        // idx is 1-based, like stage numbers; 0 or any value past the list's count falls back to
        // the first button.
        if (idx == 0 || stageObjList.Count < idx) idx = 1;
        return this.stageObjList[idx - 1];
    }

    /// <summary>
    /// ブロックオブジェクトを返す.
    /// </summary>
    public BlockButton GetBlockObj(int idx)
    {
        // Same 1-based lookup and fallback to the first entry as GetStageObj, over the unlocked
        // blocks only.
        if (idx == 0 || blockObjList.Count < idx) idx = 1;
        return this.blockObjList[idx - 1];
    }

    IEnumerator GenerateMapCo(MapData map)
    {
        //1.再生中のBGMをフェードアウトしておく
        if (MapBGM.clip != null)
        {
            // The tween is not awaited here; the waitBGMFade yield below gives it its one second
            // before the clip is replaced.
            MapBGM.DOFade(0.0f, 1.0f);
        }

        //2.BGMやSEを読み込む
        yield return waitBGMFade;
        yield return StartCoroutine(SetBundleBGM(map.BGMFileName));

        if(map.isCelebrate)
        {
            // Requested only when CheckLastStageInfo found an unreleased block; the bundle name is
            // fixed.
            yield return StartCoroutine(SetCelebrateSE("boss_clear"));
        }

        //3.背景画像読み込み
        yield return StartCoroutine(SetMapBackGround(map));

        //4.ステージとブロックを作成
        yield return StartCoroutine(CreateStages(map));
        // Runs only after CreateStages has awaited every boss sprite; isLoadFinish turns true only
        // after the dots are laid as well.
        CreateBlocks(map);

        //5.ステージ、ブロック間の道を作成
        this.StagePoints(map);

        isLoadFinish = true;
    }

    //画面背景を作る
    IEnumerator SetMapBackGround(MapData data)
    {
        // Exactly one of the normal and event background parents is shown.
        NormalMapBgObjParent.SetActive(!data.IsEventMap);
        EventMapBgObjParent.gameObject.SetActive(data.IsEventMap);

        if (data.IsEventMap)
        {
            string filename = data.BackGroundFileName;
            // A copy of the EventBgImg template is used. Unity gives it a (Clone) suffix, so
            // ClearAllContents destroys it on the next rebuild and keeps the template.
            var eventBG = Instantiate(EventBgImg);
            eventBG.transform.SetParent(EventMapBgObjParent, false);

            //イベント用の場合上から読み込ませる
            yield return StartCoroutine(SetBudleSprite(filename, eventBG.GetComponent<Image>()));
            // Shown only after the bundle load finishes; if the load failed, it keeps the sprite
            // copied from the template.
            eventBG.gameObject.SetActive(true);
        }
    }

    IEnumerator CreateStages(MapData data)
    {
        //前データをクリアして一旦足場なしで作っておく.
        stageObjList.Clear();
        // One button per stage in array order, so stageObjList[n-1] belongs to Stages[n-1];
        // IsStageActive hides the stages past the latest one.
        foreach (StageInfo m_data in data.Stages)
        {
            //足場作成し、リストに保持.
            StageButton m_stageB = Instantiate(stageButton);
            m_stageB.transform.SetParent(MapButtonParent, false);

            //Scriptへ現在のステージNoとMapが情報を送る
            m_stageB.InitButton(m_data, data.IsEventMap, data.IsStageActive(m_data.No));

            //ステージごとのボスを出すオブジェクト作った時点でボスの画像を貼り付けておく。
            if (m_data.BossName != null)
            {
                // Boss sprites load one at a time, which is why CreateStages is a coroutine.
                // Afterwards SetParents receives MapBossParent, and the image is placed at a fixed
                // offset from the stage's PosX and PosY.
                yield return StartCoroutine(SetBudleSprite(m_data.BossName, m_stageB.BossImage));
                m_stageB.SetParents(MapNumParent, MapBossParent);
                m_stageB.BossImage.rectTransform.localPosition = new Vector2(m_data.PosX + 15.5f, m_data.PosY + 52.1f);
            }
            else
            {
                m_stageB.SetParents(MapNumParent, null);
            }
            stageObjList.Add(m_stageB);
        }
    }


    void CreateBlocks(MapData data)
    {
        blockObjList.Clear();
        //ブロックを作成.
        BlockInfo[] blocks = data.Blocks;
        // Only the first BlockNum blocks are built, so locked blocks get no button.
        for (int i = 0; i < data.BlockNum; i++)
        {
            BlockInfo m_data = blocks[i];
            BlockButton m_blockB = Instantiate(blockButton);
            m_blockB.transform.SetParent(MapButtonParent, false);
            m_blockB.InitButton(data.IsEventMap, m_data);
            blockObjList.Add(m_blockB);
        }
    }

    /// <summary>
    /// Lays dots between consecutive stages up to the latest one, skipping any pair whose first
    /// stage has nextBlock == 1. The start point is moved 25 units toward the next stage, and x
    /// advances before each dot. The loop stops once 50 units or less remain, so from (0,0) to
    /// (200,0) the dots land at x = 50, 75, 100, 125 and 150.
    /// </summary>
    void StagePoints(MapData data)
    {
        //点の間隔
        int wall = 25;
        // i stays below StageNum - 1, so no path is drawn beyond the latest stage.
        for (var i = 0; i < data.StageNum - 1; ++i)
        {
            // Stops before Stages[i + 1] would run off the array, which can only happen if
            // StageNum exceeds Stages.Length.
            if (data.Stages.Length - 1 == i) break;
            var f = data.Stages[i];
            var t = data.Stages[i + 1];
            float fromX, fromY, toX, toY, x, y;

            fromX = f.PosX;
            fromY = f.PosY;

            // A pair whose from-stage leads to a block gets no dots.
            if (f.nextBlock == 1) continue;

            toX = t.PosX;
            toY = t.PosY;
            Vector2 p = new Vector2(toX - fromX, toY - fromY);
            // Unit direction; each step moves wall units along it.
            p.Normalize();
            fromX += p.x * wall;
            fromY += p.y * wall;

            x = fromX;
            y = fromY;

            // The distance test ends the row of dots; 500 dots per pair is a hard cap if it never
            // does.
            for (var j = 0; Mathf.Sqrt((toX - x) * (toX - x) + (toY - y) * (toY - y)) > wall * 2 && j < 500; ++j)
            {  //500は念の為のリミッター.
                x += p.x * wall;
                y += p.y * wall;
                var point = Instantiate(PointObj);
                point.transform.SetParent(PointParent, false);
                point.GetComponent<RectTransform>().localPosition = new Vector3(x, y);
                // Event maps use the second dot sprite, other maps the first.
                point.GetComponent<Image>().sprite = data.IsEventMap ? PointSprite[1] : PointSprite[0];

                point.SetActive(true);
            }
        }
    }

    void ClearAllContents()
    {
        // Children named exactly like a template are kept. Instantiated copies carry a (Clone)
        // suffix and are destroyed. Destroy takes effect at the end of the frame, so the old
        // objects still exist while CreateMap continues in the same frame.
        foreach (Transform t in MapButtonParent)
        {
            if (t.name != stageButton.name && t.name != blockButton.name)
            {
                Destroy(t.gameObject);
            }
        }

        foreach (Transform t in PointParent)
        {
            if (t.name != PointObj.name)
            {
                Destroy(t.gameObject);
            }
        }

        foreach (Transform t in EventMapBgObjParent)
        {
            if (t.name != EventBgImg.gameObject.name)
            {
                Destroy(t.gameObject);
            }
        }

        foreach (Transform t in MapNumParent)
        {
            // The child named CharaIcon in MapNumParent survives every rebuild.
            if (t.name != "CharaIcon")
            {
                Destroy(t.gameObject);
            }
        }

        foreach (Transform t in MapBossParent)
        {
            // Everything under MapBossParent is removed; no template is kept there.
            Destroy(t.gameObject);
        }
    }

    IEnumerator SetBudleSprite(string filename, Image img)
    {
        // Loads the bundle file named filename from the local cache folder and takes the sprite
        // "<filename>.png" from it. Unload(false) frees the bundle but keeps the loaded sprite. On
        // failure the image keeps its current sprite and only logs are written.
        string cache = SceneDataManager.Instance.GameData.CachePath;
        using (WWW www = new WWW("file://" + cache + filename))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            if (bundle != null)
            {
                img.sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", filename));
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("MapCreator: ");
                print("Fail to Load: " + filename);
            }
        }
    }

    IEnumerator SetBundleBGM(string filename)
    {
        string cache = SceneDataManager.Instance.GameData.CachePath;
        using (WWW www = new WWW("file://" + cache + filename))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            if (bundle != null)
            {
                // The clip is "<filename>.mp3" inside a bundle of the same name; the source is
                // then passed by ref to GameAudioManager with the BGM type. Nothing here starts
                // playback.
                MapBGM.clip = bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3", filename));
                GameAudioManager.SetAudioSource(ref MapBGM, GameAudioType.BGM);
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("MapCreator: ");
                print("Fail to Load: " + filename);
            }
        }
    }

    IEnumerator SetCelebrateSE(string filename)
    {
        string cache = SceneDataManager.Instance.GameData.CachePath;
        using (WWW www = new WWW("file://" + cache + filename))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            if (bundle != null)
            {
                // The clip is only loaded here; PlayCelebrate plays it.
                Celebrate.clip = bundle.LoadAsset<AudioClip>(string.Format("{0}.mp3", filename));
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("MapCreator: ");
                print("Fail to Load: " + filename);
            }
        }
    }
}
