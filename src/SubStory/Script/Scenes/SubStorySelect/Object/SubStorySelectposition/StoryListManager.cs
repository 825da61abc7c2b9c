/*
 * Builds a list of story entries from a JSON response and loads the still images those entries
 * name. Set clears storyList and copies each element of data["story"] into a new StoryInfo. For
 * entries with IsStill == 1 it splits the comma-separated stillFile into names and starts one
 * setStill coroutine per name. It then reads the player's evi and eventPoint values. setStill
 * opens the cached asset bundle for a name, stores its sprite in ResourceManager.Stilles under
 * that name and releases the bundle. StillCount and Delete walk the same list, counting or
 * unloading the still entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using torretroLib;
using multi;
using SimpleJSON;

namespace SubStorySelectScene
{
    public class StoryListManager : MonoBehaviour
    {

        /// <summary>
        /// Assigned on the first OnEnable only; a later instance leaves the earlier reference in
        /// place.
        /// </summary>
        public static StoryListManager Instance;

        public List<StoryInfo> StList { get { return storyList; } }
        private List<StoryInfo> storyList = new List<StoryInfo>();

        public int playerEvi;
        public int playerEventPoint;

        public ScenarioInfo scenarioInfo;

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Replaces the list rather than appending, so after a second call only the second
        /// response's entries remain. Still loads run as coroutines and can finish after Set
        /// returns: StList is complete at return, but Stilles may still be filling.
        /// </summary>
        public void Set(JSONNode data)
        {

            Debug.Log("data[\"story\"].Count = " + data["story"].Count);
            Debug.Log("Summary = " + scenarioInfo.Summary);
            storyList.Clear();
            for (int i = 0; i < data["story"].Count; i++)
            {
                Debug.Log(data["story"][i]);
                StoryInfo info = new StoryInfo();
                info.Id = data["story"][i]["id"].AsInt;
                info.No = data["story"][i]["no"].AsInt;
                info.Type = data["story"][i]["type"].AsInt;
                info.Cost = data["story"][i]["cost"].AsInt;
                info.IsRead = data["story"][i]["isRead"].AsInt;
                info.IsNew = data["story"][i]["isNew"].AsInt;
                info.IsStill = data["story"][i]["isStill"].AsInt;
                info.Intimacy = data["story"][i]["intimacy"].AsInt;
                info.CostFileName = data["story"][i]["cost_file_name"];
                info.CostFileNameJpn = data["story"][i]["cost_file_name_jp"];
                if (info.IsStill == 1)
                {
                    // For example, "a,b" gives StillFiles {"a", "b"} and starts two coroutines.
                    info.StillFiles = ((string)data["story"][i]["stillFile"]).Split(',');
                    for (int j = 0; j < info.StillFiles.Length; j++)
                        StartCoroutine(setStill(info.StillFiles[j]));
                }
                storyList.Add(info);
            }
            Debug.Log("storyList.Count = " + storyList.Count);
            playerEvi = data["player"]["evi"].AsInt;
            playerEventPoint = data["player"]["eventPoint"].AsInt;
            Debug.Log("playerEvi = " + playerEvi);
            Debug.Log("StList[0].isRead = " + StList[0].IsRead);
        }

        /// <summary>
        /// スチルを取得
        /// </summary>
        /// <returns>The still.</returns>
        /// <param name="file">File.</param>
        private IEnumerator setStill(string file)
        {
            // The path is the cache directory plus the bare still name with no extension. Inside
            // the bundle, the sprite is looked up under the same name with ".jpg" appended.
            using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {
                    // 辞書に格納
                    ResourceManager.Stilles.Add(file, bundle.LoadAsset<Sprite>(file + ".jpg"));
                    bundle.Unload(false);
                }
                else
                {
                    Debug.LogError("StoryListManager: ");
                    print("Fail to Load: " + file);
                }
            }
        }

        /// <summary>
        /// Counts entries whose IsStill is non-zero, not still files; an entry that lists three
        /// stills counts once.
        /// </summary>
        public int StillCount()
        {
            int count = 0;
            for (int i = 0; i < storyList.Count; i++)
            {
                if (storyList[i].IsStill == 0)
                {
                    continue;
                }
                count++;
            }
            return count;
        }

        /// <summary>
        /// Unloads every still name of each entry with non-zero IsStill through
        /// LoadAsset.AssetBundleFile, passing false. storyList itself is left unchanged.
        /// </summary>
        public void Delete()
        {

            for (int i = 0; i < storyList.Count; i++)
            {
                if (storyList[i].IsStill == 0)
                {
                    continue;
                }

                foreach (var file in storyList[i].StillFiles)
                    LoadAsset.AssetBundleFile.Unload(file, false);
            }

        }
    }
}
