/*
 * Keeps the card list received as JSON in a dictionary keyed by each card's id. Init empties the
 * dictionary and rebuilds it, building one Card per array element, and each Card builds its
 * SubSkill and LeaderSkill from nested objects when they are present. The lookup and listing
 * methods only read that dictionary, so they see nothing until Init has run. A second Init
 * replaces the whole set rather than merging into it.
 */
using UnityEngine;
using System.Collections.Generic;
using DataManager;
using System;

namespace DataManager
{
	// カードデータ管理
    [CreateAssetMenu]
	public class CardDataManager : ScriptableObject
	{
        //カード情報
        private Dictionary<int, Card> card = new Dictionary<int, Card>();

		/// <summary>
        /// 初期化
		/// </summary>
		/// <param name="data">Data.</param>
        public void Init(SimpleJSON.JSONNode data)
		{
            // data is treated as a JSON array and Count is its element count, so an empty array
            // leaves the dictionary empty after the Clear below.
            int num = data.Count;

			// Clearing first makes Init a full replacement; without it, a second call would reach
			// Add with ids already present and throw.
			card.Clear();

            for (int i = 0; i < num; i++)
            {
                // The key is the card's "id" field, not "uuid", so two cards sharing an id cannot
                // both be held.
                int key = data[i]["id"].AsInt;

                // Dictionary.Add throws ArgumentException on a repeated id, which stops Init and
                // keeps only the cards read before it.
                card.Add(key,new Card(data[i]));
            }
		}
        /// <summary>
        /// 指定カード取得
        /// </summary>
        /// <returns>カードデータ</returns>
        /// <param name="id">Card ID</param>
        public Card GetCard(int id)
        {
            // The indexer throws KeyNotFoundException for an id that the last Init did not load;
            // there is no null fallback.
            return card[id];
        }
        
        /// <summary>
        /// カード情報全取得
        /// </summary>
        /// <returns>カード情報一覧</returns>
        public List<Card> GetCardAll()
        {
            // A new list is built on every call, so callers may change it without touching the
            // dictionary. Its order follows dictionary enumeration, not id order.
            List<Card> CardList = new List<Card>();

            //取得してきたカード情報を１つずつ追加していく
            foreach (KeyValuePair<int, Card> item in card)
            {
            CardList.Add(item.Value);
            }
        return CardList;
        }
        
        /// <summary>
        /// 現在の所持カード数取得
        /// </summary>
        /// <returns>所持カード数</returns>
        public int CurCardNum()
        {
            // Counts the distinct ids held, which equals the array length given to the last Init
            // when no id repeated.
            return card.Count;
        }
        
        /// <summary>
        /// 指定のカードシステムネーム取得
        /// </summary>
        /// <param name="id">Card ID</param>
        /// <returns>カード名</returns>
        public string GetSystemName(int id)
        {
            // Uses the same lookup as GetCard, so an unknown id throws instead of returning null
            // or an empty name.
            return card[id].SystemName;
        }
        
        /// <summary>
        /// 全てのカードシステムネーム取得
        /// </summary>
        /// <returns>全てのカード名</returns>
        public List<string> GetSystemNameAll()
        {
            // Walks the dictionary the way GetCardAll does, adding one name per held card to a
            // freshly built list.
            List<string> SystemNameList = new List<string>();

            //取得してきたカード情報から１つずつシステムネームを取得し入れていく
            foreach (KeyValuePair<int, Card> item in card)
            {
            SystemNameList.Add(item.Value.SystemName);
            }

            return SystemNameList;
        }

	}

    /// <summary>
    /// One card read from a JSON object. Every field is copied in the constructor, and nothing
    /// reads the JSON again afterwards.
    /// </summary>
    public class Card
    {
        public int Uuid;                //カードUUID
        public int Id;                  //カードID
        public DateTime CreatedTime;    //入手した日付
        public int affiliation;         //所属属性
        public string Name;             //カード名
        public string SystemName;       //カードシステムネーム
        public int CharacterID;         //キャラID
        public int StoryStatus;         //開放ストーリー数
        public int Rarity;              //レア度
        public int Level;               //カードレベル
        public int LevelMax;            //カードレベル上限
        public int Exp;                 //カード経験値
        public int ExpNext;             //次のレベルまでの必要経験値
        public int ExpStart;            //該当レベルの必要経験値
        public SubSkill SubSkill;       //サブスキル
        public LeaderSkill LeaderSkill; //リーダースキル
        public int OverLapCount;        //凸数
        public int CardScenarioLevel;   //カードシナリオ解放レベル
        public string CardScenariolTitle;   //カードシナリオタイトル
        public int VoiceScenarioLevel;  //ボイスシナリオ解放レベル
        public string VoiceScenarioTitle;   //ボイスシナリオタイトル

