/*
 * Holds the scenario lists for the sub-story select scene, built from a JSON response with "main",
 * "bonds" and "event" arrays. Set clears the shared banner cache in ResourceManager.Banneres and
 * runs SetData, which turns each array entry into a ScenarioInfo and starts a coroutine per entry
 * to load its banner sprite into that cache. SetData then waits, for at most half a second, until
 * every entry's fileName has a cached banner. Clear releases the asset bundles named by the
 * entries' FileName and empties the lists and the banner cache.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using SubStorySelectScene;

namespace SubStorySelectScene
{
    /// <summary>
    /// One scenario entry as read from the server JSON; SetData fills every field except
    /// scenarioType, and fills IsOpen only for "bonds" entries.
    /// </summary>
    public class ScenarioInfo
    {
        public int Id;
        public string Title;//シナリオタイトル（Story）
        public string TitleJpn;//シナリオタイトル（Title）
        public int Type;
        public int Popular;
        public int Intimacy;
        public string FileName;
        public string GalleryCharacter;
        public string BackgroundFile;
        public int GalleryCount;
        public string DeliveryTime;
        public int IsNew;
        public int IsOpen;
        public string Summary;
        public int scenarioType;//主役キャラか　0自分　1主人公 2偶数回目の主人公
        /// <summary>
        /// Minute count for DeliveryTime, usable for ordering: a DeliveryTime one minute later
        /// yields exactly 1 more.
        /// </summary>
        public int IntDeliveryTime
        {
            get
            {
                // DeliveryTime is expected as year/month/day hour:minute; splitting on '/', ':'
                // and ' ' gives those five numbers in order, and any missing or non-numeric part
                // makes int.Parse or the index throw.
                var Times = DeliveryTime.Split('/', ':', ' ');
                var deliveryDate = new DateTime(int.Parse(Times[0]), int.Parse(Times[1]), int.Parse(Times[2]), int.Parse(Times[3]), int.Parse(Times[4]), 0);
                // Seconds are fixed at 0, so dividing ticks by TicksPerMinute gives whole minutes
                // since DateTime's minimum value with no remainder.
                int resultIntDeliveryTime = (int)(deliveryDate.Ticks / TimeSpan.TicksPerMinute);
                return resultIntDeliveryTime;
            }
        }
    }
    /// <summary> ScenarioInfoクラスのユーティリティー </summary>
    public class ScenarioInfoUtil : MonoBehaviour
    {

        /// <summary>値のコピー </summary>
        public static void ValueCopy(ScenarioInfo clone, ScenarioInfo origin)
        {
            //@Fieldのコピー
            clone.Id = origin.Id;
            // Only Id through IsNew are copied; IsOpen, Summary and scenarioType keep whatever
            // values clone already had.
            clone.Title = origin.Title;
            clone.TitleJpn = origin.TitleJpn;
            clone.Type = origin.Type;
            clone.Popular = origin.Popular;
            clone.Intimacy = origin.Intimacy;
            clone.FileName = origin.FileName;
            clone.GalleryCharacter = origin.GalleryCharacter;
            clone.BackgroundFile = origin.BackgroundFile;
            clone.GalleryCount = origin.GalleryCount;
            clone.DeliveryTime = origin.DeliveryTime;
            clone.IsNew = origin.IsNew;
        }
    }

    public class ScenarioListManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to be enabled; later instances never replace it.
        /// </summary>
        public static ScenarioListManager Instance;

        /// <summary>
        /// Each list is exposed by a getter that returns the list itself, so callers share and can
        /// change it.
        /// </summary>
        private List<ScenarioInfo> MainScenarios = new List<ScenarioInfo>();
        public List<ScenarioInfo> mList { get { return MainScenarios; } }
        private List<ScenarioInfo> BondsScenarios = new List<ScenarioInfo>();
        public List<ScenarioInfo> bList { get { return BondsScenarios; } }
        private List<ScenarioInfo> EventScenarios = new List<ScenarioInfo>();
        public List<ScenarioInfo> eList { get { return EventScenarios; } }

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// type picks which list is emptied: 0 main, 1 bonds, 2 event; any other value only logs an
        /// error.
        /// </summary>
        public void Clear(int type)
        {
            for (int i = 0; i < MainScenarios.Count; i++)
            {
                // The bundle unloads run over all three lists on every call, whatever type is
                // given.
                LoadAsset.AssetBundleFile.Unload(MainScenarios[i].FileName, false);
            }

            for (int i = 0; i < BondsScenarios.Count; i++)
            {
                LoadAsset.AssetBundleFile.Unload(BondsScenarios[i].FileName, false);
            }

            for (int i = 0; i < EventScenarios.Count; i++)
            {
                LoadAsset.AssetBundleFile.Unload(EventScenarios[i].FileName, false);
            }
            if (type == 0)
                MainScenarios.Clear();
            else if (type == 1)
                BondsScenarios.Clear();
            else if (type == 2)
                EventScenarios.Clear();
            else
                Debug.LogError("type is 0 or 1 or 2");
        }
        /// <summary>
        /// Loadしているリソースを解除
        /// </summary>
        public void Clear()
        {
            // Emptying the banner cache means the next SetData reloads every banner from disk.
            ResourceManager.Banneres.Clear();
            Clear(0);
            Clear(1);
            Clear(2);
        }
        public void Delete()
        {
            
        }
        /// <summary>
        /// Resets the banner cache before filling, so BannerIsAvailable only counts banners loaded
        /// for this data.
        /// </summary>
        public IEnumerator Set(JSONNode data)
        {
            ResourceManager.Banneres.Clear();
            yield return StartCoroutine(SetData(data));
        }
        private IEnumerator SetData(JSONNode data)
        {
            // Stops only when all three arrays are absent; if any one exists the loops below still
            // run over all three keys.
            if (data["main"] == null && data["bonds"] == null && data["event"] == null)
                yield break;

            // Entries are appended, not replacing earlier ones, so Clear must run first to avoid
            // duplicates.
            for (int i = 0; i < data["main"].Count; i++)
            {
                ScenarioInfo Info = new ScenarioInfo();
                Info.Id = data["main"][i]["id"].AsInt;
                Info.Title = (string)data["main"][i]["title"];
                Info.TitleJpn = (string)data["main"][i]["titleJpn"];
                Info.Type = data["main"][i]["type"].AsInt;
                Info.Popular = data["main"][i]["popular"].AsInt;
                Info.Intimacy = data["main"][i]["intimacy"].AsInt;
                Info.FileName = (string)data["main"][i]["fileName"];
                // Started without waiting, so banner loads for all entries run alongside the
                // parsing; the wait loop below gathers them.
                StartCoroutine(setBanner(Info.FileName));
                Info.GalleryCharacter = (string)data["main"][i]["galleryCharacter"];
                Info.BackgroundFile = (string)data["main"][i]["backgroundFile"];
                Info.GalleryCount = data["main"][i]["galleryCount"].AsInt;
                Info.DeliveryTime = (string)data["main"][i]["deliveryTime"];
                Info.IsNew = data["main"][i]["isNew"].AsInt;
                Info.Summary = (string)data["main"][i]["summary"];
                MainScenarios.Add(Info);
            }
            Debug.Log("bonds count: " + data["bonds"].Count);
            for (int i = 0; i < data["bonds"].Count; i++)
            {
                ScenarioInfo Info = new ScenarioInfo();
                Info.Id = data["bonds"][i]["id"].AsInt;
                Info.Title = (string)data["bonds"][i]["title"];
                Info.TitleJpn = (string)data["bonds"][i]["titleJpn"];
                Info.Type = data["bonds"][i]["type"].AsInt;
                Info.Popular = data["bonds"][i]["popular"].AsInt;
                Info.Intimacy = data["bonds"][i]["intimacy"].AsInt;
                Info.FileName = (string)data["bonds"][i]["fileName"];
                Debug.Log("baner = " + Info.FileName);
                StartCoroutine(setBanner(Info.FileName));
                Info.GalleryCharacter = (string)data["bonds"][i]["galleryCharacter"];
                Info.BackgroundFile = (string)data["bonds"][i]["backgroundFile"];
                Info.GalleryCount = data["bonds"][i]["galleryCount"].AsInt;
                Info.DeliveryTime = (string)data["bonds"][i]["deliveryTime"];
                Info.IsNew = data["bonds"][i]["isNew"].AsInt;
                // Only bonds entries carry isOpen; main and event entries keep IsOpen at 0.
                Info.IsOpen = data["bonds"][i]["isOpen"].AsInt;
                Info.Summary = (string)data["bonds"][i]["summary"];
                BondsScenarios.Add(Info);
            }

            for (int i = 0; i < data["event"].Count; i++)
            {
                ScenarioInfo Info = new ScenarioInfo();
                Info.Id = data["event"][i]["id"].AsInt;
                Info.Title = (string)data["event"][i]["title"];
                Info.TitleJpn = (string)data["event"][i]["titleJpn"];
                Info.Type = data["event"][i]["type"].AsInt;
                Info.Popular = data["event"][i]["popular"].AsInt;
                Info.Intimacy = data["event"][i]["intimacy"].AsInt;
                Info.FileName = (string)data["event"][i]["fileName"];
                StartCoroutine(setBanner(Info.FileName));
                Info.GalleryCharacter = (string)data["event"][i]["galleryCharacter"];
                Info.BackgroundFile = (string)data["event"][i]["backgroundFile"];
                Info.GalleryCount = data["event"][i]["galleryCount"].AsInt;
                Info.DeliveryTime = (string)data["event"][i]["deliveryTime"];
                Info.IsNew = data["event"][i]["isNew"].AsInt;
                Info.Summary = (string)data["event"][i]["summary"];
                EventScenarios.Add(Info);
            }

            // Polls once per frame until every banner is cached or 0.5 seconds of frame time pass;
            // e.g. at 60 fps that is about 30 checks, and the coroutine ends after that even if
            // some banners are still missing.
            float timeoutTime = 0.5f;
            float elapsed = 0;
            while (elapsed < timeoutTime && !BannerIsAvailable(data))
            {
                yield return null;
                elapsed += Time.deltaTime;
            }
        }

        /// <summary>
        /// Loads one banner sprite from the asset bundle file of the same name under the game's
        /// cache path and stores it in ResourceManager.Banneres under that file name.
        /// </summary>
        IEnumerator setBanner(string file)
        {
            // A banner already cached is not loaded again, so entries sharing a file name load it
            // once.
            if (ResourceManager.Banneres.ContainsKey(file))
            {
                yield break;
            }
            using (WWW www = new WWW("file://" + multi.SceneDataManager.Instance.GameData.CachePath + file))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle != null)
                {
                    // The sprite inside the bundle is expected to be named after the file plus
                    // ".png".
                    ResourceManager.Banneres.Add(file, bundle.LoadAsset<Sprite>(string.Format("{0}.png",file)));
                    // Unload(false) releases the bundle but keeps the loaded sprite usable from
                    // the cache.
                    bundle.Unload(false);
                }
                else
                {
                    // On failure nothing is cached, so BannerIsAvailable stays false and SetData
                    // waits its full timeout.
                    Debug.LogError("ScenarioListManager: ");
                    print("Fail to Load: " + file);
                }
            }
        }

        /// <summary>
        /// True only when every fileName in all three arrays has a cached banner; the first missing
        /// one returns false.
        /// </summary>
        private bool BannerIsAvailable(JSONNode data)
        {
            for (int i = 0; i < data["main"].Count; i++)
            {
                if (!ResourceManager.Banneres.ContainsKey((string)data["main"][i]["fileName"]))
                {
                    return false;
                }
            }
            for (int i = 0; i < data["bonds"].Count; i++)
            {
                if (!ResourceManager.Banneres.ContainsKey((string)data["bonds"][i]["fileName"]))
                {
                    return false;
                }
            }
            for (int i = 0; i < data["event"].Count; i++)
            {
                if (!ResourceManager.Banneres.ContainsKey((string)data["event"][i]["fileName"]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
