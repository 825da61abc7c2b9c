using System;
using System.Collections.Generic;
using System.IO;
using GameScene.Manager;
using Newtonsoft.Json.Linq;
using multi;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts the game as a fresh install: an empty data folder, the engine reset, the start's Setup.</summary>
	public abstract class GameTest : IDisposable
	{
		/// <summary>A loopback port where nothing listens.</summary>
		protected const string NoServer = "http://127.0.0.1:9/";

		/// <summary>
		/// A fresh folder per test under the temp path, so no test sees another's saves; Dispose
		/// deletes it.
		/// </summary>
		protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		protected readonly List<string> Log = new List<string>();
		protected GameServer.Server Server;
		private bool downloaded;

		protected GameTest()
		{
			// Engine output is dropped, but every logged line still reaches Log through Logged.
			Engine.Out = TextWriter.Null;
			// Unsubscribed in Dispose. After a download, Dispose checks Log for load failures.
			Engine.Logged += Log.Add;
			Restart(NoServer);
		}

		/// <summary>A restart of the app: the engine is reset (unsaved PlayerPrefs are lost) and the start runs again.</summary>
		protected void Restart(string serverUrl = null)
		{
			// An explicit URL wins, then the running server, then NoServer. So Restart() with no
			// argument follows whatever StartServer last started.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl ?? (Server != null ? Server.Url : NoServer));
			Engine.SetDataFolder(DataDir);
			Engine.Reset();
			UnityEngine.Random.InitState(1);    // the same boards and draws on each start, not where the last test's draws left them
			Boot.GameStart.Setup();
		}

		/// <summary>Starts the stand-in server in-process and restarts the game against it.</summary>
		protected void StartServer()
		{
			Server = GameServer.Server.Start();
			// Server output is off by default; a test can assign its own writer to capture what is
			// posted.
			Server.Log = null;
			Restart(Server.Url);
		}

		/// <summary>A first launch (no uid) against the in-process server: Splash, then DLSplash downloads its bundles into the cache.</summary>
		protected void FirstLaunch()
		{
			StartServer();
			Engine.LoadScene("Splash");
			// Up to 60 seconds for the downloader to exist and report finished; the first launch
			// downloads every bundle.
			Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<LoadAsset.BundleFileManager>() != null && Object.FindObjectOfType<LoadAsset.BundleFileManager>().isFinished, 60f));
			// Only after a download does Dispose treat load-failure lines in Log as a failure.
			downloaded = true;
		}

		/// <summary>Enters puzzle stage `stage` as the map does (puzzleStartAPI, then Game) as player uid; `party`, posted with partyAPI, replaces its first party.</summary>
		protected void LoadStage(int stage, string uid, int tutorial, params int[] party)
		{
			// Each stage entry gets a newly started server rather than the state a previous call
			// changed.
			if (Server != null) Server.Stop();
			StartServer();
			if (party.Length > 0)    // posted as the party select posts it
			{
				// The party is edited on a copy, so the server's state changes only through
				// partyAPI, as when the game posts it.
				JArray parties = (JArray)Server.State.Data["parties"][uid].DeepClone();
				// The first id is the leader. For party {3, 7}: uuid 3 has isLeader 1, uuid 7 has
				// 0. A repeat of the first id is also marked leader.
				parties[0]["member"] = new JArray(Array.ConvertAll(party, c => new JObject { { "uuid", c }, { "isLeader", c == party[0] ? 1 : 0 } }));
				Post("partyAPI", uid, new JObject { { "party", parties } });
			}
			PlayerPrefs.SetString("uid", uid);
			PlayerPrefs.SetInt("istutorial", tutorial);
			// Saved before Restart: the reset drops unsaved PlayerPrefs, and the start reads uid
			// and istutorial.
			PlayerPrefs.Save();
			Restart();
			SceneDataManager.Instance.StageData.stageID = stage;
			GameManager.GameStartFlag = false;    // a static the last test's scene left set
			Engine.LoadScene("Game");
		}

		/// <summary>Posts an API to the server as the game posts it (uid, params JSON); it must answer status 0.</summary>
		protected void Post(string api, string uid, JObject param)
		{
			// Only the params JSON is escaped, so uid must hold no '&' or '='. For uid0001 the
			// body starts "uid=uid0001&params=%7B".
			string form = "uid=" + uid + "&params=" + Uri.EscapeDataString(param.ToString());
			using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
				Assert.Contains("\"status\":0", http.PostAsync(Server.Url + api, new System.Net.Http.StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result.Replace(" ", ""));
		}

		protected static T Find<T>(string name) where T : Component
		{
			GameObject go = Engine.FindActive(name);
			// Null when nothing active has that name.
			return go == null ? null : go.GetComponent<T>();
		}

		protected static bool Active(string name)
		{
			return Engine.FindActive(name) != null;
		}

		public void Dispose()
		{
			Engine.Logged -= Log.Add;
			if (Server != null) Server.Stop();
			Engine.Reset();
			// An IOException from a folder still in use must not fail the test at disposal.
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
			// once the bundles are downloaded, a name the code loads and the server does not serve fails the test that reaches it
			if (downloaded) Assert.DoesNotContain(Log, l => l.Contains("Fail to Load") || l.Contains("File to Load"));
		}
	}
}
