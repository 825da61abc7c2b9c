/*
 * Opens and closes an option window in one of two ways and tells the parent HomeOptionWindows
 * through touchFlagActive when it is done. With isPop 0 the window slides between x = -510 and the
 * anchor origin over 0.5 s. Otherwise the work goes to a WindowAnimation component.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ホーム画面->オプションウィンドウのアニメーションを行うクラス
/// </summary>
public class HomeOptionWindowAnim : MonoBehaviour
{
	/// <summary>
	/// 0ならスライドポップアップ
	/// 1なら単純なポップアップ
	/// </summary>
	public int isPop;

	/// <summary>
	/// 開始時の座標
	/// </summary>
	Vector3 startPos = new Vector2(-510, 0);

	/// <summary>
	/// アニメーション中かのフラグ
	/// </summary>
	[System.NonSerialized]
	public bool moveFlag = true;

    // Use this for initialization
    void Start () {
		
	}

	/// <summary>
	/// ポップアップアニメーションを行う。
	/// </summary>
	public void OpenWindowAnim()
	{
		// moveFlag is false while an animation runs, so another open or close request is ignored
		// until isOpened or isClosed sets it back.
		if (!moveFlag)
			return;

		moveFlag = false;

		if(isPop == 0)
		{
			// The window is placed at startPos before it is shown, so the slide always starts from
			// the same spot.
			GetComponent<RectTransform>().anchoredPosition = startPos;

			gameObject.SetActive(true);
			GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.5f)
				.SetEase(Ease.OutCubic)
				.OnComplete(isOpened);
		}
		else
		{
			WindowAnimation window_anim = GetComponent<WindowAnimation>();
			if (window_anim)
			{
				window_anim.openFinish.AddListener(() =>
				{
					isOpened();
				});
				window_anim.WindowOpenAnimation();
			}
			else
			{
				// Without a WindowAnimation the window counts as opened at once.
				isOpened();
			}
		}
	}

	/// <summary>
	/// 閉じるポップアップアニメーションを行う。
	/// </summary>
	public void CloseWindowAnim()
	{
		if(!moveFlag)
			return;

		moveFlag = false;

		if (isPop == 0)
		{

			GetComponent<RectTransform>().DOAnchorPos(startPos, 0.5f)
				.SetEase(Ease.OutCubic)
				.OnComplete(isClosed);
		}
		else
		{
			WindowAnimation window_anim = GetComponent<WindowAnimation>();
			if (window_anim)
			{
				window_anim.closeFinish.AddListener(() =>
				{
					isClosed();
				});
				window_anim.WindowCloseAnimation();
			}
			else
			{
				isClosed();
			}
		}
	}

	void isOpened()
	{
		DOTween.Complete(gameObject);
		moveFlag = true;

		HomeOptionWindows window = GetComponentInParent<HomeOptionWindows>();
		if(window)
		{
			window.touchFlagActive();
		}
	}

    // アニメーション完了（閉じる）
	void isClosed()
	{
		DOTween.Complete(gameObject);
		// The window is deactivated only after the close finishes, so the closing slide stays
		// visible.
		gameObject.SetActive(false);
		moveFlag = true;

		HomeOptionWindows window = GetComponentInParent<HomeOptionWindows>();
		if(window)
		{
			window.touchFlagActive();
		}
	}
} // public class HomeOptionWindowAnim:MonoBehaviour