        /// <summary>
        /// カードデータ情報入力
        /// </summary>
        /// <param name="data">元のカードデータ</param>
        public Card (SimpleJSON.JSONNode data)
        {
            Uuid = data["uuid"].AsInt;
            Id = data["id"].AsInt;
            // DateTime.Parse uses the current culture and throws FormatException when the text
            // cannot be parsed, which also aborts the Init that is building this card.
            CreatedTime = DateTime.Parse(data["createdTime"]);
            affiliation = data["affiliation"].AsInt;
            Name = data["name"];
            SystemName = data["systemName"];
            CharacterID = data["characterId"].AsInt;
            StoryStatus = data["storyStatus"].AsInt;
            Rarity = data["rarity"].AsInt;
            Level = data["level"].AsInt;
            LevelMax = data["levelMax"].AsInt;
            Exp = data["exp"].AsInt;
            ExpNext = data["expNext"].AsInt;
            ExpStart = data["expStart"].AsInt;
            // A skill object is built only when AsObject is non-null; otherwise SubSkill and
            // LeaderSkill stay null, so readers must check before use.
            if(data["subSkill"].AsObject != null)
            {
                SubSkill = new SubSkill(data["subSkill"]);
            }
            if (data["leaderSkill"].AsObject != null)
            {
                LeaderSkill = new LeaderSkill(data["leaderSkill"]);
            }
            OverLapCount = data["overlapCount"].AsInt;
            // The last four keys are snake_case, unlike the camelCase keys above, and each must
            // match the JSON key exactly.
            CardScenarioLevel = data["card_scenario_level"].AsInt;
            CardScenariolTitle = data["card_scenario_title"];
            VoiceScenarioLevel = data["voice_scenario_level"].AsInt;
            VoiceScenarioTitle = data["voice_scenario_title"];
        }
    }
    
    /// <summary>
    /// Built only from a card's "subSkill" object. Unlike the numeric Id, gimmickID is kept as a
    /// string read from the "gimic_id" key.
    /// </summary>
    public class SubSkill
    {
        public int Id;         //ID
        public string Name;    //スキル名
        public string Desc;    //スキル詳細
        public int Level;      //スキルレベル
        public int type;        // 効果種類
        public int Value;      //効果値
        public int Recast;     //使用時のリキャスト
        public string Effect;
        public string icon;     //アイコン画像名
        public string gimmickID;    //発現ギミックのID

        /// <summary>
        /// サブスキルデータ情報入力
        /// </summary>
        /// <param name="data">元のサブスキルデータ</param>
        public SubSkill(SimpleJSON.JSONNode data)
        {
            Id = data["id"].AsInt;
            Name = data["name"];
            Desc = data["desc"];
            Level = data["level"].AsInt;
            type = data["type"].AsInt;
            Value = data["value"].AsInt;
            Recast = data["recast"].AsInt;
            icon = data["icon"];
            Effect = data["effect"];
            gimmickID = data["gimic_id"];
        }
    }

    /// <summary>
    /// Reads the same keys as SubSkill except for the gimmick id, and is held as Card.LeaderSkill.
    /// </summary>
    public class LeaderSkill
    {
        public int Id; //ID
        public string Name;    //スキル名
        public string Desc;    //スキル詳細
        public int Level;      //スキルレベル
        public int type;        // 効果種類
        public int Value;      //効果値
        public int Recast;     //使用時のリキャスト
        public string icon;    //アイコンの名前
        public string Effect;

        /// <summary>
        /// リーダースキルデータ情報入力
        /// </summary>
        /// <param name="data">元のリーダースキルデータ</param>
        public LeaderSkill(SimpleJSON.JSONNode data)
        {
            Id = data["id"].AsInt;
            Name = data["name"];
            Desc = data["desc"];
            Level = data["level"].AsInt;
            type = data["type"].AsInt;
            Value = data["value"].AsInt;
            Recast = data["recast"].AsInt;
            icon = data["icon"];
            Effect = data["effect"];
        }
    }

}
