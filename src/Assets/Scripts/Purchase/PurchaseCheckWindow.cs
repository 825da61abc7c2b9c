/*
 * Confirmation dialog shown before a shop purchase. GetInstance stores the purchase arguments in
 * static fields and rewires the decision button so a click runs
 * PurchaseController.ItemPurchaseProcess with them. It also writes a message with the count and
 * crystal price. It relies on the single instance registered in Awake, so GetInstance must not run
 * before that.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseCheckWindow : Window{

	/// <summary>
	/// Set in Awake; every static call goes through it.
	/// </summary>
	public static PurchaseCheckWindow checkWindow;
	private string names;
	private static int price_to;
	private static int count_to;
	private static int goods_to;
	private static int shopID_to;

	void Awake(){
		checkWindow = this;
	}

    public static PurchaseCheckWindow GetInstance(GameObject obj, int shopID, int price, int count, int goods){
		checkWindow.transform.SetAsLastSibling();
		price_to = price;
		count_to = count;
		goods_to = goods;
		shopID_to = shopID;
		if(obj != null){
			checkWindow.init(checkWindow, obj, false);
		}
		checkWindow.decitionButton.onClick.RemoveAllListeners ();    // Delete existing click event method
		// The purchase listener is added first, so it runs before the listener added below that
		// closes the heart or value 2 window.
		checkWindow.decitionButton.onClick.AddListener(delegate{
			PurchaseController.purchaseController.ItemPurchaseProcess(shopID_to, price_to, count_to, goods_to);
		});
		if(goods == PurchaseController.Goods_Heart_ID){
			checkWindow.decitionButton.onClick.AddListener(delegate{
				Debug.LogWarning("It Must Be Heart: " + goods);
				HeartWindow.heartWindow.IsFinished();
			});
		}else if(goods == 2){
			checkWindow.decitionButton.onClick.AddListener(delegate{
				Debug.LogWarning("It Must Be Evi: " + goods);
				EvidenceWindow.evidenceWindow.IsFinished();
			});
		}
		if(obj == null){
			checkWindow.window.SetActive (true);
		}
		// Goods ids not matched here keep the name from the previous call.
		if(goods == PurchaseController.Goods_Heart_ID){
			checkWindow.names = "ハート";
		}else if(goods == 2){
			checkWindow.names = "エビ";
		}else if(goods == PurchaseController.Goods_Crystal_ID){
			checkWindow.names = "クリスタル";
		}
		checkWindow.text.text = checkWindow.names+"<color=#E8107BFF>"+count.ToString()+"</color>個と\nクリスタル<color=#E8107BFF>"+price.ToString()+"</color>個を交換します\nよろしいですか？";
	    return checkWindow;
    }

	/// <summary>
	/// Hides the dialog and has PurchaseController reload its window; always returns false.
	/// </summary>
	public override bool IsFinished(){
		window.SetActive (false);
		PurchaseController.purchaseController.loadWindow ();
		return false;
	}

	public override void Move ()
	{
	}
}
