using UnityEngine;

/// <summary>Class PlayerDataManager. プレイヤーデータ管理</summary>
[CreateAssetMenu]
public class PlayerDataManager : ScriptableObject
{
	/// <summary>The did</summary>
	public string Did = string.Empty;

	/// <summary>The uid</summary>
	public string Uid = string.Empty;

	/// <summary>The is puzzle replay</summary>
	public int isPuzzleReplay;

	/// <summary>The last name</summary>
	[Header("ユーザー設定")]
	public string LastName = string.Empty;

	/// <summary>The first name</summary>
	public string FirstName = string.Empty;

	/// <summary>The name of the nick</summary>
	public string NickName = string.Empty;

	/// <summary>The birth day</summary>
	public string BirthDay = string.Empty;

	/// <summary>The BGM volume</summary>
	public float BGMVolume = 0.5f;
	/// <summary>The SE volume velue</summary>
	public float SEVolume = 0.5f;

	/// <summary>The voice volume</summary>
	public float VoiceVolume = 0.5f;

	/// <summary>The current crystal</summary>
	[Header("状態")]
	public int CurCrystal;

	/// <summary>The current evi</summary>
	public int CurEvi;

	/// <summary>The current heart</summary>
	public int CurHeart;

	/// <summary>the name of home chara</summary>
	public string homeChara = "aoyama_n1";

	/// <summary>The heart current time</summary>
	public string HeartCurTime = string.Empty;

	/// <summary>The heart current seconds</summary>
	public int HeartCurSeconds;

	/// <summary>The now stage</summary>
	public int StageNow ;

	/// <summary>The current star</summary>
	public int CurStar;

	/// <summary>The current event point</summary>
	public int CurEventPoint;

	/// <summary>The is transfer</summary>
	public int isTransfer;

	/// <summary>The is utage load end</summary>
	public int isUtageLoadEnd;

	/// <summary>The is tutorial</summary>
	public int isTutorial;

    public void Init(SimpleJSON.JSONNode data)
	{
        // The names are assigned straight from the nodes. Nickname is read from the "name" key.
        FirstName   = data["firstName"];
        LastName    = data["lastName"];
        NickName    = data["name"];

        CurCrystal  = data["crystal"].AsInt;
        CurEvi      = data["evi"].AsInt;
        CurEventPoint = data["eventPoint"].AsInt;

        StageNow    = data["stageNow"].AsInt;
        CurStar     = data["star"].AsInt;

        // Built as month, 月, day, 日. For example, month 4 and day 12 give "4月12日".
        BirthDay    = data["birthMonth"] + "月" + data["birthDay"] + "日";

        // Saving happens only while PlayerPrefs lacks a "uid" or a non-empty "first". Once both
        // exist, later Init calls do not save again.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("uid",string.Empty)) || 
            string.IsNullOrEmpty(PlayerPrefs.GetString("first", string.Empty)) ||
            !PlayerPrefs.HasKey("first"))
        {
            Debug.Log("<color=\"red\">Saved</color>");
            // Uid is not set from data in Init, so this passes whatever Uid was assigned before
            // this call.
            multi.SceneDataManager.Instance.SaveData(Uid,FirstName,LastName,NickName);
        }
    }

}
