using SimpleJSON;

/// <summary>ホームのガチャ選択からガチャシーンへ渡すデータ</summary>
public static class Gacha2DataManager
{
	/// <summary>ガチャID</summary>
	public static int Id;

	/// <summary>1: エビ 2: クリスタル</summary>
	public static int gachaType;

	/// <summary>回数 (1 / 10)</summary>
	public static int frequency;

	/// <summary>gachaStartAPI の結果</summary>
	public static JSONNode response;

	/// <summary>ガチャシーンからもう一度引いたか</summary>
	public static bool repeated;
}
