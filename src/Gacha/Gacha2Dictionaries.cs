/*
 * Maps a server rarity number to RareLevel by a plain cast and builds prefab names from the enum
 * name, so SR gives LastScene_SR.
 */
namespace Gacha
{
	/// <summary>ガチャのレア度と、レア度ごとのラストシーンのプレハブ</summary>
	public static class Gacha2Dictionaries
	{
		/// <summary>レア度 (サーバーのrarityと同じ数字)</summary>
		public enum RareLevel
		{
			None = 0,
			N = 1,
			R = 2,
			SR = 3,
			SSR = 4,
			UR = 5,
		}

		/// <summary>rarity (数字) → レア度</summary>
		public static RareLevel RareLevelName(int rarity)
		{
			return (RareLevel)rarity;
		}

		/// <summary>レア度ごとのラストシーンのプレハブ名 (Resources/Prefabs/の下)</summary>
		public static string Lastscenepath(RareLevel level)
		{
			return "LastScene_" + level;
		}
	}
}
