// Stand-in game server: the map and party APIs (maps with the player's progress, block release, puzzle start,
// parties, home character, event ranking). State: Data["cards"][uid], Data["parties"][uid], Data["maps"][mapId],
// Data["mapProgress"][uid][mapId] = {stages: {stageId: {star, hiScore}}, blocks: [released block ids]},
// Data["eventRanking"][mapId] = {players: [{uid, playerName, icon, eventPoint}], bonus: [...]}.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer.Apis
{
	public static class Map
	{
		static JObject PerUid(Request r, string key)
		{
			JObject all = r.State.Data[key] as JObject;
			if (all == null) r.State.Data[key] = all = new JObject();
			return all;
		}

		public static JArray Cards(Request r)
		{
			JObject all = PerUid(r, "cards");
			JArray cards = all[r.Uid] as JArray;
			if (cards == null) all[r.Uid] = cards = new JArray();
			return cards;
		}

		public static JArray Parties(Request r)
		{
			JObject all = PerUid(r, "parties");
			JArray parties = all[r.Uid] as JArray;
			if (parties == null) all[r.Uid] = parties = new JArray();
			return parties;
		}

		static JObject MapDef(Request r, int mapId)
		{
			JObject maps = r.State.Data["maps"] as JObject;
			JObject map = maps == null ? null : maps[mapId.ToString()] as JObject;
			if (map == null) throw new ApiException(ApiStatus.イベント開催中ではない, "no such map: " + mapId);
			return map;
		}

		public static JObject Progress(Request r, int mapId)
		{
			JObject mine = PerUid(r, "mapProgress")[r.Uid] as JObject;
			if (mine == null) PerUid(r, "mapProgress")[r.Uid] = mine = new JObject();
			JObject p = mine[mapId.ToString()] as JObject;
			if (p == null) mine[mapId.ToString()] = p = new JObject { { "stages", new JObject() }, { "blocks", new JArray() } };
			return p;
		}

		static bool Released(JObject progress, int blockId)
		{
			return ((JArray)progress["blocks"]).Any(b => (int)b == blockId);
		}

		// The map as the player sees it: each stage with isClear, star and hiScore, each block with isRelease.
		static JObject PlayerMap(Request r, int mapId)
		{
			JObject map = (JObject)MapDef(r, mapId).DeepClone();
			JObject progress = Progress(r, mapId);
			JObject done = (JObject)progress["stages"];
			foreach (JObject s in map["stage"])
			{
				JObject p = done[(string)s["id"]] as JObject;
				s["isClear"] = p != null ? 1 : 0;
				s["star"] = p != null ? (int)p["star"] : 0;
				s["hiScore"] = p != null ? (int)p["hiScore"] : 0;
			}
			foreach (JObject b in map["block"])
			{
				b["isRelease"] = Released(progress, (int)b["id"]) ? 1 : 0;
			}
			return map;
		}

		[Api("mapAPI")]
		public static JObject MapData(Request r)
		{
			return new JObject { { "map", PlayerMap(r, r.ParamInt("mapId", 1)) } };
		}

		// A block opens with the map's stars (kept, not spent) or with crystals (spent); the stage before it must be cleared.
		[Api("blockReleaseAPI")]
		public static JObject BlockRelease(Request r)
		{
			int mapId = r.ParamInt("mapId", 1);
			int blockId = r.ParamInt("blockId");
			JObject map = PlayerMap(r, mapId);
			JArray blocks = (JArray)map["block"];
			int index = -1;
			for (int i = 0; i < blocks.Count; i++) if ((int)blocks[i]["id"] == blockId) index = i;
			if (index < 0) throw new ApiException(ApiStatus.アイテム不足, "no such block: " + blockId);
			JObject block = (JObject)blocks[index];
			if ((int)block["isRelease"] == 1) throw new ApiException(ApiStatus.重複エラー, "block already released: " + blockId);
			JObject[] checkpoints = map["stage"].Cast<JObject>().Where(s => (int)s["next_check_point"] == 1).ToArray();
			if (index >= checkpoints.Length || (int)checkpoints[index]["isClear"] == 0)
				throw new ApiException(ApiStatus.アイテム不足, "the stage before block " + blockId + " is not cleared");
			if (r.ParamInt("isCrystal") == 1)
			{
				int crystal = (int?)r.Player["crystal"] ?? 0;
				int need = (int)block["crystal"];
				if (crystal < need) throw new ApiException(ApiStatus.クリスタル不足, "crystal " + crystal + " < " + need);
				r.Player["crystal"] = crystal - need;
			}
			else
			{
				int stars = map["stage"].Sum(s => (int)s["star"]);
				if (stars < (int)block["star"]) throw new ApiException(ApiStatus.アイテム不足, "stars " + stars + " < " + block["star"]);
			}
			((JArray)Progress(r, mapId)["blocks"]).Add(blockId);
			return new JObject { { "player", new JObject { { "crystal", (int?)r.Player["crystal"] ?? 0 } } } };
		}

		// Spends the stage's hearts (after bringing them up to date) and hands the party's cards to the puzzle.
		// The stage of a map (params mapId, stageId) as the puzzle APIs price it: heart, continue cost, star scores, exp.
		public static JObject PuzzleStage(Request r)
		{
			int mapId = r.ParamInt("mapId", 1);
			int stageId = r.ParamInt("stageId");
			JObject stage = PlayerMap(r, mapId)["stage"].Cast<JObject>().FirstOrDefault(s => (int)s["id"] == stageId);
			if (stage == null) return null;
			return new JObject { { "mapId", mapId }, { "heart", stage["costHeart"] }, { "continueCrystal", stage["continue_crystal"] },
				{ "continueMove", stage["restart_turn"] }, { "starScore", stage["starScore"] }, { "exp", stage["expRate"] } };
		}

		[Api("partyListAPI")]
		public static JObject PartyList(Request r)
		{
			return new JObject {
				{ "party", Parties(r).DeepClone() },
				{ "cardList", Cards(r).DeepClone() },
				{ "homeCharacter", new JObject { { "id", HomeCard(r) }, { "name", r.Player["homeCharacterName"] } } },
			};
		}

		// The card id of the home character (the player's card with homeCharacterName), or the first card.
		static int HomeCard(Request r)
		{
			JObject card = Cards(r).Cast<JObject>().FirstOrDefault(c => (string)c["systemName"] == (string)r.Player["homeCharacterName"]) ?? Cards(r).FirstOrDefault() as JObject;
			return card == null ? 0 : (int)card["id"];
		}

		// Stores the three parties: four owned cards each (by card id), no card twice in a party.
		[Api("partyAPI")]
		public static JObject Party(Request r)
		{
			JArray parties = r.Params["party"] as JArray;
			if (parties == null || parties.Count != 3) throw new ApiException(ApiStatus.アイテム不足, "three parties expected");
			HashSet<int> owned = new HashSet<int>(Cards(r).Select(c => (int)c["id"]));
			JArray stored = new JArray();
			foreach (JToken p in parties)
			{
				JArray members = p["member"] as JArray;
				if (members == null || members.Count != 4) throw new ApiException(ApiStatus.アイテム不足, "four members expected");
				HashSet<int> seen = new HashSet<int>();
				JArray m = new JArray();
				foreach (JToken member in members)
				{
					int id = (int)member["uuid"];
					if (!owned.Contains(id)) throw new ApiException(ApiStatus.アイテム不足, "no such card: " + id);
					if (!seen.Add(id)) throw new ApiException(ApiStatus.重複エラー, "card twice in a party: " + id);
					m.Add(new JObject { { "uuid", id }, { "isLeader", (int?)member["isLeader"] ?? 0 } });
				}
				stored.Add(new JObject { { "no", (int?)p["no"] ?? stored.Count + 1 }, { "member", m } });
			}
			PerUid(r, "parties")[r.Uid] = stored;
			return new JObject();
		}

		// The home character: one of the player's cards, kept as homeAPI's homeCharacterName / homeCharacterId.
		[Api("homeCharacterAPI")]
		public static JObject HomeCharacter(Request r)
		{
			string name = r.ParamString("characterCardName");
			JObject card = Cards(r).Cast<JObject>().FirstOrDefault(c => (string)c["systemName"] == name);
			if (card == null) throw new ApiException(ApiStatus.アイテム不足, "no such card: " + name);
			r.Player["homeCharacterName"] = name;
			r.Player["homeCharacterId"] = r.ParamInt("characterId", (int)card["characterId"]);
			return new JObject();
		}

		// The event's ranking by event points: the top ten, and the player's own row.
		[Api("eventRankingAPI")]
		public static JObject EventRanking(Request r)
		{
			int mapId = r.ParamInt("mapId");
			JObject ev = (r.State.Data["eventRanking"] as JObject)?[mapId.ToString()] as JObject;
			if (ev == null) throw new ApiException(ApiStatus.イベント開催中ではない, "no ranking for map " + mapId);
			List<JObject> rows = ev["players"].Cast<JObject>().Where(p => (string)p["uid"] != r.Uid).Select(p => (JObject)p.DeepClone()).ToList();
			JObject leader = Parties(r).Count > 0 ? (JObject)Parties(r)[0]["member"][0] : null;
			rows.Add(new JObject { { "uid", r.Uid }, { "playerName", r.Player["name"] }, { "icon", leader != null ? (int)leader["uuid"] : 0 }, { "eventPoint", (int?)r.Player["eventPoint"] ?? 0 } });
			rows = rows.OrderByDescending(p => (int)p["eventPoint"]).ToList();
			for (int i = 0; i < rows.Count; i++) rows[i]["rank"] = i + 1;
			return new JObject {
				{ "top", new JArray(rows.Take(10)) },
				{ "my", new JArray(rows.Where(p => (string)p["uid"] == r.Uid)) },
				{ "bonus", ev["bonus"] ?? new JArray() },
			};
		}
	}
}
