using UnityEngine;

/// <summary>演出用の小さな計算</summary>
public static class BraranoFunctions
{
	/// <summary>
	/// from から to へ duration 秒で等速に変わるための速さ (1秒あたりの変化量)
	/// Time.deltaTime を掛けて MoveTowards の最大変化量に使う
	/// </summary>
	public static float alterInUniformTime(float from, float to, float duration)
	{
		if (duration <= 0f)
		{
			return Mathf.Abs(to - from);
		}
		return Mathf.Abs(to - from) / duration;
	}
}
