/*
 * Keeps the last awakened instance in a static field and reuses it. GetInstance brings the window
 * to the front, shows it and hooks the OK button to IsFinished, which hides it and calls
 * PurchaseController's loadWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using multi;


public class ImportantWindow : Window {

	public static ImportantWindow importantWindow;

	private static UnityAction ahi;


	private void Awake()
	{
		importantWindow = this;
	}


	/// <summary>
	/// Requires Awake to have run, since importantWindow is null until then.
	/// </summary>
	public static ImportantWindow GetInstance(GameObject obj){

		importantWindow.transform.SetAsLastSibling ();
		if (obj != null) {
			importantWindow.init (importantWindow, obj ,true);
		} else if (obj == null) {
			importantWindow.window.SetActive (true);
		}

		if (ahi == null) {
			ahi = () => {
				importantWindow.IsFinished ();
				Debug.Log ("OKボタン押された");
			};
		}
		importantWindow.decitionButton.onClick.AddListener (ahi);

		Debug.Log (importantWindow);
		return importantWindow;

	}

	public override bool IsFinished(){
		window.SetActive (false);
		PurchaseController.purchaseController.loadWindow();
		return false;
	}

	public override void Move(){
		
	}

}
