/*
 * Fetches a player's sub-story characters and per-character scenario lists from the server and
 * copies them into the serialized CharactersData and ScenariosData containers. LoadCharacters
 * posts the player uid to "characterAPI", and onFinishLoadCharacters appends one CharacterData per
 * returned entry. LoadScenarios posts the uid plus a characterId to "scenarioAPI".
 * coSetScenariosData then fills the main, bonds and event lists in that order, and for each main
 * entry it loads a banner sprite from the local asset-bundle cache. Both loads share callback_,
 * which is invoked once parsing ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using torretroLib;
using System;
using SimpleJSON;
using multi;
using LitJson;

namespace SubStorySelectScene
{
    public class SubStoryDownLoadManager : torretroLib.SingletonMonoBehaviour<SubStoryDownLoadManager>
    {
        [SerializeField] private CharactersData charactersData_;
        [SerializeField] private ScenariosData scenariosData_;

        /// <summary>
        /// Character whose scenario lists are being filled. The parse coroutines read this field
        /// each time they add an entry, so a newer LoadScenarios call that changes it also changes
        /// where later entries go.
        /// </summary>
        private int tempCharacterId_;
        private int tempScenarioId_;
        /// <summary>
        /// Completion callback of the latest Load call. Whichever request finishes invokes the
        /// value stored at that moment.
        /// </summary>
        private UnityEngine.Events.UnityAction callback_;

        #region キャラクターデータ読み込み

        /// <summary>
        /// Characters count as loaded once the list holds any entry, so one successful load turns
        /// every later LoadCharacters call into a no-op.
        /// </summary>
        private bool isCharactersLoaded()
        {
            return 0 != this.charactersData_.Characters.Count;
        }

        public void LoadCharacters( UnityEngine.Events.UnityAction callback)
        {
            // Returns before storing callback, so on a repeat call the given callback is not
            // invoked.
            if (isCharactersLoaded()) { return; }

            this.callback_ = callback;

            // 通信用パラメータ設定
            WWWForm postParam = new WWWForm();
            JsonData param = new JsonData();
            param = string.Empty;

            // データセット
            postParam.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);
            postParam.AddField("params", param.ToJson());

            //API呼び出し.結果はSubStoryDownLoqdManager : onFinishLoadCharacters()へ
            StartCoroutine(NetworkManager.Post((JSONNode node) => onFinishLoadCharacters(node), postParam, "characterAPI"));
        }

        //返却されたデータをクラスにセットする
        private void onFinishLoadCharacters(JSONNode node)
        {
            // Expects an array under "character" whose elements supply id, systemName and
            // storyStatus; a response with three elements adds three CharacterData entries.
            JSONNode characterNode = node["character"];

            int charactersNum = characterNode.Count;

            for (int i = 0; i < charactersNum; i++)
            {
                int id = characterNode[i]["id"].AsInt;
                string name = characterNode[i]["systemName"];
                int type = characterNode[i]["storyStatus"].AsInt;

                // Appends rather than replaces, so it relies on the early return in LoadCharacters
                // to keep the list from being filled twice.
                charactersData_.Characters.Add( new CharacterData(id, name, type));
            }

            // The list is complete here, so the callback can read charactersData_.Characters.
            callback_();
        }
        #endregion


        #region シナリオデータ読み込み
        public void LoadScenarios(int characterId, UnityEngine.Events.UnityAction callback)
        {
            this.callback_ = callback;

            WWWForm postParam = new WWWForm();
            JsonData param = new JsonData();

            tempCharacterId_ = characterId;
            param["characterId"]   = tempCharacterId_;

            // Replaces any earlier ScenarioData for this character before the request is sent, so
            // the old lists are gone even while the response is pending. The three parse
            // coroutines append into this new object.
            scenariosData_.Scenarios_[tempCharacterId_] = new ScenarioData();

            postParam.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);
            postParam.AddField("params", param.ToJson());

            // The lambda only forwards the response. Parsing runs as a coroutine because the main
            // list waits on banner loads.
            StartCoroutine(NetworkManager.Post((JSONNode node) => onFinishLoadScenarios(node), postParam, "scenarioAPI"));
        }


        private void onFinishLoadScenarios(JSONNode node)
        {
            StartCoroutine(coSetScenariosData(node));
        }

        // 全てのシナリオデータをスコアのScenariosDataに渡している
        private IEnumerator coSetScenariosData(JSONNode node)
        {
            // The sections are parsed one after another, so callback_ fires only after every main
            // banner load has finished and the bonds and event lists are complete.
            yield return StartCoroutine(coSetMainScenariosData(node["scenario"]["main"]));
            yield return StartCoroutine(coSetBondsScenariosData(node["scenario"]["bonds"]));
            yield return StartCoroutine(coSetEventScenariosData(node["scenario"]["event"]));

            callback_();
        }

        /// <summary>
        /// Clears the shared banner store before refilling it, so it holds banners for only the
        /// character loaded most recently.
        /// </summary>
        private IEnumerator coSetMainScenariosData(JSONNode mainScenariosNode)
        {
            int mainScenariosNum = mainScenariosNode.Count;
            ResourceManager.Banneres.Clear();


            for (int i = 0; i < mainScenariosNum; ++i)
            {
                ScenarioInfo info = new ScenarioInfo();

                info.Id                 = mainScenariosNode[i]["id"].AsInt;
                info.Title              = mainScenariosNode[i]["title"];
                info.TitleJpn           = mainScenariosNode[i]["titleJpn"];
                info.Type               = mainScenariosNode[i]["type"].AsInt;
                info.Popular            = mainScenariosNode[i]["popular"].AsInt;
                info.Intimacy           = mainScenariosNode[i]["intimacy"].AsInt;
                info.FileName           = mainScenariosNode[i]["fileName"];

                Debug.Log("infoFile = " + info.FileName);

                // Waits for the banner bundle before reading the remaining fields. The entry is
                // added whether or not the banner loaded.
                yield return StartCoroutine(setBanner(info.FileName));
                info.GalleryCharacter   = mainScenariosNode[i]["galleryCharacter"];

                info.BackgroundFile     = mainScenariosNode[i]["backgroundFile"];

                info.GalleryCount       = mainScenariosNode[i]["galleryCount"].AsInt;

                info.DeliveryTime           = mainScenariosNode[i]["deliveryTime"];
                info.IsNew                  = mainScenariosNode[i]["isNew"].AsInt;
                info.Summary                = mainScenariosNode[i]["summary"];

                scenariosData_.Scenarios_[tempCharacterId_].MainScenarios_.Add(info);
            }
        }


        //画像切り替えのコルーチン
        private IEnumerator setBanner(string file)
        {
            // Builds a file URL from the cache directory and the bare file name. The bundle must
            // contain a sprite asset named after the file plus ".png".
            using (var www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
            {
                yield return www;
                AssetBundle bundle = www.assetBundle;

                if (bundle != null)
                {
                    ResourceManager.Banneres.Add(file, bundle.LoadAsset<Sprite>(string.Format("{0}.png", file)));
                    // Unload(false) releases the bundle but keeps the sprite just loaded, which
                    // stays referenced in the banner store.
                    bundle.Unload(false);
                }
                else
                {
                    // On failure no banner is stored for this file, but the caller still records
                    // the scenario.
                    Debug.LogError("SubStoryDownLoadManager: ");
                    print("Fail to Load: " + file);
                }
            }
        }

        //絆Scenario
        private IEnumerator coSetBondsScenariosData(JSONNode bondsScenariosNode)
        {
            // Reads the same fields as the main list, but loads no banner.
            int mainScenariosNum = bondsScenariosNode.Count;

            for (int i = 0; i < mainScenariosNum; ++i)
            {
                ScenarioInfo info = new ScenarioInfo();

                info.Id                 = bondsScenariosNode[i]["id"].AsInt;
                info.Title              = bondsScenariosNode[i]["title"];
                info.TitleJpn           = bondsScenariosNode[i]["titleJpn"];
                info.Type               = bondsScenariosNode[i]["type"].AsInt;
                info.Popular            = bondsScenariosNode[i]["popular"].AsInt;
                info.Intimacy           = bondsScenariosNode[i]["intimacy"].AsInt;
                info.FileName           = bondsScenariosNode[i]["fileName"];
                Debug.Log("infoFile = " + info.FileName);

                // Yields one frame per entry, so a long list is spread over several frames.
                yield return 0;

                info.GalleryCharacter   = bondsScenariosNode[i]["galleryCharacter"];
                info.BackgroundFile     = bondsScenariosNode[i]["backgroundFile"];

                info.GalleryCount       = bondsScenariosNode[i]["galleryCount"].AsInt;

                info.DeliveryTime           = bondsScenariosNode[i]["deliveryTime"];
                info.IsNew                  = bondsScenariosNode[i]["isNew"].AsInt;
                info.Summary                = bondsScenariosNode[i]["summary"];

                scenariosData_.Scenarios_[tempCharacterId_].BondsScenarios_.Add(info);
            }
        }

        //イベントシナリオ
        private IEnumerator coSetEventScenariosData(JSONNode eventScenariosNode)
        {
            int mainScenariosNum = eventScenariosNode.Count;

            for (int i = 0; i < mainScenariosNum; ++i)
            {
                ScenarioInfo info = new ScenarioInfo();

                info.Id                 = eventScenariosNode[i]["id"].AsInt;
                info.Title              = eventScenariosNode[i]["title"];
                info.TitleJpn           = eventScenariosNode[i]["titleJpn"];
                info.Type               = eventScenariosNode[i]["type"].AsInt;
                info.Popular            = eventScenariosNode[i]["popular"].AsInt;
                info.Intimacy           = eventScenariosNode[i]["intimacy"].AsInt;
                info.FileName           = eventScenariosNode[i]["fileName"];
                Debug.Log("infoFile = " + info.FileName);


                // Same one-frame pause per entry as in the bonds list.
                yield return 0;
                info.GalleryCharacter   = eventScenariosNode[i]["galleryCharacter"];
                info.BackgroundFile     = eventScenariosNode[i]["backgroundFile"];

                info.GalleryCount       = eventScenariosNode[i]["galleryCount"].AsInt;

                info.DeliveryTime           = eventScenariosNode[i]["deliveryTime"];
                info.IsNew                  = eventScenariosNode[i]["isNew"].AsInt;
                info.Summary                = eventScenariosNode[i]["summary"];

                scenariosData_.Scenarios_[tempCharacterId_].EventScenarios_.Add(info);
            }
        }
        #endregion


        public void LoadStories()
        {
        }

        public void CasheStills(string fileName)
        {
        }
    }
}
