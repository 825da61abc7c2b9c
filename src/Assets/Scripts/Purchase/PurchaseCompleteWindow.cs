/*
 * Result dialog shown after a purchase. GetInstance brings the single instance registered in Awake
 * to the front and rewires the decision button to close it. It writes a message naming the goods
 * and count, and reports purchases of fixed pack sizes as events through com.adjust.sdk. Closing
 * hides the window and calls PurchaseController.loadWindow.
 */
using UnityEngine;

public class PurchaseCompleteWindow : Window {
	
	public static PurchaseCompleteWindow compWindow;
	private string names;

	void Awake(){
		compWindow = this;
    }

	public static PurchaseCompleteWindow GetInstance(GameObject obj, int price, int count, int goods){
		compWindow.transform.SetAsLastSibling();
		if(obj != null){
			compWindow.init(compWindow, obj, false);
		}
		compWindow.decitionButton.onClick.RemoveAllListeners ();    // Delete existing click event method
		compWindow.decitionButton.onClick.AddListener(delegate{
			compWindow.IsFinished();
		});
		// For crystal purchases, a second listener also closes CristalWindow after this dialog
		// closes.
		if(goods == PurchaseController.Goods_Crystal_ID){
			compWindow.decitionButton.onClick.AddListener(delegate{
				Debug.LogWarning("It Must Be Crystal: " + goods);
				CristalWindow.cristalWindow.IsFinished();
			});
		}
		if(obj == null){
			compWindow.window.SetActive (true);
		}
		// Goods ids not matched here keep the name left by the previous call.
		if(goods == PurchaseController.Goods_Heart_ID){
			compWindow.names = "ハート";
		}else if(goods == 2){
			compWindow.names = "エビ";
		}else if(goods == PurchaseController.Goods_Crystal_ID){
			compWindow.names = "クリスタル";
		}
		
		compWindow.text.text = "\n"+compWindow.names+"を<color=#E8107BFF>"+count.ToString()+"</color>個獲得しました！";
		// Crystal purchases replace the count message with a thank-you line, so their name and
		// count are not shown.
		if(goods == PurchaseController.Goods_Crystal_ID){
			compWindow.text.text = "\nご購入ありがとうございます";
		}



		// Only the listed pack sizes send an event: heart counts of 10, 24, 56 or 60 each map to
		// one event token, and any other count sends nothing.
		if(goods == PurchaseController.Goods_Heart_ID){
			switch(count){
			case 10:
				com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_HEART_10");
				com.adjust.sdk.Adjust.trackEvent(adjustEvent);
				break;
			case 24:
				com.adjust.sdk.AdjustEvent adjustEvent2 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_HEART_24");
				com.adjust.sdk.Adjust.trackEvent(adjustEvent2);
				break;
			case 56:
				com.adjust.sdk.AdjustEvent adjustEvent3 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_HEART_56");
				com.adjust.sdk.Adjust.trackEvent(adjustEvent3);
				break;
			case 60:
				com.adjust.sdk.AdjustEvent adjustEvent4 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_HEART_60");
				com.adjust.sdk.Adjust.trackEvent(adjustEvent4);
				break;
			}
		}
		// Goods value 2 follows the same rule with its own eight pack sizes, from 500 to 70000.
		if(goods == 2){
			switch(count){
			case 500:
				com.adjust.sdk.AdjustEvent adjust500 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_500");
				com.adjust.sdk.Adjust.trackEvent(adjust500);
				break;
			case 1650:
				com.adjust.sdk.AdjustEvent adjust1650 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_1650");
				com.adjust.sdk.Adjust.trackEvent(adjust1650);
				break;
			case 2875:
				com.adjust.sdk.AdjustEvent adjust2875 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_2875");
				com.adjust.sdk.Adjust.trackEvent(adjust2875);
				break;
			case 7200:
				com.adjust.sdk.AdjustEvent adjust7200 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_7200");
				com.adjust.sdk.Adjust.trackEvent(adjust7200);
				break;
			case 12500:
				com.adjust.sdk.AdjustEvent adjust12500 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_12500");
				com.adjust.sdk.Adjust.trackEvent(adjust12500);
				break;
			case 19500:
				com.adjust.sdk.AdjustEvent adjust19500 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_19500");
				com.adjust.sdk.Adjust.trackEvent(adjust19500);
				break;
			case 33750:
				com.adjust.sdk.AdjustEvent adjust33750 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_33750");
				com.adjust.sdk.Adjust.trackEvent(adjust33750);
				break;
			case 70000:
				com.adjust.sdk.AdjustEvent adjust70000 = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN_EVI_70000");
				com.adjust.sdk.Adjust.trackEvent(adjust70000);
				break;
			}
		}

	    return compWindow;
    }

    /// <summary>
    /// Hides the dialog and has PurchaseController reload its window; the result is always false.
    /// </summary>
    public override bool IsFinished()
    {
		window.SetActive (false);
		PurchaseController.purchaseController.loadWindow ();
        return false;
    }

	public override void Move()
    {
    }
}
