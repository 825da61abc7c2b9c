/*
 * Picks a dictionary key at random, with a chance proportional to its positive integer weight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameScene.Utility
{
	/// <summary>重み付きの抽選</summary>
	public static class ProbabilityCalclator
	{
		/// <summary>値を重みとしてキーをひとつ選ぶ。重みがすべて0以下なら最初のキー</summary>
		public static T DetermineFromDict<T>(Dictionary<T, int> weights)
		{
			int total = 0;
			foreach (KeyValuePair<T, int> pair in weights)
			{
				if (pair.Value > 0) total += pair.Value;
			}
			if (total > 0)
			{
				// Example: {A:3, B:0, C:5} gives a total of 8; values 0–2 pick A, 3–7 pick C, and
				// B never wins.
				int value = Random.Range(0, total);
				foreach (KeyValuePair<T, int> pair in weights)
				{
					if (pair.Value <= 0) continue;
					if (value < pair.Value) return pair.Key;
					value -= pair.Value;
				}
			}
			foreach (KeyValuePair<T, int> pair in weights)
			{
				return pair.Key;
			}
			return default(T);
		}
	}
}
