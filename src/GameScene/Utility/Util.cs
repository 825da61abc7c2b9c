/*
 * Small board helpers for merging piece lists without duplicates and tweening piece positions with
 * DOTween.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using GameScene.Object;

namespace GameScene.Utility
{
	/// <summary>パズルの小さな共通処理</summary>
	public static class Util
	{
		/// <summary>二つのリストを重複なしで合わせ、extra (nullでもよい) も加える</summary>
		public static List<Piece> ListPlus(List<Piece> a, List<Piece> b, Piece extra)
		{
			List<Piece> list = new List<Piece>();
			if (a != null)
			{
				foreach (Piece p in a)
				{
					// Example: a=[p1,p2], b=[p2,p3], extra=p1 gives [p1,p2,p3]; the order of first
					// appearance is kept and nulls are dropped.
					if (p != null && !list.Contains(p)) list.Add(p);
				}
			}
			if (b != null)
			{
				foreach (Piece p in b)
				{
					if (p != null && !list.Contains(p)) list.Add(p);
				}
			}
			if (extra != null && !list.Contains(extra))
			{
				list.Add(extra);
			}
			return list;
		}

		/// <summary>まとまるピースの移動。再生中のアニメーションを止めてから動かす</summary>
		public static void MoveTo(GameObject go, Animation anim, Vector2 localPos, float time)
		{
			if (anim != null)
			{
				// Stopping the Animation first keeps it from overwriting the position the tween
				// sets.
				anim.Stop();
			}
			// Keeps the current z so only x and y move.
			Vector3 to = new Vector3(localPos.x, localPos.y, go.transform.localPosition.z);
			go.transform.DOLocalMove(to, time);
		}

		/// <summary>入れ替えの移動。delay秒後にtime秒でlocalPosへ。
		/// gimは移動先の固定ギミック: 絵のあるもの (壁・ガラス板) は移動中ピースの手前に描く。絵のないセルはそのまま</summary>
		public static void MoveTo(GameObject go, Vector3 localPos, float time, float delay, FixGimmick gim = null, TweenCallback onComplete = null)
		{
			// A gimmick without a SpriteRenderer is treated as no gimmick, so its draw order is
			// never changed.
			if (gim != null && gim.GetComponent<SpriteRenderer>() == null)
			{
				gim = null;
			}
			if (gim != null)
			{
				gim.ChangeOrderInLayer();
			}
			go.transform.DOLocalMove(localPos, time).SetDelay(delay).OnComplete(() =>
			{
				// The draw order is restored only when the tween completes, before onComplete
				// runs.
				if (gim != null)
				{
					gim.ResetOrderInLayer();
				}
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
	}
}
