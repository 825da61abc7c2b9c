using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// ショップまわりのポップアップウィンドウの基底クラス
/// PurchaseController.instanceWindow で生成したプレハブを init で結びつける
/// </summary>
public abstract class Window : MonoBehaviour
{
	/// <summary>閉じるアニメーションのトリガー名</summary>
	public const string CLOSE_WINDOW = "Close";

	/// <summary>ウィンドウ本体 (生成したプレハブ)</summary>
	protected GameObject window;

	/// <summary>本文</summary>
	[SerializeField]
	protected Text text;

	/// <summary>決定ボタン</summary>
	[SerializeField]
	protected Button decitionButton;

	protected Animator animator;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="self">初期化するウィンドウ</param>
	/// <param name="obj">生成したウィンドウのオブジェクト</param>
	/// <param name="flag">true なら今のウィンドウを PreWindow に残して上に重ねる</param>
	public void init(Window self, GameObject obj, bool flag)
	{
		self.window = obj;
		if (self.text == null)
		{
			self.text = obj.GetComponentInChildren<Text>(true);
		}
		if (self.decitionButton == null)
		{
			self.decitionButton = obj.GetComponentInChildren<Button>(true);
		}
		if (self.animator == null)
		{
			self.animator = obj.GetComponent<Animator>();
		}
		if (flag && PurchaseController.purchaseController != null)
		{
			PurchaseController.purchaseController.PreWindow = PurchaseController.purchaseController.CurWindow;
		}
		self.window.SetActive(true);
	}

	/// <summary>
	/// ショップウィンドウの初期化　商品リストをデータで埋める
	/// </summary>
	/// <param name="self"></param>
	/// <param name="obj"></param>
	/// <param name="data">shopAPIの"shop"</param>
	public void init(Window self, GameObject obj, JSONNode data)
	{
		init(self, obj, data, false);
	}

	public void init(Window self, GameObject obj, JSONNode data, bool flag)
	{
		init(self, obj, flag);

		PurchaseManager manager = obj.GetComponentInChildren<PurchaseManager>(true);
		if (manager == null || data == null)
		{
			return;
		}
		manager.SetItemInfo(data);

		//商品の種類は PurchaseController の番号 (shopAPI の goods と同じ) で持つ
		int goods = PurchaseController.Goods_Crystal_ID;
		if (self is HeartWindow)
		{
			goods = PurchaseController.Goods_Heart_ID;
		}
		else if (self is EvidenceWindow)
		{
			goods = PurchaseController.Goods_Evi_ID;
		}
		for (int i = 0; i < manager.item.Length; i++)
		{
			manager.item[i].Goods = goods;
		}
	}

	/// <summary>
	/// 閉じるアニメーションの最後にアニメーションイベントから呼ばれる
	/// </summary>
	public void OnCloseAnimationEnd()
	{
		if (window != null)
		{
			window.SetActive(false);
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	/// <returns>バック遷移の可否</returns>
	public abstract bool IsFinished();

	public abstract void Move();
}
