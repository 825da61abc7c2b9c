using UnityEngine;
using SimpleJSON;

/// <summary>Class PartyDataManager. パーティーデータ管理</summary>
[CreateAssetMenu]
public class PartyDataManager : ScriptableObject
{
	/// <summary>Init this instance.</summary>
	/// <param name="data"> Data.</param>
    public void Init(JSONNode data)
    {
		// Exactly partyNum (3) entries are read; any extra parties in data are ignored.
		for (int i = 0; i < partyNum; i++) {
			PartyInfo[i] = new PartyInfo(data[i]);
		}
    }

	/// <summary>The selected party</summary>
	public int SelectedParty;  
    public int SortKind = 2;

    /// <summary>The party number</summary>
	private const int partyNum = 3;

	/// <summary>The party info</summary>
	public PartyInfo[] PartyInfo = new PartyInfo[partyNum];
}

/// <summary>Class PartyInfo.パーティー </summary>
public class PartyInfo   
{
	/// <summary>The no</summary>
    public int  no;

	/// <summary>The member information</summary>
	public  MemberInfo [] member = new MemberInfo[4];

    /// <summary>Initializes a new instance of the <see cref="PartyInfo"/> class.</summary>
	/// <param name="data"> Data.</param>
    public PartyInfo(JSONNode data){
        no = data["no"].AsInt;
        // member has a fixed length of 4, so more than four members in JSON throws
        // IndexOutOfRangeException. Fewer leave the trailing slots null.
        for (int i = 0; i < data["member"].Count; i++)
        {
            int uuid        = data["member"][i]["uuid"].AsInt;
            // isLeader is kept as an int flag, not converted to bool.
            int isLeader    = data["member"][i]["isLeader"].AsInt;
            this.member[i]  = new MemberInfo(uuid,isLeader);
        }
    }
}

/// <summary>Class MemberInfo. パーティーメンバー</summary>
public class MemberInfo{
	/// <summary>The uuid</summary>
	public      int         uuid;
	/// <summary>The is leader</summary>
	public      int    isLeader;

    /// <summary>
    /// Stores values as given; no check links uuid to a loaded card.
    /// </summary>
    public MemberInfo(int id, int _isLeader)
    {
        uuid     = id;
        isLeader = _isLeader;
    }

}
