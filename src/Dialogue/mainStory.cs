/*
 * Holds one scenario sheet as an ordered list of rows; Param is serializable so JsonUtility can
 * fill the list from the sheet's JSON.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialogue
{
	/// <summary>ミニADVのシナリオシート (Excelから取り込んだ行の並び)</summary>
	public class mainStory : ScriptableObject
	{
		public List<Param> param = new List<Param>();

		[System.Serializable]
		public class Param
		{
			// 0: BGMリストの見出し行 / -1: 終了
			public int order;
			public string type;
			public string templateName;
			public string text;
			public string talker;
			public string animation;
			public string position;
			public double wait;
		}
	}
}
