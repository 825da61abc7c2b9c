using System.Collections.Generic;
using UnityEngine;

namespace Dialogue
{
	//会話シート (Excelから作ったアセット)。一行が一つの命令
	public class mainStory : ScriptableObject
	{
		public List<Param> param = new List<Param>();

		[System.Serializable]
		public class Param
		{
			public int order;				// 0: BGM一覧の行、-1: 終わり、それ以外: タップごとのまとまり
			public string type;				// 背景, キャラクター, カットイン, ボイス, SE ...
			public string templateName;
			public string text;
			public string talker;
			public string animation;
			public string position;
			public double wait;				// 次の行までの秒数 (ボイス・SEでは番号)
		}
	}
}
