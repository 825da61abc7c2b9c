/*
 * Shows a countdown to the next heart recovery and polls the heart-time API. Get_Heart_Time posts
 * the player's uid, and Heart_data stores the returned heart count and recovery timing in
 * PlayerData and static fields. Update counts down to next_time and requests again when it passes
 * or when CurHeart changes locally. api_update keeps at most one request in flight, and
 * api_restrict blocks repeat requests after a response with an unchanged heart count. All of this
 * is skipped in the Game scene.
 */
using UnityEngine;
using torretroLib;
using multi;
using System;
using SimpleJSON;
using LitJson;
using UnityEngine.UI;

public class Heart_time : MonoBehaviour {

	public static int cure_time_max;
	public static int cure_time_now;
	public static string last_time_cure;
	public static int cure_heart_now;

	[SerializeField]
	private Text m, c, s;

	private float time_now;
	private int cure_heart_max = 10;

	private DateTime now;
	private DateTime last_time;
	private DateTime next_time;
	private TimeSpan wait_time;

	private PlayerDataManager playerData;

	private bool update_cancel;

	private int heart_change;

	private bool api_update;

	private int last_heart_num;

	private bool api_restrict;

	private void Start () {
		if (SceneLoadManager.Instance.CurScene != SceneState.Game)
		{
			playerData = SceneDataManager.Instance.PlayerData;

			now = DateTime.Now;

			api_update = true;

			api_restrict = false;

			Get_Heart_Time ();
		}
	}

	public void Get_Heart_Time()
	{
		JsonData param = new JsonData();
		param[string.Empty] = string.Empty;

		WWWForm form = new WWWForm();

		form.AddField("uid", playerData.Uid);
		form.AddField("params", param.ToJson());

		StartCoroutine(NetworkManager.HeartPost(Heart_data, form, "cureHeartTimeAPI"));
	}

	public void Heart_data(SimpleJSON.JSONNode data)
	{
		if (data["status"].AsInt != 0) {
			api_update = false;
			// A failed status makes Update send a new request ten seconds later, through
			// next_time.
			next_time = DateTime.Now.AddSeconds(10);	// 失敗したら少し待ってからもう一度聞く
			return;
		}

		Debug.Log (data);

		api_update = false;

		playerData.CurHeart = data ["player"] ["heart"].AsInt;

		heart_change = playerData.CurHeart;

		cure_time_max = data ["player"] ["heartCureSeconds"].AsInt;

		last_time_cure = (string)data ["player"] ["heartCureTime"];

		cure_heart_now = data ["player"] ["heart_cure_now"].AsInt;

		last_time = DateTime.Parse (last_time_cure);

		// next_time is the last recovery time plus the recovery interval, e.g. a last recovery at
		// T with 300 seconds gives T plus five minutes.
		next_time = last_time.AddSeconds (cure_time_max);

		Debug.Log ("next_time = " + next_time);

		// last_heart_num starts at 0, so a first response reporting 0 hearts already counts as
		// unchanged.
		if (last_heart_num == data ["player"] ["heart"].AsInt) {

			api_restrict = true;

			update_cancel = true;

			Debug.Log ("API制限！");

		} else {

			update_cancel = false;

			api_restrict = false;

			last_heart_num = data ["player"] ["heart"].AsInt;

			Debug.Log ("API制限解除");
		}
			
		// cure_heart_max is 10. At that value or above, update_cancel makes Update show the
		// countdown as 00:00.
		if (cure_heart_max <= cure_heart_now) {
			Debug.Log ("更新停止する");
			update_cancel = true;
		} else if (cure_heart_max > cure_heart_now) {
			Debug.Log ("更新中");
			update_cancel = false;
		}
	}

	private void Update () {
		if (SceneLoadManager.Instance.CurScene != SceneState.Game)
		{
			now = DateTime.Now;

            if (DateTime.Compare(now, next_time) < 0)
            {
                wait_time = next_time.Subtract(now);

                // Seconds left until next_time, truncated, used by the text update below.
                cure_time_now = (int)wait_time.TotalSeconds;

                // Clearing the restriction while the countdown runs lets the next expiry send a
                // request again.
                api_restrict = false;
            }
			else if(!api_update && !api_restrict)
			{
				Debug.Log ("Heart_Time");

				api_update = true;

				Get_Heart_Time ();
			}

			// Compares against the count from the last response, so a local change to CurHeart
			// triggers a refresh at once.
			if (playerData.CurHeart != heart_change && !api_update) {

				api_update = true;

				Get_Heart_Time ();
			}

            if (!update_cancel)
            {
                // Texts are refreshed at most once per second and zero-padded, e.g. 125 seconds
                // shows "02" and "05".
                if (Time.time - time_now >= 1)
                {

                    int m_int = cure_time_now / 60;

                    m.text = m_int.ToString();

                    if (m_int < 10)
                    {
                        m.text = "0" + m_int.ToString();
                    }

                    int s_int = cure_time_now % 60;

                    s.text = s_int.ToString();

                    if (s_int < 10)
                    {
                        s.text = "0" + s_int.ToString();
                    }

                    time_now = Time.time;
                }
            }
            else if(update_cancel)
            {
                m.text = "00";

                s.text = "00";
            }
		}
	}
}
