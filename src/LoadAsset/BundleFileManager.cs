/*
 * Downloads the asset bundle files whose current version is not yet cached, then loads every
 * cached file from local storage and sets isFinished. Start drives the sequence: one download
 * pass, a single retry pass for files listed in TimeOutBundleFile, then sequential loading through
 * AssetBundleFile.downLoadByte with a file URL. DownLoad starts each BundleFile download as its
 * own coroutine, throttled by curFileNum against MAX_DOWNLOAD.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using torretroLib;
using multi;

namespace LoadAsset
{
	/// <summary>GameData.BundleFile のファイルをキャッシュへダウンロードし、AssetBundleFileへ登録する</summary>
	public class BundleFileManager : SingletonMonoBehaviour<BundleFileManager>
	{
		/// <summary>同時にダウンロードする上限</summary>
		const int MAX_DOWNLOAD = 4;

		/// <summary>ダウンロード中のファイル数</summary>
		public int curFileNum;

		/// <summary>ダウンロードを終えたファイル数</summary>
		public int coutDownLoadFile;

		/// <summary>ダウンロードが全部終わったか</summary>
		public bool isFinished;

		/// <summary>タイムアウトしたファイル (最後にもう一度ダウンロードする)</summary>
		public static List<BundleFile> TimeOutBundleFile = new List<BundleFile>();

		void Awake()
		{
			// Any other copy destroys itself, and the kept instance persists across scene loads.
			if (this != Instance)
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
		}

		IEnumerator Start()
		{
			GameDataManager gameData = SceneDataManager.Instance.GameData;
			List<BundleFileRef> files = gameData.BundleFile.FindAll(f => !IsCached(f));
			TimeOutBundleFile.Clear();
			if (files.Count > 0) SceneDataManager.Instance.DownLoadingAppear();
			yield return StartCoroutine(DownLoad(files));
			if (TimeOutBundleFile.Count > 0)
			{
				// Retries only the files from this run that timed out, matched by file name, and
				// only once.
				List<BundleFileRef> retry = files.FindAll(f => TimeOutBundleFile.Exists(b => b.file_name == f.fileName));
				TimeOutBundleFile.Clear();
				yield return StartCoroutine(DownLoad(retry));
			}
			SceneDataManager.Instance.DownLoadingHide();

			foreach (BundleFileRef file in gameData.BundleFile)
			{
				if (!IsCached(file)) continue;
				file.url = "file://" + gameData.CachePath + file.fileName;
				yield return StartCoroutine(AssetBundleFile.downLoadByte(file));
			}
			isFinished = true;
		}

		IEnumerator DownLoad(List<BundleFileRef> files)
		{
			List<BundleFile> loads = new List<BundleFile>();
			foreach (BundleFileRef file in files)
			{
				while (curFileNum >= MAX_DOWNLOAD) yield return null;
				curFileNum++;
				BundleFile load = new BundleFile();
				loads.Add(load);
				StartCoroutine(load.StartDownLoad2(file.filePath, file.fileName, file.version.ToString()));
			}
			while (!loads.TrueForAll(l => l.loadResult)) yield return null;
			// After every started download reports a result, each file is flagged by whether its
			// version is now cached.
			foreach (BundleFileRef file in files) file.isDownload = IsCached(file);
		}

		/// <summary>そのバージョンがキャッシュにあるか</summary>
		static bool IsCached(BundleFileRef file)
		{
			// Example: file a at version 3 needs both cachever/a.3 and cache/a; a new version
			// number misses the marker, so the file is downloaded again.
			return File.Exists(Application.temporaryCachePath + "/cachever/" + file.fileName + "." + file.version)
				&& File.Exists(Application.temporaryCachePath + "/cache/" + file.fileName);
		}
	}
}
