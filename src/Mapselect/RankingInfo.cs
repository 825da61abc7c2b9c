/*
 * Parses a ranking response into three arrays read from "top", "my" and "bonus". Each array is
 * sized from its node's Count and filled by index in JSON order. Ranks holds one player's rank,
 * uid, name, icon and event points. bonus holds a reward tied to a rank range, with its name,
 * description, id, type and count. Each Init call replaces all three arrays.
 */
using SimpleJSON;
using UnityEngine;

// ランキング情報
public class RankingInfo {

	/// <summary>
	/// TOP10ランキング情報
	/// </summary>
	public Ranks[] RankTop10;

	/// <summary>
	/// 自分の周りランキング
	/// </summary>
	public Ranks[] MyRank;

	/// <summary>
	/// ランキング報酬情報
	/// </summary>
	public bonus[] Bonusdata;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(JSONNode data) {
		JSONNode topdata = data ["top"];
		// A Count of 0 leaves RankTop10 as an empty array rather than null.
		int topCount = data ["top"].Count;
		RankTop10 = new Ranks[topCount];
		for (int i = 0; i < topCount; i++) {
			RankTop10 [i] = new Ranks (topdata [i]["rank"].AsInt, topdata[i]["uid"].AsInt, topdata[i]["playerName"],
				topdata[i]["icon"].AsInt, topdata[i]["eventPoint"].AsInt );
		}

		JSONNode mydata = data ["my"];
		int myCount = data ["my"].Count;
		MyRank = new Ranks[myCount];
		// MyRank uses the same per-entry fields as the top list.
		for (int i = 0; i < myCount; i++) {
			MyRank [i] = new Ranks (mydata [i]["rank"].AsInt, mydata[i]["uid"].AsInt, mydata[i]["playerName"],
				mydata[i]["icon"].AsInt, mydata[i]["eventPoint"].AsInt );
		}

		JSONNode bonusData = data ["bonus"];
		int bonusCount = data ["bonus"].Count;
		Bonusdata = new bonus[bonusCount];
		for (int i = 0; i < bonusCount; i++) {
			Bonusdata [i] = new bonus (bonusData [i]["rankFrom"].AsInt, bonusData[i]["rankTo"].AsInt, bonusData[i]["bonusName"],
				bonusData[i]["bounsDesc"], bonusData[i]["bonusId"].AsInt, bonusData[i]["bonusType"].AsInt, bonusData[i]["bonusCount"].AsInt);
		}
	}

	/// <summary>
	/// ランキング情報
	/// </summary>
	public class Ranks{
		/// <summary>
		/// Entries keep the order of the JSON array, and nothing here sorts them by Rank.
		/// </summary>
		public int Rank;
		public int Uid;
		public string PlayerName;
		public int Icon;
		public int Eventpoint;

		public Ranks(int rank, int uid, string playername, int icon, int eventpoint ){
			Rank = rank;
			Uid = uid;
			PlayerName = playername;
			Icon = icon;
			Eventpoint = eventpoint;
		}
	}

	/// <summary>
	/// ランキング報酬情報
	/// </summary>
	public class bonus{
		public int RankFrom;
		public int RankTo;
		public string BonusName;
		public string BonusDesc;
		public int BonusId;
		public int BonusType;
		public int BonusCount;

		public bonus(int rankfrom, int rankto, string bounsname, string bounsdesc, int bonusid, int bonustype, int bonuscount ){
			RankFrom = rankfrom;
			RankTo = rankto;
			BonusName = bounsname;
			BonusDesc = bounsdesc;
			BonusId = bonusid;
			BonusType = bonustype;
			BonusCount = bonuscount;
		}
	}
}
