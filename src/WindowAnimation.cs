/*
 * Pops a window open by scaling it to one with an overshooting ease, and closes it by scaling to
 * zero, then deactivating it and firing closeFinish. Each animation first kills any tween still
 * running on the transform.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>ポップアップウインドウの開閉アニメーション</summary>
public class WindowAnimation : MonoBehaviour
{
	const float ANIM_TIME = 0.2f;

	/// <summary>開き終わり</summary>
	public UnityEvent openFinish = new UnityEvent();

	/// <summary>閉じ終わり</summary>
	public UnityEvent closeFinish = new UnityEvent();

	/// <summary>開く前の状態に戻す</summary>
	public void Init()
	{
		transform.DOKill();
		transform.localScale = Vector3.zero;
	}

	public void WindowOpenAnimation()
	{
		gameObject.SetActive(true);
		transform.DOKill();
		transform.DOScale(Vector3.one, ANIM_TIME).SetEase(Ease.OutBack).OnComplete(() => openFinish.Invoke());
	}

	public void WindowCloseAnimation()
	{
		transform.DOKill();
		transform.DOScale(Vector3.zero, ANIM_TIME).SetEase(Ease.InBack).OnComplete(() =>
		{
			gameObject.SetActive(false);
			closeFinish.Invoke();
		});
	}
}
