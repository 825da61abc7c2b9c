/*
 * Runs consumable crystal purchases through Unity IAP, confirmed by the server. BuyProduct records
 * the shop id, transaction id and player and starts the store purchase. The store then calls
 * ProcessPurchase, which posts the receipt to paymentAPI and leaves the purchase pending.
 * PaymentFinish confirms the pending purchase with the store only after the server check passes,
 * then applies the returned crystal count and opens the completion window. A null buyingPlayer
 * means no purchase of this session is in progress.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using LitJson;

/// <summary>
/// 課金 (Unity IAP) のラッパー
/// ストアで買った商品のレシートをサーバーに送り、確認が取れたらクリスタルを反映して消費する
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>ストアの商品IDは この接頭辞 + shopId</summary>
	const string PRODUCT_PREFIX = "crystal_";

	private static Purchaser instance;
	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a new persistent GameObject
	/// carrying a fresh Purchaser.
	/// </summary>
	public static Purchaser Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Purchaser>();
				if (instance == null)
				{
					GameObject obj = new GameObject("Purchaser");
					DontDestroyOnLoad(obj);
					instance = obj.AddComponent<Purchaser>();
				}
			}
			return instance;
		}
	}

	private IStoreController storeController;
	private IExtensionProvider storeExtensionProvider;

	//購入中の商品
	private int buyingShopId;
	private string buyingTransactionId;
	private PlayerDataManager buyingPlayer;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public static string ProductId(int shopId)
	{
		// Example: shop id 12 becomes product id crystal_12; ProcessPurchase reverses this by
		// cutting off the prefix.
		return PRODUCT_PREFIX + shopId;
	}

	private bool IsInitialized()
	{
		return storeController != null && storeExtensionProvider != null;
	}

	/// <summary>
	/// ストアの初期化　商品はクリスタルショップの商品リストから登録する
	/// </summary>
	/// <returns>購入できる状態か</returns>
	public bool Initialize()
	{
		if (IsInitialized())
		{
			return true;
		}

		// Each entry of PurchaseManager.tempItemInfo becomes a consumable product; an empty list
		// registers none.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < PurchaseManager.tempItemInfo.Count; i++)
		{
			builder.AddProduct(ProductId(PurchaseManager.tempItemInfo[i].ID), ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);

		// OnInitialized sets the controller and extensions; while they are unset, this releases
		// the click lock and reports false.
		if (!IsInitialized())
		{
			Debug.Log("Purchaser: ストアの準備ができていません");
			PurchaseController.lock_click = false;//同時押し防止を解除
		}
		return IsInitialized();
	}

	/// <summary>
	/// 商品を購入する
	/// </summary>
	/// <param name="shopId">商品ID</param>
	/// <param name="transactionId">paymentBeforeAPIで発行された取引ID</param>
	/// <param name="player"></param>
	public void BuyProduct(int shopId, string transactionId, PlayerDataManager player)
	{
		if (!IsInitialized())
		{
			Debug.Log("Purchaser: 初期化されていません");
			PurchaseController.lock_click = false;
			return;
		}

		// A product that is missing from the catalogue or not available to buy stops the purchase
		// here and releases the click lock.
		Product product = storeController.products.WithID(ProductId(shopId));
		if (product == null || !product.availableToPurchase)
		{
			Debug.Log("Purchaser: 購入できない商品です " + ProductId(shopId));
			PurchaseController.lock_click = false;
			return;
		}

		buyingShopId = shopId;
		buyingTransactionId = transactionId;
		buyingPlayer = player;
		Debug.Log("Purchaser: 購入開始 " + product.definition.id);
		// The transaction id goes along as the purchase payload; the buying fields set above are
		// read back in ProcessPurchase.
		storeController.InitiatePurchase(product, transactionId);
	}

	//=============================================================================
	#region IStoreListener
	//=============================================================================

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("Purchaser: 初期化完了");
		storeController = controller;
		storeExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("Purchaser: 初期化失敗 " + error);
	}

	/// <summary>
	/// ストアで支払いが済んだ　サーバーで確認が取れるまで保留にする
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Product product = args.purchasedProduct;
		Debug.Log("Purchaser: 支払い完了 " + product.definition.id);

		int shopId;
		// Example: crystal_12 parses to 12; if no purchase is in progress or the suffix is not a
		// number, the purchase stays pending and nothing is sent.
		if (buyingPlayer == null || !int.TryParse(product.definition.id.Substring(PRODUCT_PREFIX.Length), out shopId))
		{
			//購入中でないもの(前回の続きなど)は保留のまま
			return PurchaseProcessingResult.Pending;
		}

		JsonData obj = new JsonData();
		obj["shopId"] = shopId;
		obj["transactionId"] = buyingTransactionId ?? string.Empty;
		obj["receipt"] = product.receipt;

		WWWForm form = new WWWForm();
		form.AddField("uid", buyingPlayer.Uid);
		form.AddField("params", obj.ToJson());
		StartCoroutine(NetworkManager.Post((data) => PaymentFinish(data, product, shopId), form, "paymentAPI", 0));

		// Pending keeps the store transaction open until ConfirmPendingPurchase runs in
		// PaymentFinish.
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log("Purchaser: 購入失敗 " + (product != null ? product.definition.id : "") + " " + failureReason);
		// With buyingPlayer cleared, any later ProcessPurchase returns pending until BuyProduct
		// runs again.
		buyingPlayer = null;
		PurchaseController.lock_click = false;//同時押し防止を解除
	}

	//=============================================================================
	#endregion

	/// <summary>
	/// サーバーでの購入確認の後処理
	/// </summary>
	void PaymentFinish(SimpleJSON.JSONNode data, Product product, int shopId)
	{
		// The player is taken and the field cleared before the error check, so a failed check
		// still ends the purchase in progress.
		PlayerDataManager player = buyingPlayer;
		buyingPlayer = null;
		if (!multi.SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.None, string.Empty, "paymentAPI"))
		{
			PurchaseController.lock_click = false;
			return;
		}

		//サーバーに反映されたのでストアの購入を消費する
		storeController.ConfirmPendingPurchase(product);
		player.CurCrystal = data["player"]["crystal"].AsInt;

		int price = 0;
		int count = 0;
		// Price and count come from the matching shop entry; if none matches, both stay 0 in the
		// completion window.
		PurchaseManager.TempItemInfo info = PurchaseManager.tempItemInfo.Find((PurchaseManager.TempItemInfo a) => { return a.ID == shopId; });
		if (info != null)
		{
			price = info.price;
			count = info.count;
		}

		//3 は確認・完了ウィンドウのクリスタル
		if (PurchaseController.purchaseController != null)
		{
			PurchaseController.purchaseController.createCompleteWindow(price, count, PurchaseController.Goods_Crystal_ID);
		}
		else
		{
			// Without a purchase controller no window opens, so the click lock is released here
			// instead.
			PurchaseController.lock_click = false;
		}
	}
}
