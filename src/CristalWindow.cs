/*
 * Opens the crystal shop window and then always asks PurchaseController for the age-check window
 * before any purchase. Closing hides both the window and the purchase curtain, and returns false.
 */
using UnityEngine;
using SimpleJSON;

/// <summary>
/// クリスタルショップ (課金) のウィンドウ
/// 開いたら年齢確認を出し、年齢に応じて買える商品だけを見せる
/// </summary>
public class CristalWindow : Window
{
	public static CristalWindow cristalWindow;

	void Awake()
	{
		cristalWindow = this;
	}

	public static Window GetInstance(GameObject obj, JSONNode shop)
	{
		if (obj != null)
		{
			cristalWindow.init(cristalWindow, obj, shop);
		}
		else if (obj == null)
		{
			// Turning an already active window off and on again makes its children run OnDisable
			// and OnEnable, so a reused window resets like a new one.
			if (cristalWindow.window.activeSelf)
			{
				cristalWindow.window.SetActive(false);
			}
			cristalWindow.window.SetActive(true);
			//使い回すときも新しく開いたときと同じく、このショップの商品にする
			PurchaseManager.purcheseMana = cristalWindow.window.GetComponentInChildren<PurchaseManager>(true);
			PurchaseManager.purcheseMana.SetItemInfo(shop);
		}

		//購入の前に年齢確認
		PurchaseController.purchaseController.createAgeWindow();

		return cristalWindow;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	/// <returns>バック遷移の可否</returns>
	public override bool IsFinished()
	{
		window.SetActive(false);
		PurchaseController.purchaseController.Curtain.SetActive(false);
		return false;
	}

	public override void Move()
	{
	}
}
