// Stand-in game server: the puzzle APIs (start, continue, game over, result), from seed/puzzle.json
// ("cards" and "parties": per uid the player's cards and parties, "puzzleStages": per stage id the continue cost,
// star scores, exp, first-clear crystals, evi and drops, over the map's stage row (mapAPI's heart cost...)); a clear is kept
// in the map's progress (Map.Progress: star and hiScore), where mapAPI reads it.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer.Apis
{
	public static class Puzzle
	{
		static JObject Stage(Request r)
		{
			JObject stage = Map.PuzzleStage(r), row = r.State.Data["puzzleStages"]?[r.ParamInt("stageId").ToString()] as JObject;
			if (stage == null) stage = row; else if (row != null) stage.Merge(row, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			if (stage == null) throw new ApiException(999, "no such stage: " + r.ParamInt("stageId"));
			return stage;
		}

		static JObject[] Cards(Request r)
		{
			JArray cards = r.State.Data["cards"]?[r.Uid] as JArray;
			return cards == null ? new JObject[0] : cards.Cast<JObject>().ToArray();
		}

		// The posted party (4 card ids: the game keys its cards and party members by the card's "id") as the player's
		// own cards; none posted: the player's first stored party.
		static JObject[] Party(Request r)
		{
			JObject[] cards = Cards(r);
			JArray uuids = r.Params["party"] as JArray;
			if (uuids == null || uuids.Count == 0)
				uuids = new JArray(((r.State.Data["parties"]?[r.Uid]?[0]?["member"] as JArray) ?? new JArray()).Select(m => m["uuid"]));
			if (uuids.Count == 0) throw new ApiException(999, "no party");
			return uuids.Select(u => cards.FirstOrDefault(c => (int)c["id"] == (int)u)
				?? throw new ApiException(999, "not your card: " + u)).ToArray();
		}

		static JObject Player(Request r)
		{
			JObject p = r.Player;
			return new JObject { { "heart", p["heart"] }, { "crystal", p["crystal"] }, { "evi", p["evi"] },
				{ "eventPoint", p["eventPoint"] }, { "star", p["star"] }, { "stageNow", p["stageNow"] } };
		}

		static JObject Clears(Request r)
		{
			return (JObject)Map.Progress(r, r.ParamInt("mapId", 1))["stages"];
		}

		[Api("puzzleStartAPI")]
		public static JObject Start(Request r)
		{
			JObject stage = Stage(r);
			JObject[] party = Party(r);
			Common.CureHeart(r.Player, r.Now);
			int cost = (int?)stage["heart"] ?? 1;
			if ((int)r.Player["heart"] < cost) throw new ApiException(ApiStatus.ハート不足, "heart");
			if ((int)r.Player["heart"] >= ((int?)r.Player["heartMax"] ?? 10)) r.Player["heartCureTime"] = State.FormatTime(r.Now);
			r.Player["heart"] = (int)r.Player["heart"] - cost;
			JToken clear = Clears(r)[r.ParamInt("stageId").ToString()];
			return new JObject { { "player", Player(r) }, { "party", new JArray(party.Select(c => (JObject)c.DeepClone())) },
				{ "isClear", clear == null ? 0 : 1 }, { "continueCrystal", stage["continueCrystal"] }, { "continueMove", stage["continueMove"] } };
		}

		[Api("puzzleContinueAPI")]
		public static JObject Continue(Request r)
		{
			Party(r);
			int cost = (int?)Stage(r)["continueCrystal"] ?? 1;
			if ((int)r.Player["crystal"] < cost) throw new ApiException(ApiStatus.コンティニュークリスタル不足, "crystal");
			r.Player["crystal"] = (int)r.Player["crystal"] - cost;
			return new JObject { { "player", Player(r) } };
		}

		[Api("puzzleGameOrverAPI")]
		public static JObject GameOver(Request r)
		{
			Stage(r);
			Party(r);
			JObject lost = (JObject)(r.State.Data["puzzleLost"] ?? (r.State.Data["puzzleLost"] = new JObject()));
			string key = r.Uid + ":" + r.ParamInt("stageId");
			lost[key] = ((int?)lost[key] ?? 0) + 1;
			return new JObject { { "player", Player(r) } };
		}

		[Api("puzzleResultAPI")]
		public static JObject Result(Request r)
		{
			JObject stage = Stage(r);
			JObject[] party = Party(r);
			int score = r.ParamInt("score");
			JArray starScore = (JArray)stage["starScore"];
			int star = starScore.Count(s => score >= (int)s);
			string id = r.ParamInt("stageId").ToString();
			JObject clears = Clears(r);
			JObject before = clears[id] as JObject;
			int oldStar = before == null ? 0 : (int)before["star"];
			int hiScore = before == null ? 0 : (int)before["hiScore"];
			int crystal = before == null ? ((int?)stage["firstCrystal"] ?? 0) : 0;
			clears[id] = new JObject { { "star", Math.Max(star, oldStar) }, { "hiScore", Math.Max(score, hiScore) } };
			r.Player["star"] = ((int?)r.Player["star"] ?? 0) + Math.Max(0, star - oldStar);
			r.Player["crystal"] = (int)r.Player["crystal"] + crystal;
			int evi = r.ParamInt("evi") + ((int?)stage["evi"] ?? 0);
			r.Player["evi"] = (int)r.Player["evi"] + evi;
			if (r.ParamInt("stageId") >= ((int?)r.Player["stageNow"] ?? 1)) r.Player["stageNow"] = r.ParamInt("stageId") + 1;

			// 経験値: the star's share of the stage's exp to each member; levels every 100 * level exp.
			int exp = (int)stage["exp"][Math.Max(star, 1) - 1];
			JArray partyResult = new JArray();
			foreach (JObject c in party)
			{
				int levelBefore = (int)c["level"];
				c["exp"] = (int)c["exp"] + exp;
				while ((int)c["level"] < (int)c["levelMax"] && (int)c["exp"] >= (int)c["expNext"])
				{
					c["level"] = (int)c["level"] + 1;
					c["expStart"] = c["expNext"];
					c["expNext"] = (int)c["expNext"] + 100 * (int)c["level"];
				}
				partyResult.Add(new JObject { { "uuid", c["id"] }, { "exp", exp }, { "levelUp", new JObject {
					{ "level_before", levelBefore }, { "level", c["level"] }, { "exp", c["exp"] },
					{ "expStart", c["expStart"] }, { "expNext", c["expNext"] } } } });
			}

			// ドロップ: cards (type 2) join the player's cards; evi (type 1) joins the evi.
			JArray drops = new JArray();
			foreach (JObject d in (JArray)stage["drops"] ?? new JArray())
			{
				JObject drop = (JObject)d.DeepClone();
				if ((int)d["type"] == 2) drop["id"] = AddCard(r, (int)d["id"]);
				if ((int)d["type"] == 1) r.Player["evi"] = (int)r.Player["evi"] + (int)d["count"];
				drops.Add(drop);
			}
			return new JObject {
				{ "result", new JObject { { "get_crystal", crystal }, { "star", oldStar }, { "starNow", Math.Max(star, oldStar) },
					{ "isHiScore", score > hiScore ? 1 : 0 }, { "party", partyResult }, { "dropItem", drops } } },
				{ "cardList", new JArray(Cards(r)) }, { "player", Player(r) } };
		}

		// A new card for the player, made after the drop's card (the first card when the player has none of it): its id is
		// the drop's when free, else the next free one; answers the new card's id.
		static int AddCard(Request r, int id)
		{
			JArray all = (JArray)r.State.Data["cards"][r.Uid];
			JObject model = (JObject)(all.FirstOrDefault(c => (int)c["id"] == id) ?? all.First).DeepClone();
			model["uuid"] = all.Max(c => (int)c["uuid"]) + 1;
			if (all.Any(c => (int)c["id"] == id)) id = all.Max(c => (int)c["id"]) + 1;
			model["id"] = id;
			model["level"] = 1; model["exp"] = 0; model["expStart"] = 0; model["expNext"] = 100;
			all.Add(model);
			return id;
		}
	}
}
