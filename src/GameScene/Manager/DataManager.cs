/*
 * Loads the piece master JSON from Resources once into a dictionary keyed by each entry's id, and
 * returns entries by id, loading on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace GameScene.Manager
{
	/// <summary>ピース・ギミックのマスターデータ (class, id, type, state, hp, target, acquisition, path)</summary>
	public static class DataManager
	{
		const string PIECE_MASTER = "master/piece";

		private static Dictionary<int, JSONNode> pieceData;

		/// <summary>盤面を作る前にピースのマスターを読み込む</summary>
		public static void MapReader()
		{
			if (pieceData != null)
			{
				return;
			}
			// The dictionary is created before loading, so a missing asset is never retried and
			// every later lookup logs an error and returns null.
			pieceData = new Dictionary<int, JSONNode>();
			TextAsset text = Resources.Load<TextAsset>(PIECE_MASTER);
			if (text == null)
			{
				Debug.LogError("piece master not found: " + PIECE_MASTER);
				return;
			}
			JSONNode master = JSON.Parse(text.text);
			for (int i = 0; i < master.Count; i++)
			{
				// A repeated id keeps the later entry.
				pieceData[master[i]["id"].AsInt] = master[i];
			}
		}

		/// <summary>idのピース・ギミックのデータ。ないときはnull</summary>
		public static JSONNode GetPieceData(int id)
		{
			MapReader();
			JSONNode data;
			if (pieceData.TryGetValue(id, out data))
			{
				return data;
			}
			Debug.LogError("piece data not found: " + id);
			return null;
		}
	}
}
