/*
 * Shows the quit dialog with its open animation, starting from zero scale. Quit exits the app, and
 * Cancel just hides the dialog without animating.
 */
using UnityEngine;

namespace multi
{
	/// <summary>「アプリを終了しますか？」ウインドウ (Androidの戻るキー)</summary>
	public class ApplicationQuitWin : MonoBehaviour
	{
		public WindowAnimation win;

		public void SetWindow_Active()
		{
			gameObject.SetActive(true);
			win.Init();
			win.WindowOpenAnimation();
		}

		public void QuitButton()
		{
			Application.Quit();
		}

		public void CancelButton()
		{
			gameObject.SetActive(false);
		}
	}
}
