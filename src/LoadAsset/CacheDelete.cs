/*
 * Deletes downloaded files under the cache folder over several frames, either all of them or only
 * scenario files. Each Start method clears its completion flag and starts DeleteFiles, and callers
 * poll isDeletedCompletely with the matching Type to learn when it has finished.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace LoadAsset
{
	/// <summary>ダウンロード済みデータ (temporaryCachePath/cache) の削除</summary>
	public class CacheDelete : MonoBehaviour
	{
		public enum Type
		{
			Cache,
			Scenario,
		}

		bool cacheDeleted = false;
		bool scenarioDeleted = false;

		// 1フレームに消すファイル数
		const int FilesPerFrame = 20;

		static string CacheDir { get { return Application.temporaryCachePath + "/cache/"; } }

		public void StartCacheDelete()
		{
			cacheDeleted = false;
			StartCoroutine(DeleteFiles(false));
		}

		public void StartScenarioDelete()
		{
			scenarioDeleted = false;
			StartCoroutine(DeleteFiles(true));
		}

		public bool isDeletedCompletely(Type type)
		{
			return type == Type.Cache ? cacheDeleted : scenarioDeleted;
		}

		// シナリオのバンドル: シナリオ (utage...) とサブストーリーの素材
		static bool IsScenarioFile(string name)
		{
			name = name.ToLower();
			// Matches file names by prefix after lowercasing, so Story01 counts as a scenario
			// file.
			return name.StartsWith("utage") || name.StartsWith("story") || name.StartsWith("scenario") || name.StartsWith("still") || name.StartsWith("cover_title");
		}

		IEnumerator DeleteFiles(bool scenarioOnly)
		{
			if (Directory.Exists(CacheDir))
			{
				string[] files = Directory.GetFiles(CacheDir, "*", SearchOption.AllDirectories);
				for (int i = 0; i < files.Length; i++)
				{
					if (!scenarioOnly || IsScenarioFile(Path.GetFileName(files[i])))
					{
						File.Delete(files[i]);
					}
					// Yields after every 20th file checked, for example after indices 19, 39 and
					// 59, whether or not that file was deleted.
					if (i % FilesPerFrame == FilesPerFrame - 1) yield return null;
				}
			}
			yield return null;
			if (scenarioOnly) scenarioDeleted = true;
			else cacheDeleted = true;
			Debug.Log("CacheDelete: finish " + (scenarioOnly ? "scenario" : "cache"));
		}
	}
}
