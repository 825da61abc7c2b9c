/*
 * Drives NetworkManager.Post and checkError's routing against a running local server, no server at
 * all, and a socket that accepts connections but never answers. Post sends a form with the seed
 * uid and empty params and runs the call as a coroutine on SceneLoadManager. The callback stores
 * the returned JSON in answer, and the tests poll answer and the windows that open. A failed call
 * stays in APIBackUp under its API name until a retry succeeds, after which APIBackUp is empty.
 */
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
using UnityEngine;
using UnityEngine.StandIn;
using multi;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 10-12: server calls, API error routing, network errors and time-outs with their retry.</summary>
	public class NetworkTests : GameTest
	{
		/// <summary>
		/// Null until the callback runs; failed calls leave it null.
		/// </summary>
		JSONNode answer;

		void Post(string api)
		{
			WWWForm form = new WWWForm();
			form.AddField("uid", "uid0001");
			form.AddField("params", "{}");
			// Started on SceneLoadManager.Instance so the coroutine advances with the engine's
			// frames.
			SceneLoadManager.Instance.StartCoroutine(NetworkManager.Post(data => answer = data, form, api));
		}

		[Fact]
		public void ASuccessfulCallHandsTheJsonToTheCallbackBehindTheNowLoadingWindow()
		{
			StartServer();
			Post("cureHeartTimeAPI");
			Engine.Frames(2);
			Assert.True(Active("NowLoading"));
			Assert.True(Engine.RunUntil(() => answer != null, 10f));
			Assert.Equal(0, answer["status"].AsInt);
			Assert.Equal(10, answer["player"]["heart"].AsInt);
			Assert.Empty(NetworkManager.APIBackUp);
			Engine.Wait(0.5f);
			Assert.False(Active("NowLoading"));
		}

		[Fact]
		public void MaintenanceOpensTheMaintenanceWindow()
		{
			StartServer();
			Server.State.Maintenance = true;
			Post("cureHeartTimeAPI");
			Assert.True(Engine.RunUntil(() => answer != null, 10f));
			// A maintenance answer makes APIErrorCheck return false, and it opens the maintenance
			// window.
			Assert.False(SceneDataManager.Instance.checkError.APIErrorCheck(answer, SceneState.Home));
			Engine.Wait(0.5f);
			Assert.True(Active("mainteWin"));
		}

		[Fact]
		public void AShortageWithNoShopShowsTheErrorWindowWithItsText()
		{
			// Calls the routing straight with the heart-shortage code, with no server call, and
			// checks which window and text it opens.
			SceneDataManager.Instance.checkError.isAPIErrorCheck((int)APIErrorCode.ハート不足);
			Engine.Wait(0.5f);
			Assert.True(Active("ErrorWindow/win"));
			Assert.Equal("ハートが不足しています。", SceneDataManager.Instance.ErrorWindow.errorText.text);
		}

		[Fact]
		public void AnOtherStatusShowsTheApiWindowWhoseButtonLoadsTheNextScene()
		{
			StartServer();
			SceneDataManager.Instance.PlayerData.Uid = "uid0001";
			Engine.LoadScene("Map");
			Assert.True(Engine.RunUntil(() => Log.Contains("MapSceneManager: Map LoadFinish"), 10f));
			SceneDataManager.Instance.checkError.isAPIErrorCheck(999);
			Engine.Wait(0.5f);
			Assert.True(Active("apiWin"));
			Assert.StartsWith("予期せぬエラー", SceneDataManager.Instance.ErrorWindow.apiText.text);
			Assert.True(Engine.Tap("apiBackButton"));
			Assert.True(Engine.RunUntil(() => SceneLoadManager.Instance.CurScene == SceneState.Home, 5f));
			Assert.False(Active("apiWin"));
		}

		[Fact]
		public void ANetworkErrorShowsTheWindowAndRetryRepostsOnceTheServerAnswers()
		{
			// No server is started, so the post fails, and the call is kept in APIBackUp for the
			// retry.
			Post("cureHeartTimeAPI");
			Assert.True(Engine.RunUntil(() => Active("netWin"), 10f));
			Assert.StartsWith("通信エラー", SceneDataManager.Instance.ErrorWindow.netErrorText.text);
			Assert.Null(answer);
			Assert.True(NetworkManager.APIBackUp.ContainsKey("cureHeartTimeAPI"));
			// The new server's URL goes into GAME_SERVER_URL before the retry, so the repost
			// reaches it.
			Server = GameServer.Server.Start();
			Server.Log = null;
			System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
			Assert.True(Engine.Tap("NetRetryButton"));
			Assert.True(Engine.RunUntil(() => answer != null, 10f));
			Assert.Equal(0, answer["status"].AsInt);
			Assert.Empty(NetworkManager.APIBackUp);
		}

		[Fact]
		public void AServerThatNeverAnswersShowsTheTimeOutWindow()
		{
			// Port 0 lets the OS pick a free port. The listener is never accepted or read from, so
			// the request gets no answer and times out. The finally block stops the listener even
			// when an assertion fails.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			try
			{
				Restart("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
				Post("cureHeartTimeAPI");
				Assert.True(Engine.RunUntil(() => Active("timeoutWin"), 20f));
				Engine.Wait(0.5f);
				Assert.Null(answer);
				// The loading window is closed by the time the time-out window shows.
				Assert.False(Active("NowLoading"));
			}
			finally
			{
				silent.Stop();
			}
		}
	}
}
