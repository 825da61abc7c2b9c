using SimpleJSON;

/// <summary>ホーム・ガチャ演出・結果の間の受け渡し (選んだガチャ、回数、gachaStartAPIの結果)</summary>
public static class Gacha2DataManager
{
	/// <summary>ガチャID</summary>
	public static int Id;
	/// <summary>1: エビデンス 2: クリスタル</summary>
	public static int gachaType;
	/// <summary>1回 か 10連</summary>
	public static int frequency;
	/// <summary>gachaStartAPIの結果</summary>
	public static JSONNode response;
	/// <summary>結果画面から「もう一度」引いた</summary>
	public static bool repeated;
	/// <summary>1回と10連の値段</summary>
	public static int price_1;
	public static int price_10;
}
