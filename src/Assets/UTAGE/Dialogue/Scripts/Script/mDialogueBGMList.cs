/*
 * Builds three lookup tables from CSV text assets: BGM keys to strings, SE keys to strings, and
 * character position keys to integers. Each line is split on its first comma, with the first field
 * as key and the second as value. When an asset is unset, its table gets one dummy entry and a
 * warning is logged. BGMListInit must run before the dictionaries are read, and each call replaces
 * them with new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dialogue
{
	public class mDialogueBGMList : MonoBehaviour {

		public TextAsset BGMFileList = null;
		public TextAsset SEFileList = null;
		public TextAsset CharacterPosList = null;
        public Dictionary<string, string> BGMList = null;
        public Dictionary<string, string> SEList = null;
        public Dictionary<string,int> CharPosList = null;
		/// <summary>
		/// When true, every parsed row is logged.
		/// </summary>
		public bool isDebug = true;
        

		/// <summary>
		/// Always returns true. A line without a comma throws on values[1], and a repeated key
		/// throws from Add.
		/// </summary>
		public bool BGMListInit()
		{
			BGMList = new Dictionary<string,string>();
			SEList = new Dictionary<string,string>();
			CharPosList = new Dictionary<string,int>();

			// -BGM ---------------------------------------------------------------

			if (BGMFileList == null)
			{
				Debug.LogWarning (" Set BGMFileList.csv ");
				BGMList.Add("ダミー","Dummy");
			}
			else{

				// The loop skips the last split element, so "a,x\nb,y\n" gives three parts and two
				// entries. With Windows line endings the '\r' stays on each value.
				string[] csvRaw = BGMFileList.text.Split( "\n"[0]);

				for ( int j = 0; j < csvRaw.Length - 1; j++ ) {
					string[] values = csvRaw[j].Split( ","[0] );
					if (isDebug) Debug.Log ("mDialogue: BGMfile: " + values [0] + ", " + values [1]);
					BGMList.Add( values[0], values[1] );
				}
			}	

			// -SE ---------------------------------------------------------------
			if (SEFileList == null)
			{
				Debug.LogWarning (" Set SEFileList.csv ");
				SEList.Add("ダミー","Dummy");
			}
			else{
				string[] csvRaw = SEFileList.text.Split( "\n"[0]);

				for ( int j = 0; j < csvRaw.Length - 1; j++ ) {
					string[] values = csvRaw[j].Split( ","[0] );
					if (isDebug) Debug.Log ("mDialogue: BGMfile: " + values [0] + ", " + values [1]);
					SEList.Add( values[0], values[1] );
				}
			}	

			// -キャラおきば位置 --------------------------------------------------
			if (CharacterPosList == null)
			{
				Debug.LogWarning (" Set CharPosList.csv ");
				CharPosList.Add("ダミー",0);
			}
			else{
				string[] csvRaw = CharacterPosList.text.Split( "\n"[0]);

				for ( int j = 0; j < csvRaw.Length - 1; j++ ) {
					string[] values = csvRaw[j].Split( ","[0] );
					if (isDebug) Debug.Log ("mDialogue: CharPosfile: " + values [0] + ", " + values [1]);
					// int.Parse allows trailing whitespace, so a leftover '\r' still parses. A
					// non-integer value throws.
					CharPosList.Add (values[0], int.Parse (values[1]));
				}
			}	


			return true;
		}

	}
}
