// Stand-in game server: the sub-story APIs (characters, scenarios of a character, stories of a scenario, start reading).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer.Apis
{
	public static class Story
	{
		// The player's sub-story progress: the stories read and the intimacy with each character.
		static JObject Progress(Request r)
		{
			JObject all = r.State.Data["storyPlayers"] as JObject;
			if (all == null) r.State.Data["storyPlayers"] = all = new JObject();
			JObject p = all[r.Uid] as JObject;
			if (p == null) all[r.Uid] = p = new JObject { { "read", new JArray() }, { "intimacy", new JObject() } };
			return p;
		}

		static bool IsRead(JObject progress, int storyId)
		{
			return ((JArray)progress["read"]).Any(t => (int)t == storyId);
		}

		static int Intimacy(JObject progress, int characterId)
		{
			return (int?)progress["intimacy"][characterId.ToString()] ?? 0;
		}

		static JArray Table(Request r, string key)
		{
			return r.State.Data[key] as JArray ?? new JArray();
		}

		static JObject Player(Request r)
		{
			return new JObject { { "evi", (int?)r.Player["evi"] ?? 0 }, { "eventPoint", (int?)r.Player["eventPoint"] ?? 0 } };
		}

		[Api("characterAPI")]
		public static JObject Characters(Request r)
		{
			JArray list = new JArray();
			foreach (JObject c in Table(r, "storyCharacters"))
			{
				list.Add(new JObject {
					{ "id", c["id"] }, { "systemName", c["systemName"] }, { "sort_order", c["sort_order"] },
					{ "storyStatus", c["storyStatus"] }, { "isNew", c["isNew"] },
				});
			}
			return new JObject { { "character", list } };
		}

		[Api("scenarioAPI")]
		public static JObject Scenarios(Request r)
		{
			int characterId = r.ParamInt("characterId");
			JObject progress = Progress(r);
			int intimacy = Intimacy(progress, characterId);
			JArray[] lists = { new JArray(), new JArray(), new JArray() };
			foreach (JObject s in Table(r, "storyScenarios").Where(s => (int)s["characterId"] == characterId))
			{
				int id = (int)s["id"];
				int type = (int)s["type"];
				JObject o = new JObject {
					{ "id", id }, { "type", type }, { "title", s["title"] }, { "titleJpn", s["titleJpn"] }, { "popular", s["popular"] },
					{ "intimacy", intimacy }, { "fileName", s["fileName"] }, { "galleryCharacter", s["galleryCharacter"] },
					{ "backgroundFile", s["backgroundFile"] }, { "galleryCount", s["galleryCount"] }, { "deliveryTime", s["deliveryTime"] },
					{ "isNew", s["isNew"] }, { "summary", s["summary"] },
				};
				// 絆シナリオは親密度が足りると開く
				if (type == 1) o["isOpen"] = intimacy >= ((int?)s["needIntimacy"] ?? 0) ? 1 : 0;
				lists[type].Add(o);
			}
			return new JObject { { "scenario", new JObject { { "main", lists[0] }, { "bonds", lists[1] }, { "event", lists[2] } } } };
		}

		[Api("storyAPI")]
		public static JObject Stories(Request r)
		{
			int scenarioId = r.ParamInt("scenarioId");
			JObject progress = Progress(r);
			JObject costFiles = r.State.Data["storyCostFiles"] as JObject ?? new JObject();
			JArray list = new JArray();
			JObject[] stories = Table(r, "storyStories").Cast<JObject>().Where(s => (int)s["scenarioId"] == scenarioId).OrderBy(s => (int)s["no"]).ToArray();
			int intimacy = Intimacy(progress, (int?)Table(r, "storyScenarios").FirstOrDefault(c => (int)c["id"] == scenarioId)?["characterId"] ?? 0);
			foreach (JObject s in stories)
			{
				int id = (int)s["id"];
				bool read = IsRead(progress, id);
				// 未読で開いているものだけ isNew 1 (前の通常話をすべて読み、親密度が足りる); ほかはゲームが鍵を掛ける
				bool open = stories.TakeWhile(e => e != s).All(e => (int)e["type"] >= 2 && (int)e["type"] <= 3 || IsRead(progress, (int)e["id"]))
					&& intimacy >= ((int?)s["intimacy"] ?? 0);
				string costType = ((int?)s["cost_type"] ?? 1).ToString();
				JObject o = new JObject {
					{ "id", id }, { "no", s["no"] }, { "type", s["type"] }, { "cost", s["cost"] }, { "cost_type", s["cost_type"] ?? 1 },
					{ "isRead", read ? 1 : 0 }, { "isNew", !read && open ? 1 : 0 }, { "isStill", s["isStill"] }, { "intimacy", s["intimacy"] },
					{ "cost_file_name", (string)costFiles[costType]?["file"] ?? "cost_evi" },
					{ "cost_file_name_jp", (string)costFiles[costType]?["jp"] ?? "エビ" },
					{ "startFile", s["startFile"] }, { "show_flag", s["show_flag"] },
				};
				if (s["stillFile"] != null) o["stillFile"] = s["stillFile"];
				list.Add(o);
			}
			return new JObject { { "story", list }, { "player", Player(r) }, { "review", 0 } };
		}

		// 読み始め: 未読ならコスト (cost_type 1: エビ, 2: イベントポイント) を払い、既読にする
		[Api("storyStartReadingAPI")]
		public static JObject StartReading(Request r)
		{
			int scenarioId = r.ParamInt("scenarioId");
			int storyId = r.ParamInt("storyId");
			JObject story = Table(r, "storyStories").OfType<JObject>().FirstOrDefault(s => (int)s["id"] == storyId && (int)s["scenarioId"] == scenarioId);
			if (story == null) throw new ApiException(ApiStatus.アイテム不足, "story not found");
			JObject progress = Progress(r);
			if (!IsRead(progress, storyId))
			{
				int cost = (int?)story["cost"] ?? 0;
				string wallet = ((int?)story["cost_type"] ?? 1) == 2 ? "eventPoint" : "evi";
				int have = (int?)r.Player[wallet] ?? 0;
				if (have < cost) throw new ApiException(ApiStatus.エビ不足, wallet + " short");
				r.Player[wallet] = have - cost;
				((JArray)progress["read"]).Add(storyId);
			}
			return new JObject { { "player", Player(r) } };
		}
	}
}
