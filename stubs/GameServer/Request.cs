// Stand-in game server: one API request as the handlers see it.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Request
	{
		public string Api;
		public string Uid;
		// The posted form fields (uid, params, ...).
		public Dictionary<string, string> Form = new Dictionary<string, string>();
		// `params` parsed; an empty object when it was missing, not JSON, or not an object (e.g. "").
		public JObject Params = new JObject();
		// The `header` request header as an int (0 when absent).
		public int Header;
		// The player of Uid (null for an API marked AllowUnknownUser when the uid is unknown).
		public JObject Player;
		public State State;
		public DateTime Now;

		public int ParamInt(string key, int fallback = 0)
		{
			JToken t = Params[key];
			if (t == null || t.Type == JTokenType.Null) return fallback;
			try { return (int)t; } catch (Exception) { return fallback; }
		}

		public string ParamString(string key, string fallback = null)
		{
			JToken t = Params[key];
			if (t == null || t.Type == JTokenType.Null) return fallback;
			return (string)t;
		}
	}

	// Marks a static method `JObject Name(Request r)` as the handler of an API; Server finds them all at start.
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ApiAttribute : Attribute
	{
		public string Name;
		// True for APIs that answer without a known player (e.g. a first registration).
		public bool AllowUnknownUser;

		public ApiAttribute(string name)
		{
			Name = name;
		}
	}
}
