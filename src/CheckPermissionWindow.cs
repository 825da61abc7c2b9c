/*
 * Shows the guardian-consent prompt in front of other UI and rewires its buttons each time it
 * opens. Agreeing hides it and asks PurchaseController to load the shop window. Declining hides it
 * and opens the cannot-purchase window. GetInstance works on the static permWindow set in Awake,
 * so this object must have awoken first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 未成年向けの確認ウィンドウ (保護者の同意)
/// 同意すれば上限内の商品が買える、しなければ購入できませんウィンドウへ
/// </summary>
public class CheckPermissionWindow : Window
{
	public static CheckPermissionWindow permWindow;

	/// <summary>同意しないボタン</summary>
	[SerializeField]
	Button cancelButton;

	void Awake()
	{
		permWindow = this;
	}

	public static Window GetInstance(GameObject obj)
	{
		permWindow.transform.SetAsLastSibling();
		if (obj != null)
		{
			permWindow.init(permWindow, obj, false);
		}
		else if (obj == null)
		{
			permWindow.window.SetActive(true);
		}

		// Listeners are cleared before adding so that reopening does not stack handlers.
		permWindow.decitionButton.onClick.RemoveAllListeners();
		permWindow.decitionButton.onClick.AddListener(delegate
		{
			permWindow.IsFinished();
		});
		if (permWindow.cancelButton != null)
		{
			permWindow.cancelButton.onClick.RemoveAllListeners();
			permWindow.cancelButton.onClick.AddListener(delegate
			{
				permWindow.window.SetActive(false);
				PurchaseController.purchaseController.createPermNoneWindow();
			});
		}

		// Under 15 the monthly cap shown is 5000 yen, otherwise 20000.
		int limit = PurchaseManager.UnderAge_15 ? 5000 : 20000;
		permWindow.text.text = "未成年の方のご購入には\n保護者の方の同意が必要です\n<size=20>ご購入は月<color=#E8107BFF>" + limit.ToString() + "</color>円までです</size>\n保護者の方の同意を得ていますか？";
		return permWindow;
	}

	//同意したらショップに戻る
	public override bool IsFinished()
	{
		window.SetActive(false);
		PurchaseController.purchaseController.loadWindow();
		return false;
	}

	public override void Move()
	{
	}
}
