// Stand-in game server: the in-memory state, seeded from a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class State
	{
		public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

		// Lock this while reading or changing the state from outside a handler (handlers already run under it).
		public readonly object Sync = new object();

		// The whole seed as a mutable JSON tree; "players" and "maintenance" are read out into the members below,
		// everything else (cards, parties, stages, gacha pools, shop, presents, stories...) stays here for the APIs.
		public JObject Data = new JObject();

		// Players by uid; each is the seed's JSON object (uid, firstName, lastName, name, crystal, evi, heart...).
		public Dictionary<string, JObject> Players = new Dictionary<string, JObject>();

		// While true every API answers status 100 (メンテナンス中).
		public bool Maintenance;

		// The clock the APIs use (tests may replace it).
		public Func<DateTime> Clock = () => DateTime.Now;

		public DateTime Now { get { return Clock(); } }

		public JObject Player(string uid)
		{
			JObject p;
			if (uid != null && Players.TryGetValue(uid, out p)) return p;
			return null;
		}

		public JObject AddPlayer(JObject player)
		{
			Players[(string)player["uid"]] = player;
			return player;
		}

		// The seed file, with every seed/*.json beside it merged in (one file an area, each adding its own top-level keys).
		public static State Load(string seedPath)
		{
			JObject root = JObject.Parse(File.ReadAllText(seedPath));
			string dir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedPath)), "seed");
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir, "*.json");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files) root.Merge(JObject.Parse(File.ReadAllText(f)));
			}
			return FromJson(root.ToString());
		}

		public static State FromJson(string json)
		{
			State s = new State();
			JObject root = JObject.Parse(json);
			JToken players = root["players"];
			if (players != null)
			{
				foreach (JToken p in players)
				{
					if (p is JObject) s.AddPlayer((JObject)p);
				}
				root.Remove("players");
			}
			JToken m = root["maintenance"];
			if (m != null)
			{
				s.Maintenance = m.Type == JTokenType.Boolean ? (bool)m : (m.Type == JTokenType.Integer && (long)m != 0);
				root.Remove("maintenance");
			}
			s.Data = root;
			return s;
		}

		public static string FormatTime(DateTime t)
		{
			return t.ToString(TimeFormat, CultureInfo.InvariantCulture);
		}

		public static DateTime ParseTime(string text, DateTime fallback)
		{
			DateTime t;
			if (text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) return t;
			return fallback;
		}
	}
}
