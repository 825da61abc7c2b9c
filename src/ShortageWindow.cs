/*
 * Shows a single shared window telling the player which currency is short and offering to open its
 * shop. Awake stores the instance in the static field that GetInstance uses, so the window must
 * have run Awake before GetInstance is called.
 */
using UnityEngine;

/// <summary>
/// 不足ウィンドウ
/// 足りないものを知らせて、決定でそのショップを開く
/// </summary>
public class ShortageWindow : Window
{
	public static ShortageWindow shortageWindow;
	private static int item_to;

	void Awake()
	{
		shortageWindow = this;
	}

	/// <summary>
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="itemNum">PurchaseControllerの番号 (1:クリスタル 2:エビ 3:ハート)</param>
	/// <returns></returns>
	public static Window GetInstance(GameObject obj, int itemNum)
	{
		shortageWindow.transform.SetAsLastSibling();
		item_to = itemNum;
		if (obj != null)
		{
			shortageWindow.init(shortageWindow, obj, false);
		}
		else if (obj == null)
		{
			shortageWindow.window.SetActive(true);
		}

		// Listeners are cleared first so that repeated openings don't stack handlers; a click
		// hides this window, then opens the shop for the stored item number.
		shortageWindow.decitionButton.onClick.RemoveAllListeners();
		shortageWindow.decitionButton.onClick.AddListener(delegate
		{
			shortageWindow.IsFinished();
			PurchaseController.purchaseController.CreateShopWindow(item_to);
		});

		string names = "";
		switch (itemNum)
		{
			case PurchaseController.Goods_Crystal_ID: names = "クリスタル"; break;
			case PurchaseController.Goods_Evi_ID: names = "エビ"; break;
			case PurchaseController.Goods_Heart_ID: names = "ハート"; break;
		}
		shortageWindow.text.text = names + "が足りません\nショップへ移動しますか？";
		return shortageWindow;
	}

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
