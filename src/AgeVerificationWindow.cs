/*
 * Handles the age choice that decides which shop items the player can buy. Awake stores the
 * instance in the static ageWindow, so GetInstance needs an awakened scene object. Each
 * GetInstance call re-links the three age buttons, so reopening adds no extra listeners. A choice
 * sets PurchaseManager's two static age flags, hides the window, reloads the purchase window and
 * re-checks the items by age.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 年齢確認ウィンドウ
/// 年齢を選ぶと PurchaseManager の年齢ロックを決めて、買える商品を絞り込む
/// </summary>
public class AgeVerificationWindow : Window
{
	public static AgeVerificationWindow ageWindow;

	/// <summary>15歳未満ボタン</summary>
	[SerializeField]
	Button under15Button;
	/// <summary>15～19歳ボタン (20歳以上は decitionButton)</summary>
	[SerializeField]
	Button under20Button;

	void Awake()
	{
		ageWindow = this;
	}

	public static Window GetInstance(GameObject obj)
	{
		ageWindow.transform.SetAsLastSibling();
		if (obj != null)
		{
			ageWindow.init(ageWindow, obj, false);
		}
		else if (obj == null)
		{
			ageWindow.window.SetActive(true);
		}

		ageWindow.decitionButton.onClick.RemoveAllListeners();
		ageWindow.decitionButton.onClick.AddListener(delegate
		{
			// The decision button means 20 or older, so both flags are cleared. The 15–19 button
			// sets only UnderAge_20, and the under-15 button sets both.
			ageWindow.SelectAge(false, false);
		});
		if (ageWindow.under20Button != null)
		{
			ageWindow.under20Button.onClick.RemoveAllListeners();
			ageWindow.under20Button.onClick.AddListener(delegate
			{
				ageWindow.SelectAge(false, true);
			});
		}
		if (ageWindow.under15Button != null)
		{
			ageWindow.under15Button.onClick.RemoveAllListeners();
			ageWindow.under15Button.onClick.AddListener(delegate
			{
				ageWindow.SelectAge(true, true);
			});
		}

		ageWindow.text.text = "年齢を選択してください\n<size=20>未成年の方は月々のご購入金額に上限があります</size>";
		return ageWindow;
	}

	/// <summary>
	/// 年齢を決めて商品を絞り込む
	/// </summary>
	/// <param name="under15">15歳未満</param>
	/// <param name="under20">20歳未満</param>
	void SelectAge(bool under15, bool under20)
	{
		PurchaseManager.UnderAge_15 = under15;
		PurchaseManager.UnderAge_20 = under20;
		window.SetActive(false);
		PurchaseController.purchaseController.loadWindow();
		PurchaseManager.purcheseMana.CheckItemByAge();
	}

	//年齢を選ばずに閉じたらショップも閉じる
	public override bool IsFinished()
	{
		// Closing without choosing an age also closes the crystal window.
		window.SetActive(false);
		CristalWindow.cristalWindow.IsFinished();
		return false;
	}

	public override void Move()
	{
	}
}
