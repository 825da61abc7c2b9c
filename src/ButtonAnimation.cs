/*
 * Plays a short shrink-and-return tween on each tap and raises Event at once, unless the component
 * is disabled or EventOnClick is false; ButtonDisable and ButtonEnabled switch the component off
 * and on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>押すと縮んで戻り、Eventを呼ぶボタン</summary>
public class ButtonAnimation : MonoBehaviour, IPointerClickHandler
{
	/// <summary>押したときに呼ぶ</summary>
	public UnityEvent Event = new UnityEvent();

	/// <summary>falseの間は押しても何もしない</summary>
	public bool EventOnClick = true;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!enabled || !EventOnClick) return;
		transform.DOKill();
		transform.localScale = Vector3.one;
		transform.DOScale(0.9f, 0.1f).SetLoops(2, LoopType.Yoyo);
		Event.Invoke();
	}

	public void ButtonDisable()
	{
		enabled = false;
	}

	public void ButtonEnabled()
	{
		enabled = true;
	}
}
