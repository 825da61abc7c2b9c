/*
 * Sends form posts to the server and hands the parsed JSON reply to a callback. Post shows the
 * loading indicator and HeartPost does not; both go through Send, which tags the request with a
 * header number, enforces a ten-second timeout and keeps a per-API backup of the callback and form
 * until a success removes it. On a timeout or a transport error the callback is not called, and an
 * error window or error check runs instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using multi;

/// <summary>サーバー通信。フォーム (uid, params) をサーバーのURL + API名へPOSTし、結果のJSONをコールバックへ渡す</summary>
public class NetworkManager
{
	/// <summary>リクエストヘッダー "header" の値</summary>
	public enum Header
	{
		NORMAL,
		RETRY,
		ADVENTURE,
	}

	/// <summary>成功するまで保持するリクエスト (エラー時の再送用)</summary>
	public class APIBackupClass
	{
		public Action<JSONNode> callback;
		public WWWForm form;
	}

	public static IDictionary<string, APIBackupClass> APIBackUp = new Dictionary<string, APIBackupClass>();

	/// <summary>タイムアウト (秒)</summary>
	const float TIME_OUT = 10f;

	/// <summary>サーバーのURL (設定: 環境変数 GAME_SERVER_URL)</summary>
	public static string ServerURL
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:5080/";
			// Ensures a trailing slash, because the API name is appended directly.
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	public static IEnumerator Post(Action<JSONNode> callback, WWWForm form, string api, int header = 0)
	{
		SceneDataManager.Instance.NowLoadingAppear();
		yield return Send(callback, form, api, header, true);
	}

	/// <summary>ハート回復の問い合わせ (裏で呼ぶのでロード表示なし)</summary>
	public static IEnumerator HeartPost(Action<JSONNode> callback, WWWForm form, string api)
	{
		yield return Send(callback, form, api, 0, false);
	}

	static IEnumerator Send(Action<JSONNode> callback, WWWForm form, string api, int header, bool showLoading)
	{
		Dictionary<string, string> headers = form.headers;
		headers["header"] = header.ToString();
		using (WWW www = new WWW(ServerURL + api, form.data, headers))
		{
			float startTime = Time.time;
			yield return null;
			// Keyed by API name, so a second pending call to the same API replaces the earlier
			// backup.
			APIBackUp[api] = new APIBackupClass { callback = callback, form = form };
			while (!www.isDone)
			{
				if (Time.time - startTime > TIME_OUT)
				{
					if (showLoading) SceneDataManager.Instance.NowLoadingHide();
					Debug.Log("TIME OUT " + api);
					SceneDataManager.Instance.ErrorWindow.TimeOutErrorWindow();
					yield break;
				}
				yield return null;
			}
			if (showLoading) SceneDataManager.Instance.NowLoadingHide();
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(api + " : " + www.error);
				SceneDataManager.Instance.checkError.NetWorkErrorCheck(www.error);
				yield break;
			}
			// Only a successful reply removes the backup; timeouts and errors leave it in place
			// for resending.
			APIBackUp.Remove(api);
			callback(JSON.Parse(www.text));
		}
	}
}
