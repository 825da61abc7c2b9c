/*
 * Moves this object along a quadratic Bezier curve through three positions captured at start, over
 * moveTime seconds.
 */
using UnityEngine;

namespace GameScene.Utility
{
	/// <summary>パーティクルをベジェ曲線で飛ばす (ピース → 経由点 → スコアゲージ)</summary>
	public class Beizer : MonoBehaviour
	{
		[SerializeField]
		private float moveTime = 0.5f;

		private Vector3 p0;
		private Vector3 p1;
		private Vector3 p2;
		private float timer;
		private bool isMoving;

		public void StartBeizer(GameObject from, GameObject way1, GameObject way2)
		{
			p0 = from.transform.position;
			p1 = way1.transform.position;
			p2 = way2.transform.position;
			timer = 0f;
			isMoving = true;
			transform.position = p0;
		}

		void Update()
		{
			if (!isMoving)
			{
				return;
			}
			timer += Time.deltaTime;
			float t = Mathf.Clamp01(timer / moveTime);
			float u = 1f - t;
			// Example: with moveTime 0.5, after 0.25 s t is 0.5, giving 0.25·p0 + 0.5·p1 +
			// 0.25·p2; at t = 1 it lands exactly on p2 and stops.
			transform.position = p0 * (u * u) + p1 * (2f * u * t) + p2 * (t * t);
			if (t >= 1f)
			{
				isMoving = false;
			}
		}
	}
}
