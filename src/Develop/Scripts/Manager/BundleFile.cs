/*
 * Downloads bundle files in coroutines, with one BundleFile object per download, and reports back
 * through its own flags and through counters on BundleFileManager. StartDownLoad2 fetches raw
 * bytes from GameData.Path plus a relative path and writes them under the temporary cache folder.
 * StartDownLoad only pulls a bundle into Unity's cache and then releases it. Both give up on a
 * download that has not started within LIMIT_TIME seconds, decrement BundleFileManager.curFileNum
 * on every outcome, count successes in coutDownLoadFile, and put timed-out or failed objects in
 * BundleFileManager.TimeOutBundleFile. loadResult turns true when a coroutine finishes, whatever
 * the outcome.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using torretroLib;

namespace LoadAsset
{
    /// <summary>
    /// Marked Serializable so that lists of it, such as GameDataManager.BundleFile, are kept on
    /// assets. downLoadByte reads url, version and fileName from it.
    /// </summary>
    [System.Serializable]
    public class BundleFileRef
    {
      //<summary>バージョン</summary>
		public int version;
      //<summary>URLパス名</summary>
        public string url;

      //<summary>ファイル名</summary>
		public string fileName;

      //<summary>相対パス上のファイル名</summary>
        public string filePath;

        // <summary>ダウンロードフラグ</summary>
        public bool isDownload;
    }

    public class BundleFile
    {

        /// <summary>
        /// Measured in seconds against Time.realtimeSinceStartup, so the limit keeps counting while
        /// timeScale is zero.
        /// </summary>
        const int LIMIT_TIME = 20;

        /// <summary>
        /// ダウンロードしてきた後の処理前にセーブしたファイルのデータ構造を格納しておく
        /// </summary>
        private System.Collections.Generic.List<string> saveFileName = new System.Collections.Generic.List<string>();

        /// <summary>
        /// ダウンロードが終了したファイルをカウントする
        /// </summary>
        private int fileCount;

        /// <summary>
        /// ダウンロードが終了したかどうか
        /// </summary>
        public bool isLoadSucess;

        public float wwwProgress;

        public bool loadStart;

        public bool loadResult;

        public string url;

        public string file_name;
        public string file_ver;

        public System.Collections.IEnumerator StartDownLoad2(string filePath,string fileName,string fileVer)
        {          
            // The full address is GameData.Path followed by filePath, so filePath must be relative
            // to that base.
            using (WWW www = new WWW(SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.Path + filePath))
            {
                float startTime = Time.realtimeSinceStartup;

                // Storing the arguments on the object lets anyone reading TimeOutBundleFile later
                // see which file and version this object was asked for.
                this.url = filePath;

                file_name = fileName;

                file_ver = fileVer;

                // ダウンロード完了待ち
                while (!www.isDone) 
                {
                    yield return 0;

                    // Only a download still at zero progress after 20 seconds is abandoned; once
                    // any progress is reported, the loop waits with no limit.
                    if ((www.progress == 0f)&&((Time.realtimeSinceStartup - startTime) > LIMIT_TIME))
                    {
                        Debug.Log("timeOutをする");
                        loadResult = true;
                        System.GC.Collect();
                        Resources.UnloadUnusedAssets();
                        break;
                    }
                }


                //ダウンロード成功したかどうかのチェック
                if (string.IsNullOrEmpty(www.error) && www.isDone)
                {
                    // Reached when the download finished with no error. The yield break skips the
                    // isLoadSucess reset at the end, so this is the only path that leaves it true.
                    Debug.Log("IsLoadSuccess");
                    // The bytes are written before the counters change, so an IO exception from
                    // save leaves curFileNum and coutDownLoadFile untouched.
                    save(this.file_name, www.bytes, fileVer);
                    this.isLoadSucess = true;
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();

                    // 取得総数カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.coutDownLoadFile++;

                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;

                    loadResult = true;
                    yield break;
                }
                else if (!www.isDone)
                {
                    // A timeout leaves isDone false, so this branch handles the break above. The
                    // object joins TimeOutBundleFile with its url and file name already set.
                    Debug.Log("TIME OUT");
                    Debug.Log("TimeOut Name = " + filePath);
                    
                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;
                    BundleFileManager.TimeOutBundleFile.Add(this);
                    loadResult = true;

                    //解放
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();

                }

                //エラー確認
                else if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.Path + filePath + "¥n" + www.error);

                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;
                    // Failed downloads join the same list as timeouts, so whatever reads
                    // TimeOutBundleFile sees both kinds.
                    BundleFileManager.TimeOutBundleFile.Add(this);
                    loadResult = true;

                    //解放
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();


                }
                else
                {
                    Debug.LogError("ERROR");
                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;

                    loadResult = true;
                    //解放
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();

                }
				// Runs after every branch except success and clears a true value left by an
				// earlier use of this object.
				this.isLoadSucess = false;
            }
        }

        /// <summary>
        /// Both paths sit under Application.temporaryCachePath. The bytes go to /cache/ under the
        /// plain file name, the same folder that GameDataManager.CachePath defaults to, and
        /// overwrite any earlier copy.
        /// </summary>
        private void save(string fileName, byte[] asset ,string fileVer)
        {
            if (!File.Exists(Application.temporaryCachePath + "/cachever/" + fileName))
            {
                // The marker file is named fileName.fileVer and holds that same text;
                // File.WriteAllText throws if the cachever folder does not exist.
                File.WriteAllText(Application.temporaryCachePath + "/cachever/" + fileName + "." + fileVer, fileName + "." + fileVer);
            }
            File.WriteAllBytes(Application.temporaryCachePath + "/cache/" + fileName, asset);
        }



        public System.Collections.IEnumerator StartDownLoad(string filePath)
        {
            loadStart = true;

            while(!Caching.ready)
            {
                yield return(null);
            }

            // Version 0 is passed for every file, so a bundle already cached under that version is
            // not downloaded again.
            using (var www = WWW.LoadFromCacheOrDownload(filePath, 0))
            {
                var startTime = Time.realtimeSinceStartup;

                AssetBundle assetBundle = null;

                this.url = filePath;
                // ダウンロード完了待ち
                while (!www.isDone)
                {
                    yield return 0;

                    if (www.progress == 0f && ((Time.realtimeSinceStartup - startTime) > LIMIT_TIME))
                    {
                        Debug.Log("timeOutをする");
                        loadResult = true;
                        break;
                    }
                }
                //ダウンロード成功したかどうかのチェック
                if (string.IsNullOrEmpty(www.error) && www.isDone)
                {
                    Debug.Log("IsLoadSuccess");
                    // Unload(false) frees the bundle from memory but leaves it in Unity's cache,
                    // so this method only fills the cache.
                    assetBundle = www.assetBundle;
                    //アセットを凍結して解放する
                    assetBundle.Unload(false);
                    this.isLoadSucess = true;
                    www.Dispose();

                    // 取得総数カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.coutDownLoadFile++;

                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;

                    loadResult = true;
                    yield break;
                }
                else if (!www.isDone)
                {
                    Debug.Log("TIME OUT");
                    Debug.Log("TimeOut Name = " + url);
                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;
                    // Same bookkeeping as the timeout path in StartDownLoad2, but without the
                    // forced GC and UnloadUnusedAssets calls.
                    BundleFileManager.TimeOutBundleFile.Add(this);
                    loadResult = true;
                }
                //エラー確認
                else if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(url + "¥n" + www.error);
                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;
                    BundleFileManager.TimeOutBundleFile.Add(this);
                    loadResult = true;
                }
                else
                {
                    Debug.LogError("ERROR");
                    // 上限カウント
                    SingletonMonoBehaviour<BundleFileManager>.Instance.curFileNum--;

                    loadResult = true;
                }
				// Reset on every path except success, as in StartDownLoad2.
				this.isLoadSucess = false;
			}
            
        }
    }
}
