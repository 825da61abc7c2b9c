/*
 * Holds one scenario's story entries as a ScriptableObject asset and fills them from a JSON
 * response. Set rebuilds infos in response order, inserting vacant entries wherever story numbers
 * skip. It also records still file names in ResourceManager.stillName for later loading and reads
 * the player and review values. The query methods then scan infos for the highest number, a given
 * id, the still count, or the next active story within five numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using SubStorySelectScene;
using SimpleJSON;

[CreateAssetMenu]
public class StoryInfosData : ScriptableObject
{

    public List<SubStorySelectScene.StoryInfo> Infos { get { return infos; } }
    private List<StoryInfo> infos = new List<StoryInfo>();

    public int playerEvi;
    public int playerEventPoint;
    public int review;
    /// <summary>
    /// Counts type 2 entries; reset at the start of each Set.
    /// </summary>
    private int normalEndLength;

    //追加情報もらったら呼び出す
    public void Set(JSONNode data)
    {
        Debug.Log(data);
        infos.Clear();
        normalEndLength = 0;
        // Starting at 0 means a first story numbered 3 gets vacant entries 1 and 2 before it.
        // Numbers 1, 2, 5 yield 1, 2, vacant 3, vacant 4, 5. A number equal to or lower than the
        // previous one adds no vacant entry.
        int previousNo = 0;
        for (int i = 0; i < data["story"].Count; i++)
        {
            StoryInfo info = new StoryInfo();

            Debug.Log(data["story"][i]["no"].AsInt - previousNo);
            while (data["story"][i]["no"].AsInt - previousNo > 1)
            {
                StoryInfo v = new StoryInfo();
                Debug.Log("data[\"story\"][i][\"no\"].AsInt: " + data["story"][i]["no"].AsInt);
                previousNo++;
                v = createVacantInfo(previousNo);
                infos.Add(v);
            }
            
            info.Id = data["story"][i]["id"].AsInt;
            info.No = data["story"][i]["no"].AsInt;
            info.Type = data["story"][i]["type"].AsInt;
            if (info.Type == 2) normalEndLength++;
            info.Cost = data["story"][i]["cost"].AsInt;
            info.IsRead = data["story"][i]["isRead"].AsInt;
            info.IsNew = data["story"][i]["isNew"].AsInt;
            info.IsStill = data["story"][i]["isStill"].AsInt;
            info.Intimacy = data["story"][i]["intimacy"].AsInt;
            info.CostFileName = data["story"][i]["cost_file_name"];
            info.CostFileNameJpn = data["story"][i]["cost_file_name_jp"];
            // cost_type is read only when the key is present; otherwise CostType is not assigned.
            if (data["story"][i]["cost_type"] != null) info.CostType = data["story"][i]["cost_type"].AsInt;

            // StoryWindowCtrl clears stillName just before calling Set and loads these names right
            // after it.
            if (info.IsStill == 1 && data["story"][i]["stillFile"] != null)
            {
                info.StillFiles = ((string)data["story"][i]["stillFile"]).Split(',');
                for (int k = 0; k < info.StillFiles.Length; k++)
                    ResourceManager.stillName.Add(info.StillFiles[k]); // ここではpathの読み込みのみ、非同期で画像をスチルウィンドウで
            }
            info.StartFile = data["story"][i]["startFile"];
            info.ShowFlag = data["story"][i]["show_flag"].AsInt;
            infos.Add(info);

            previousNo = info.No;
        }

        // アンロック状態の情報
        playerEvi = data["player"]["evi"].AsInt;
        playerEventPoint = data["player"]["eventPoint"].AsInt;
        // 告知情報
        review = data["review"].AsInt;
    }
    public int GetNormalEndLength()
    {
        return normalEndLength;
    }
    /// <summary>
    /// Returns 0 when infos is empty.
    /// </summary>
    public int MaxStoryNo()
    {
        int max = 0;
        foreach (StoryInfo b in Infos)
        {
            max = (max < b.No) ? b.No : max;
        }
        return max;
    }
    public bool HasID(int id)
    {
        foreach (StoryInfo b in Infos)
        {
            if (b.Id == id)
            {
                return true;
            }
        }
        return false;
    }
    private StoryInfo createVacantInfo(int No)
    {
        StoryInfo info = new StoryInfo();
        info.setVacant();
        // The number is assigned after setVacant, so it holds whatever setVacant sets.
        info.No = No;
        return info;
    }

    public int StillCount()
    {
        int count = 0;
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].IsStill == 0)
            {
                continue;
            }
            count++;
        }
        return count;
    }

    /// <summary>
    /// Unloads the still names of each entry with non-zero IsStill; infos itself is left unchanged.
    /// </summary>
    public void Delete() {
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].IsStill == 0)
            {
                continue;
            }

            foreach (var file in infos[i].StillFiles)
                LoadAsset.AssetBundleFile.Unload(file, false);
        }
    }

    /// <summary>
    /// Checks storyNumber + 1, then + 2, up to + 5, and returns the nearest active entry. From 3,
    /// with 4 vacant and 5 active, it returns 5. Returns null if none of the five is active.
    /// </summary>
    public StoryInfo GetNext(int storyNumber)
    {

        for (int i = 1; i <= 5; i++)
        {
            foreach (StoryInfo info in infos)
            {
                if (info.IsActive && (info.No == storyNumber + i))
                {
                    return info;
                }
            }
        }
        return null;
    }
}
