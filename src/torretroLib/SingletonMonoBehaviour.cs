/*
 * Finds and caches the first T object in the scene on first use. If there is none, it logs an
 * error and returns null, and it searches again on the next call.
 */
using UnityEngine;

namespace torretroLib
{
	/// <summary>シーン上のインスタンスをひとつだけ返すシングルトンの基底クラス</summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = (T)FindObjectOfType(typeof(T));
					if (instance == null)
					{
						Debug.LogError(typeof(T) + " is nothing");
					}
				}
				return instance;
			}
		}
	}
}
