/*
 * Loads a Live2D model from its JSON settings file and then drives the model's motions,
 * expressions, parameters and hit tests. AddSubFiles walks the JSON to register every file the
 * model needs on the AssetFile. It must run before the constructor, because LoadModelJson later
 * walks the same keys and reads each file back through ReadSubFile, using the same combined paths.
 * Loading fills the motion groups, expressions, hit-area table and initial parameters, then builds
 * the model matrix and the size in units. Callers switch motions with ChangeMotion or
 * ChangeRandomMotion, and UpdateMotionFinished picks what plays next whenever the motion queue
 * empties, based on CurrentMotionSetting.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using live2d;
using live2d.framework;

namespace Utage
{
    /// <summary>
    /// Live2Dの操作実装
    /// </summary>
    public class Live2DModelData
    {
        /// <summary>
        /// StartMotion invokes this with the started motion's voice file whenever a handler is set.
        /// The file is null when the motion has no sound entry or when the sound type is Ignore.
        /// </summary>
        public Action<AssetFile> CallbackPlaySound;

        /// <summary>
        /// Canvas size divided by PixelsToUnits, set once in the constructor; for example a 1280
        /// pixel canvas at 100 pixels per unit gives 12.8.
        /// </summary>
        public float Width { get; private set; }
        public float Height { get; private set; }

        /// <summary>
        /// Set to "idle" in the constructor before loading. AddMotionToGroup compares group names
        /// against it to flag idle motions, so changing it later does not re-flag motions that are
        /// already loaded.
        /// </summary>
        public string MotionGroupNameIdle { get; set; } // アイドル時に再生するグループ名

        //現在のモデル
        public live2d.Live2DModelUnity Live2DModel { get; private set; }

        //全てのモーションの一覧
        public Dictionary<string, MotionGroup> MotionGroups { get; private set; }

        //モーションマネージャ
        public MotionQueueManager MainMotionManager { get; private set; }

        //全ての表情の一覧
        public Dictionary<string, L2DExpressionMotion> Expressions { get; private set; }
        //表情モーションマネージャ
        public MotionQueueManager ExpressionManager { get; private set; }
        //現在の表情名
        public string CurrentExpressionName { get; private set; }


        //ポーズ情報
        public Live2DPose Pose { get; private set; }

        //ゆらゆらー
        public L2DPhysics Physics { get; private set; }

        /// <summary>
        /// Built once by InitMatrix; it maps model canvas coordinates into local units centred on
        /// the origin, and HitPointsToWorldRect combines it with the caller's local-to-world
        /// matrix.
        /// </summary>
        public Matrix4x4 ModelMatrix { get; private set; }

        public float PixelsToUnits { get; private set; }

        //現在のモーション設定
        public MotionSetting CurrentMotionSetting { get; private set; }

        //現在のモーションがIdle扱いか？
        public bool IsCurrentMotionIdle { get { return CurrentMotionSetting != null && CurrentMotionSetting.Motion.IsIdleType; } }

        /// <summary>
        /// Read from the singleton on every access; loading uses its SoundType to decide whether
        /// voice files are read.
        /// </summary>
        Live2DSettings Settings { get { return Live2DForUtage.GetInstance().Settings; } }

        /// <summary>
        /// Maps a hit-area name from the JSON to the draw data ID it tests against. A repeated name
        /// makes Add throw, which the outer catch in LoadModelJson logs, and that skips all loading
        /// steps after the hit areas.
        /// </summary>
        Dictionary<string, string> hitAreaIds = new Dictionary<string, string>();

        /// <summary>
        /// Stays false until set from outside; while false, StartMotion plays the no-fade copy of a
        /// motion so the first pose appears at once.
        /// </summary>
        internal bool IsInit { get; set; }

        /// <summary>
        /// The collections and the idle group name must exist before LoadGraphic, because loading
        /// fills them and reads MotionGroupNameIdle. PixelsToUnits must be set before InitMatrix
        /// and the size calculation. If loading fails before LoadModel runs, Live2DModel stays null
        /// and the calls below throw.
        /// </summary>
        internal Live2DModelData(GraphicInfoList graphic, int layer, float pixelsToUnits)
        {

            MotionGroups = new Dictionary<string, MotionGroup>();
            MainMotionManager = new live2d.MotionQueueManager();

            Expressions = new Dictionary<string, L2DExpressionMotion>();
            ExpressionManager = new live2d.MotionQueueManager();

            MotionGroupNameIdle = "idle";

            PixelsToUnits = pixelsToUnits;
            LoadGraphic(graphic);
            Live2DModel.setLayer(layer);


            InitMatrix();
            Height = Live2DModel.getCanvasHeight() / PixelsToUnits;
            Width = Live2DModel.getCanvasWidth() / PixelsToUnits;
        }

        //グラフィック取得
        void LoadGraphic(GraphicInfoList graphic)
        {
            // Sub-files exist only if AddSubFiles registered them earlier. Without them, the error
            // is only logged and no model is created.
            if (graphic.Main.File.SubFiles.Count > 0)
            {
                LoadModelJson(graphic.Main.File);
            }
            else
            {
                Debug.LogError("NotFound Live2D Files");
            }
        }

        //モデルに必要なサブファイルを追加登録する
        public static void AddSubFiles(Live2DSettings settings, AssetFile file)
        {

            //jsonファイルを解析
            try
            {

                // Mirrors the traversal in LoadModelJson so that every path it later reads is
                // already a registered sub-file. Model and motion entries get ".bytes" appended,
                // while textures, sounds, pose, physics and expression paths are used as written.
                // Hit areas, layout and initial parameters need no files.
                var json = live2d.Json.parseFromString(file.Text);
                // Every path in the JSON is resolved relative to the JSON file's own directory.
                string rootDir = FilePathUtil.GetDirectoryPath(file.FileName);

                //モデルファイル
                AddSubFile(file, rootDir, json["model"].toString() + ".bytes");

                //テクスチャ画像
                int textureCount = json["textures"].getVector(null).Count;
                for (int i = 0; i < textureCount; ++i)
                {
                    AddSubFile(file, rootDir, json["textures"][i].toString()); ;
                }

                //モーション
                if (json.getMap(null).ContainsKey("motions"))
                {
                    Dictionary<string, live2d.Value> motionGroups = json["motions"].getMap(null);
                    foreach (var item in motionGroups)
                    {
                        string groupName = item.Key.ToString();
                        //グループ内の各モーション
                        //モーション 
                        live2d.Value itemsInMotionGroup = json["motions"][groupName];
                        var itemCount = itemsInMotionGroup.getVector(null).Count;
                        for (int i = 0; i < itemCount; ++i)
                        {
                            live2d.Value item_i = itemsInMotionGroup[i];
                            string fileName = item_i["file"].toString();
                            AddSubFile(file, rootDir, fileName + ".bytes");

                            // Sounds are registered under the same condition LoadModelJson uses to
                            // read them, so the two stay in step when sound is ignored.
                            if (item_i.getMap(null).ContainsKey("sound") && settings.SoundType != Live2DSettings.Sound.Ignore)
                            {
                                AddSubFile(file, rootDir, item_i["sound"].toString());
                            }
                        }
                    }
                }

                //着せ替え
                if (json.getMap(null).ContainsKey("pose"))
                {
                    AddSubFile(file, rootDir, json["pose"].toString());
                }

                //ゆらゆら
                if (json.getMap(null).ContainsKey("physics"))
                {
                    AddSubFile(file, rootDir, json["physics"].toString());
                }


                //表情
                if (json.getMap(null).ContainsKey("expressions"))
                {
                    live2d.Value expressions = json["expressions"];
                    int count = expressions.getVector(null).Count;
                    for (int i = 0; i < count; ++i)
                    {
                        live2d.Value expression_i = expressions[i];
                        AddSubFile(file, rootDir, expression_i["file"].toString()); ;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as malformed JSON or a missing "model" or "textures" key,
                // stops registration of all remaining entries and is only logged.
                Debug.LogError("Load error :" + file.FileName + "  " + e.Message);
            }

        }


        /// <summary>
        /// Registers one file; the key comes from the same Combine call that ReadSubFile uses, so
        /// lookups made while loading match it.
        /// </summary>
        static void AddSubFile(AssetFile file, string rootDir, string path)
        {
            file.LoadAndAddSubFile(FilePathUtil.Combine(rootDir, path));
        }

        //モデルのjsonを解析し、必要なファイルを読み込む
        void LoadModelJson(AssetFile file)
        {

            //jsonファイルを解析
            try
            {

                //テキストアセットをロード
                live2d.Value json = live2d.Json.parseFromString(file.Text);
                // "model" and "textures" are read without a ContainsKey check, so a file missing
                // either one aborts the whole load through the outer catch.
                string rootDir = FilePathUtil.GetDirectoryPath(file.FileName);

                //モデルファイル
                LoadModel(ReadSubFile(file, rootDir, json["model"].toString() + ".bytes").Bytes);

                //テクスチャ画像
                int textureCount = json["textures"].getVector(null).Count;
                for (int i = 0; i < textureCount; ++i)
                {
                    // Texture slot i follows the order of the JSON array.
                    Live2DModel.setTexture(i, ReadSubFile(file, rootDir, json["textures"][i].toString()).Texture);
                }


                //モーション
                if (json.getMap(null).ContainsKey("motions"))
                {
                    Dictionary<string, live2d.Value> motionGroups = json["motions"].getMap(null);
                    foreach (var item in motionGroups)
                    {
                        // A group is registered below even when some of its motions failed to
                        // load; if none loaded it is empty, and GetRandomMotion returns null for
                        // it.
                        string groupName = item.Key.ToString();
                        // 新規グループ名を設定する
                        MotionGroup motionGroup = new MotionGroup();
                        //グループ内の各モーション
                        //モーション 
                        live2d.Value itemsInMotionGroup = json["motions"][groupName];
                        var itemCount = itemsInMotionGroup.getVector(null).Count;
                        for (int i = 0; i < itemCount; ++i)
                        {
                            live2d.Value item_i = itemsInMotionGroup[i];
                            string fileName = item_i["file"].toString();
                            // Each motion has its own try block, so a missing or unreadable motion
                            // file is logged and skipped while the rest of the group still loads.
                            try {

                                //モーション再生
                                var fileBytes = ReadSubFile(file, rootDir, fileName + ".bytes").Bytes;
                                // The same bytes are parsed into two separate motion objects. The
                                // JSON fade times below are applied only to the first one, so
                                // NoFadeMotion never receives them.
                                live2d.Live2DMotion motion = live2d.Live2DMotion.loadMotion(fileBytes);
                                live2d.Live2DMotion noFadeMotion = live2d.Live2DMotion.loadMotion(fileBytes); ;

                                //ボイス
                                AssetFile voice = null;
                                if (Settings.SoundType != Live2DSettings.Sound.Ignore && item_i.getMap(null).ContainsKey("sound"))
                                {
                                    voice = ReadSubFile(file, rootDir, item_i["sound"].toString());
                                }
                                
                                //フェードイン時間
                                if (item_i.getMap(null).ContainsKey("fade_in"))
                                {
                                    // int.Parse throws on a non-integer value such as "500.5"; the
                                    // per-motion catch then skips the whole motion.
                                    motion.setFadeIn(int.Parse(item_i["fade_in"].toString()));
                                }
                                //フェードアウト時間
                                if (item_i.getMap(null).ContainsKey("fade_out"))
                                {
                                    motion.setFadeOut(int.Parse(item_i["fade_out"].toString()));
                                }

                                AddMotionToGroup(groupName, motionGroup, fileName, motion, noFadeMotion, voice);

                            }
                            catch (Exception e)
                            {
                                Debug.LogError("Load error :" + file.FileName + "  " + fileName + "  "+e.Message);
                            }
                        }
                        //モーショングループを登録
                        MotionGroups.Add(groupName, motionGroup);
                    }

                }

                //着せ替え
                if (json.getMap(null).ContainsKey("pose"))
                {
                    // Pose data is only loaded and kept here; this file does not apply it to the
                    // model.
                    Pose = Live2DPose.LoadCustom(ReadSubFile(file, rootDir, json["pose"].toString()).Text);
                }


                //ゆらゆらー
                if (json.getMap(null).ContainsKey("physics"))
                {
                    Physics = L2DPhysics.load(ReadSubFile(file, rootDir, json["physics"].toString()).Text);
                }

                //当たり判定関連
                if (json.getMap(null).ContainsKey("hit_areas"))
                {
                    live2d.Value hit_areas = json["hit_areas"];
                    int count = hit_areas.getVector(null).Count;
                    for (int i = 0; i < count; ++i)
                    {
                        live2d.Value hit_area = hit_areas[i];
                        // Stores name to draw ID; HitTest looks names up in this table and
                        // resolves the ID only when testing.
                        hitAreaIds.Add(hit_area["name"].toString(), hit_area["id"].toString()); ;
                    }
                }


                //表情
                if (json.getMap(null).ContainsKey("expressions"))
                {
                    live2d.Value expressions = json["expressions"];
                    int count = expressions.getVector(null).Count;
                    for (int i = 0; i < count; ++i)
                    {
                        live2d.Value expression_i = expressions[i];
                        try
                        {

                            // Each expression has its own try block: an unreadable file is logged
                            // with its full path and the remaining expressions still load.
                            live2d.framework.L2DExpressionMotion expression = live2d.framework.L2DExpressionMotion.loadJson(ReadSubFile(file, rootDir, expression_i["file"].toString()).Text);
                            // A repeated expression name makes Add throw inside the same try
                            // block, so the first entry with that name is kept and the later one
                            // is logged.
                            Expressions.Add(expression_i["name"].toString(), expression);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Load error :" + FilePathUtil.Combine(rootDir, expression_i["file"].toString()) + "  " + e.Message);
                        }
                    }
                }

                //レイアウト
                if (json.getMap(null).ContainsKey("layout"))
                {
                    live2d.Value layouts = json["layout"];
                    foreach (var item in layouts.keySet())
                    {
                        switch(item)
                        {
                            case "witdh":layouts[item].toFloat();break;
                            case "height": layouts[item].toFloat(); break;
                            case "x": layouts[item].toFloat(); break;
                            case "y": layouts[item].toFloat(); break;
                            case "center_x": layouts[item].toFloat(); break;
                            case "center_y": layouts[item].toFloat(); break;
                            case "top": layouts[item].toFloat(); break;
                            case "bottom": layouts[item].toFloat(); break;
                            case "left": layouts[item].toFloat(); break;
                            case "right": layouts[item].toFloat(); break;
                        }
                    }
                }

                //初期表情
                if (json.getMap(null).ContainsKey("init_param"))
                {
                    live2d.Value init = json["init_param"];
                    int count = init.getVector(null).Count;
                    for (int i = 0; i < count; ++i)
                    {
                        live2d.Value initParam = init[i];

                        // Initial parameter values are written straight into the model once, at
                        // load time.
                        string id = initParam["id"].toString();
                        float value = initParam["value"].toFloat();
                        Live2DModel.setParamFloat(id, value);
                    }
                }
                //初期パーツ
                if (json.getMap(null).ContainsKey("init_parts_visible"))
                {
                    live2d.Value initParts = json["init_parts_visible"];
                    int count = initParts.getVector(null).Count;
                    for (int i = 0; i < count; ++i)
                    {
                        live2d.Value initParts_i = initParts[i];
                        string id = initParts_i["id"].toString();
                        float value = initParts_i["value"].toFloat();
                        // Sets each listed part's opacity once, at load time.
                        Live2DModel.setPartsOpacity(id, value);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors here leave the model partly built: anything assigned before the failing
                // step remains and everything after it is skipped.
                Debug.LogError("Load error :" + file.FileName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The dictionary indexer throws when the path was never registered by AddSubFiles; during
        /// loading the nearest enclosing catch logs that.
        /// </summary>
        AssetFile ReadSubFile(AssetFile file, string rootDir, string filePath)
        {
            string path = FilePathUtil.Combine(rootDir, filePath);
            return file.SubFiles[path];
        }

        //モデルファイルの読み込み
        void LoadModel(byte[] bytes)
        {
            // Every later step in LoadModelJson uses Live2DModel, so this must run first.
            Live2DModel = live2d.Live2DModelUnity.loadModel(bytes);
            Live2DModel.setRenderMode(1);
        }


        //モーショングループに、モーションを1つ新規追加登録する
        void AddMotionToGroup(string groupName, MotionGroup motionGroup, string fileName, live2d.Live2DMotion motion, live2d.Live2DMotion noFadeMotion, AssetFile voiceFile)
        {
            // The idle flag depends only on the group name matching MotionGroupNameIdle at load
            // time.
            bool isIdle = groupName == MotionGroupNameIdle;
            string motionName = FilePathUtil.GetFileNameWithoutDoubleExtensiton(fileName);
            // Motions are keyed by the stripped file name, so a second file with the same name in
            // one group is ignored and the first one is kept.
            if (!motionGroup.motions.ContainsKey(motionName))
            {
                motionGroup.motions.Add(motionName, new MotionInfo(motionName, groupName, motion, noFadeMotion, voiceFile, isIdle));
            }
        }


        //行列の初期化
        void InitMatrix()
        {
            // The matrix is sized so the canvas width equals modelWidth / PixelsToUnits units and
            // centred at 0,0. For example, a 1000 pixel wide canvas at 100 pixels per unit becomes
            // 10 units wide, spanning -5 to 5.
            float modelHeight = Live2DModel.getCanvasHeight();
            float modelWidth = Live2DModel.getCanvasWidth();
            //行列の立ち上げ（幅からあたりを見る）
            L2DModelMatrix modelMatrix = new L2DModelMatrix(modelWidth, modelHeight);
            modelMatrix.setWidth(modelWidth / PixelsToUnits);
            modelMatrix.setCenterPosition(0,0);

            //転送処理
            Matrix4x4 matrix = Matrix4x4.identity;
            float[] x = modelMatrix.getArray();
            // Copies the 16 values by single index; Unity's Matrix4x4 indexer is column-major, so
            // the array's element i lands in column-major slot i.
            for (int i = 0; i < 16; i++)
            {
                matrix[i] = x[i];
            }
            ModelMatrix = matrix;
        }

        //毎フレームの処理
        internal void UpdateMotionFinished()
        {
            //モーションが終了している＆ロードが終わっていれば
            if (MainMotionManager.isFinished() && CurrentMotionSetting!=null && !CurrentMotionSetting.IsEnd)
            {
                // Runs only once the queue has finished and the current setting has not ended.
                // Loop restarts the same motion with fade. IdleOnEnd picks a random idle motion,
                // and RandomGroup picks again from the same group. Any other type marks the
                // setting ended so nothing restarts. If the random pick fails, the setting stays
                // unended and is tried again on the next call.
                switch (CurrentMotionSetting.PlayType)
                {
                    case MotionPlayType.Loop:
                        StartMotion(CurrentMotionSetting.Motion, CurrentMotionSetting.PlayType, true );
                        break;
                    case MotionPlayType.IdleOnEnd:
                        StartRandomMotion(MotionGroupNameIdle);
                        break;
                    case MotionPlayType.RandomGroup:
                        StartRandomMotion(CurrentMotionSetting.Motion.GroupName);
                        break;
                    default:
                        CurrentMotionSetting.IsEnd = true;
                        break;
                }
            }
        }


        //指定したモーショングループからランダムで再生
        internal bool ChangeRandomMotion(string groupName, bool isFade = true)
        {
            //そのグループ自体が登録されているか？
            if (!MotionGroups.TryGetValue(groupName, out MotionGroup group))
            {
                // Unknown group: nothing changes and the caller gets false.
                return false;
            }
            //同じグループのランダムモーション再生中なら、リプレイしないでそのまま続ける
            if (CurrentMotionSetting != null && CurrentMotionSetting.Motion != null &&
                CurrentMotionSetting.PlayType == MotionPlayType.RandomGroup &&
                CurrentMotionSetting.Motion.GroupName == groupName
                )
            {
                // The group's random cycle is already running, so it continues instead of
                // restarting, and the call still counts as a success.
                return true;
            }

            //登録されているモーションからランダムで再生
            MotionInfo motion = GetRandomMotion(groupName);
            if (motion == null)
            {
                return false;
            }
            StartMotion(motion, MotionPlayType.RandomGroup, isFade);
            return true;

        }

        //指定したモーショングループからランダムで再生
        bool StartRandomMotion( string groupName, bool isFade=true)
        {
            MotionInfo motion = GetRandomMotion(groupName);
            if (motion == null)
            {
                return false;
            }
            StartMotion(motion, MotionPlayType.RandomGroup, isFade);
            return true;
        }


        //指定したモーションにチェンジ
        //終わったら待機に戻る
        internal bool ChangeMotion(string name, MotionPlayType playType, bool isFade=true)
        {
            // Searches every group by motion name; see TryGetMotion for which group wins on
            // duplicates.
            if (!TryGetMotion(name, out MotionInfo motion))
            {
                return false;
            }

            //登録されているモーションなら
            if (CurrentMotionSetting != null && !MotionPlayTypeUtil.CheckReplayMotion(CurrentMotionSetting.Motion.Name, name, playType))
            {
                // When CheckReplayMotion says not to replay, the running motion keeps playing.
                // Only its play type is swapped and IsEnd is cleared, so UpdateMotionFinished
                // handles its end under the new type.
                CurrentMotionSetting.PlayType = playType;
                CurrentMotionSetting.IsEnd = false;
            }
            else
            {
                StartMotion(motion,playType,isFade);
            }

            return true;
        }

        //モーション再生開始
        void StartMotion(MotionInfo motion,MotionPlayType playType, bool isFade=true)
        {
            // Before initialisation the copy without fade settings is started, so the first motion
            // does not fade in.
            if (!IsInit)
            {
                //無理やりな初回ロード
                MainMotionManager.startMotion(motion.NoFadeMotion, false);
            }
            else
            {
                //通常のモーション再生
                MainMotionManager.startMotion(motion.Motion, false);
            }

            //コールバックで、ボイスを再生
            if (CallbackPlaySound!=null)
            {
                // The callback runs even when VoiceFile is null, so handlers must accept null.
                CallbackPlaySound(motion.VoiceFile);
            }

            // A fresh setting replaces the previous one, with IsEnd false.
            CurrentMotionSetting = new MotionSetting(motion, playType);
        }

        //現在のモーションのフェードイン時間をろこーす
        internal void ChagngeCurrentMotionToNoFade()
        {

            if (CurrentMotionSetting != null)
            {
                // Restarts the current motion from the beginning using its no-fade copy; the play
                // type and end state are left unchanged.
                MainMotionManager.startMotion(CurrentMotionSetting.Motion.NoFadeMotion, false);
            }
        }

        //指定したグループ名からランダムにモーション取得
        MotionInfo GetRandomMotion(string groupName)
        {
            if (!MotionGroups.TryGetValue(groupName, out MotionGroup group))
            {
                return null;
            }
            var motions = group.motions;
            // The integer Range excludes the maximum, so rand is 0 to Count-1. The loop counts
            // down through the values: with 3 motions and rand 2, it returns the third one
            // enumerated. An empty group gives rand 0, the loop never runs, and the method logs
            // and returns null.
            int rand = UnityEngine.Random.Range(0, motions.Count);
            foreach (var motion in motions.Values)
            {
                if (rand == 0)
                {
                    return motion;
                }
                rand--;
            }
            Debug.LogError("RandomError");
            return null;
        }


        //名前指定でモーション取得
        bool TryGetMotion(string name, out MotionInfo motion)
        {
            // Returns the first match in dictionary enumeration order, so a name that appears in
            // several groups resolves to only one of them.
            foreach (var group in MotionGroups.Values)
            {
                if (group.motions.TryGetValue(name, out motion))
                {
                    return true;
                }
            }
            motion = null;
            return false;
        }

        //表情変更
        public bool ChangeExpression(string name)
        {
            // Expressions run on their own queue manager, so changing one does not interrupt the
            // body motion. The current name only changes on success.
            if (Expressions.TryGetValue(name, out live2d.framework.L2DExpressionMotion expression))
            {
                CurrentExpressionName = name;
                ExpressionManager.startMotion(expression, false);
                return true;
            }
            else
            {
                return false;
            }
        }
        //表情変更停止
        public void StopExpression()
        {
            // Clears the name to empty rather than null and stops every queued expression.
            CurrentExpressionName = string.Empty;
            ExpressionManager.stopAllMotions();
        }

        public void SetParamFloat(string paramID, float val)
        {
            Live2DModel.setParamFloat(paramID, val);
        }

        public void SetParamFloat(string paramID, float val, float weight)
        {
            // Passes the weight through to the model; the unweighted overload above sets the value
            // directly.
            Live2DModel.setParamFloat(paramID, val, weight);
        }

        public void SetColor(Color color)
        {
            // The Live2D call takes alpha first, then red, green and blue, unlike Unity's Color
            // order.
            Live2DModel.getDrawParam().setBaseColor(color.a, color.r, color.g, color.b);
        }


        public bool HitTest(string hitAreaName, Vector3 point, Matrix4x4 localToWorldMatrix)
        {
            // An unknown area name, or an ID missing from the model, gives false. Only the x and y
            // of the point are tested against the world-space bounding rect.
            if (!hitAreaIds.ContainsKey(hitAreaName)) return false;
            return TryGetHitRect(hitAreaIds[hitAreaName], localToWorldMatrix, out Rect rect) && rect.Contains(point);
        }

        bool TryGetHitRect(string drawID, Matrix4x4 localToWorldMatrix, out Rect rect)
        {
            // A negative index means the model has no draw data with this ID; the out rect is then
            // left as an empty default.
            int index = Live2DModel.getDrawDataIndex(drawID);
            rect = new Rect();
            if (index < 0) return false;

            // Points come back as a flat array of x,y pairs in model canvas coordinates.
            var points = Live2DModel.getTransformedPoints(index);
            rect = HitPointsToWorldRect(points, localToWorldMatrix);
            return true ;
        }


        Rect HitPointsToWorldRect(float[] points, Matrix4x4 localToWorldMatrix)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0);
            Vector3 max = new Vector3(float.MinValue, float.MinValue, 0);
            // Points go through ModelMatrix first, into local units, and then through the caller's
            // local-to-world matrix. Min and max start at the opposite extremes so that the first
            // point sets both. For example, corners mapped to (1,2) and (3,5) give a rect from
            // (1,2) with size (2,3).
            Matrix4x4 matrix = localToWorldMatrix * ModelMatrix;
            for (int i = 0; i < points.Length; i += 2)
            {
                Vector3 p = new Vector3(points[i], points[i + 1],0);
                p = matrix.MultiplyPoint(p);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            // Vector3 converts to Vector2 here, dropping z. An empty point array would leave min
            // above max, giving a negative-size rect.
            return new Rect() { min = min, max = max };
        }

        public List<Rect> GetAllHitRects(Matrix4x4 localToWorldMatrix)
        {
            var rects = new List<Rect>();
            // One rect per hit area whose draw ID exists in the model; areas that are not found
            // are simply left out.
            foreach (var drawID in hitAreaIds.Values)
            {
                if (TryGetHitRect(drawID, localToWorldMatrix, out Rect rect))
                {
                    rects.Add(rect);
                }
            }
            return rects;
        }

        public bool TryGetTotalHitRect(Matrix4x4 localToWorldMatrix, out Rect totalRect)
        {
            // The union starts inverted, so the first found rect defines it. The method returns
            // false, with the inverted rect unchanged, when no hit area resolves.
            bool result = false;
            totalRect = new Rect();
            totalRect.min = new Vector2(float.MaxValue, float.MaxValue);
            totalRect.max = new Vector2(float.MinValue, float.MinValue);

            foreach (var drawID in hitAreaIds.Values)
            {
                if (TryGetHitRect(drawID, localToWorldMatrix, out Rect rect))
                {
                    totalRect.min = Vector2.Min(totalRect.min, rect.min);
                    totalRect.max = Vector2.Max(totalRect.max, rect.max);
                    result = true;
                }
            }
            return result;
        }



        //モーション情報
        public class MotionInfo
        {
            //読み込んだモーション
            public live2d.Live2DMotion Motion { get; private set; }
            //フェードなしで再生するモーション
            public live2d.Live2DMotion NoFadeMotion { get; private set; }

            //ボイスファイル
            public AssetFile VoiceFile { get; private set; }


            public string Name { get; private set; }
            public string GroupName { get; private set; }
            /// <summary>
            /// Set from the group name at load time; it is the only member of this class that can
            /// be reassigned afterwards.
            /// </summary>
            public bool IsIdleType { get; set; }

            public MotionInfo(string name, string groupName, live2d.Live2DMotion motion, live2d.Live2DMotion noFadeMotion, AssetFile voiceFile, bool isIdleType)
            {
                this.Name = name;
                this.GroupName = groupName;
                this.Motion = motion;
                this.NoFadeMotion = noFadeMotion;
                this.VoiceFile = voiceFile;
                this.IsIdleType = isIdleType;
            }
        }

        //モーショングループ
        public class MotionGroup
        {
            /// <summary>
            /// Keyed by motion name, the file name with its extensions removed.
            /// </summary>
            public Dictionary<string, MotionInfo> motions = new Dictionary<string, MotionInfo>();
        }

        /// <summary>
        /// The live playback state. PlayType and IsEnd are mutable so that ChangeMotion can
        /// retarget a running motion and UpdateMotionFinished can end it without creating a new
        /// setting.
        /// </summary>
        public class MotionSetting
        {
            public MotionSetting(MotionInfo motion, MotionPlayType playType)
            {
                Motion = motion;
                PlayType = playType;
            }
            //モーション情報
            public MotionInfo Motion { get; private set; }
            //再生モードデフォルトタイプ
            public MotionPlayType PlayType { get; set; }
            //モーションが終わっているか？
            public bool IsEnd { get; set; }
        }
    }
}
