/*
 * Runs a shop UI. Each of the three currency buttons gets press animations, and on release it asks
 * "shopAPI" for shop data, then builds the matching shop window from the reply. Item clicks open a
 * confirmation window; for the crystal goods id they instead request a transaction id from
 * "paymentBeforeAPI" and pass it to Purchaser. Replies from "paymentAPI" update PlayerDataManager
 * and open a completion window. curWindow holds whichever window was created last, saveWindow
 * keeps the last shop window for loadWindow, and the static lock_click stops a second crystal
 * request until a reply, completion or unLock clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class PurchaseController : MonoBehaviour
{
    /// <summary>
    /// Goods ids are sent as "goods" to shopAPI, select the window type in OnFinish and are
    /// compared with PurchaseItem.Goods.
    /// </summary>
    public const int Goods_Heart_ID = 3;
    public const int Goods_Evi_ID = 2;
    public const int Goods_Crystal_ID = 1;
    /// <summary>
    /// Only the first instance to run Awake is stored here; PurchaseManager.Start reads it, so this
    /// Awake must run before that.
    /// </summary>
    public static PurchaseController purchaseController;

    [SerializeField]
    PlayerDataManager playerData;
    AssetBundleManifest manifest;
    [SerializeField]
    Button cristalButton;
    [SerializeField]
    Button ebiButton;
    [SerializeField]
    Button heartButton;
    [SerializeField]
    EventTrigger cristalTrigger;
    [SerializeField]
    EventTrigger eviTrigger;
    [SerializeField]
    EventTrigger heartTrigger;
    [SerializeField]
    Animator heartButtonAnimator;
    [SerializeField]
    Animator eviButtonAnimator;
    [SerializeField]
    Animator cristalButtonAnimator;

    [SerializeField]
    Transform parent;
    [SerializeField]
    GameObject curtain;

    /// <summary>
    /// Every create method below overwrites this, so it holds only the most recently created
    /// window.
    /// </summary>
    Window curWindow;
    public Window CurWindow
    {
        get { return curWindow; }
        set { curWindow = value; }
    }

    Window preWindow;
    public Window PreWindow
    {
        get { return preWindow; }
        set { preWindow = value; }
    }

    /// <summary>
    /// Set only in OnFinish after a shop window is built; dialogs created later do not touch it.
    /// </summary>
    Window saveWindow;
    public Window SaveWindow
    {
        get { return saveWindow; }
        set { saveWindow = value; }
    }

    public GameObject Curtain
    {
        get { return curtain; }
        //curtainのgetだけ用意すればいい
    }

    /// <summary>
    /// Result of the last instanceWindow call, which is null when the window already exists under
    /// parent.
    /// </summary>
    GameObject shopWindowObject;

    GameObject heartWindowObject;
    GameObject evidenceWindowObject;
    GameObject cristalWindowObject;

    /// <summary>
    /// Remembered from CreateShopWindow because OnFinish receives only the server reply and must
    /// still know which window to build.
    /// </summary>
    int goods;
    /// <summary>
    /// Written by OnPurchaseClickButton and read later by PaymentBefore, so a second click before
    /// the reply replaces the id that is bought.
    /// </summary>
    int shopId;

    private void Awake()
    {
        // A second controller leaves the static reference pointing at the first.
        if (purchaseController == null)
        {
            purchaseController = this;
        }
    }

    // Use this for initialization
    void Start()
    {

        // Each button's release opens the shop for the goods id given here.
        setButtonTriggers(heartTrigger, heartButtonAnimator, Goods_Heart_ID);
        setButtonTriggers(eviTrigger, eviButtonAnimator, Goods_Evi_ID);
        setButtonTriggers(cristalTrigger, cristalButtonAnimator, Goods_Crystal_ID);

        lock_click = false;
    }

    /// <summary>
    /// ボタンにそれぞれのトリガーを登録する
    /// </summary>
    /// <param name="trigger"></param>
    /// <param name="animator"></param>
    /// <param name="window"></param>
    private void setButtonTriggers(EventTrigger trigger, Animator animator, int window)
    {
        // Down shows the pressed state, exit clears it if the pointer leaves before release, and
        // up plays the click and opens the shop.
        setTrigger(trigger, animator, EventTriggerType.PointerDown, window);
        setTrigger(trigger, animator, EventTriggerType.PointerExit, window);
        setTrigger(trigger, animator, EventTriggerType.PointerUp, window);
    }

    /// <summary>
    /// ボタンにアニメーター用のトリガーを登録する
    /// </summary>
    /// <param name="trigger"></param>
    /// <param name="animator"></param>
    /// <param name="type"></param>
    /// <param name="window"></param>
    private void setTrigger(EventTrigger trigger, Animator animator, EventTriggerType type, int window)
    {
        // The list is created only when the inspector left it null, so existing entries are kept
        // and these are added after them.
        if (trigger.triggers == null) trigger.triggers = new List<EventTrigger.Entry>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        switch (type)
        {
            case EventTriggerType.PointerExit:
                entry.callback.AddListener((eventData) =>
                {
                    animator.SetBool("Pressed", false);
                });
                break;
            case EventTriggerType.PointerDown:
                entry.callback.AddListener((eventData) =>
                {
                    animator.SetBool("Pressed", true);
                });
                break;
            case EventTriggerType.PointerUp:
                entry.callback.AddListener((eventData) =>
                {
                    animator.SetTrigger("Clicked");
                    // The goods id is captured by the lambda, so each button always opens its own
                    // shop.
                    CreateShopWindow(window);
                });
                break;
            default:
                // Any other event type gets no entry and nothing is added.
                entry = null;
                break;
        }
        if (entry != null)
        {
            trigger.triggers.Add(entry);
        }
    }

    //=============================================================================
    #region ショップウィンドウ表示処理
    //=============================================================================

    /// <summary>
    /// ショップウィンドウ表示
    /// </summary>
    /// <param name="goods"></param>
    public void CreateShopWindow(int goods)
    {
        // Buttons stay disabled until OnFinish re-enables them, on error or after the window is
        // built.
        setInteractable(false);//それぞれのボタンを押せなくするよ
        if (curWindow != null)
        {
            // The window in front is told to finish before the new request goes out.
            curWindow.IsFinished();
            Debug.Log("curWindowFinish");
        }

        // Only the error branch of OnFinish hides the curtain again.
        curtain.SetActive(true);

        this.goods = goods;
        isLocked = false;
        JsonData data = new JsonData();
        // For example, goods 3 is sent as the params string {"goods":3}.
        data["goods"] = goods;
        string pram = data.ToJson();

        WWWForm form = new WWWForm();
        form.AddField("uid", playerData.Uid);
        form.AddField("params", pram);
        StartCoroutine(NetworkManager.Post(OnFinish, form, "shopAPI", 0));
    }

    /// <summary>
    /// ショップデータの取得後のウィンドウ生成を行います
    /// </summary>
    /// <param name="data"></param>
    public void OnFinish(SimpleJSON.JSONNode data)
    {
        // On an API error every lock set for this request is undone: click lock, buttons and
        // curtain.
        if (!multi.SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.None, string.Empty, "shopAPI"))
        {
            lock_click = false;//同時タッチ防止を解除
            setInteractable(true);
            curtain.SetActive(false);
            return;
        }

        Debug.Log("shopのデータ" + data.ToString() + "おわり");
        // Kept static so PurchaseManager.CheckItemByAge can read monthPayment and the shop prices
        // later.
        PurchaseManager.Jdata = data;

        switch (goods)
        {
            case Goods_Heart_ID:
                shopWindowObject = instanceWindow("HeartShopWindow");
                // When the window already exists, instanceWindow returns null, so the stored
                // object keeps the earlier instance and GetInstance receives null.
                if (shopWindowObject != null)
                {
                    heartWindowObject = shopWindowObject;
                }
                curWindow = HeartWindow.GetInstance(shopWindowObject, data["shop"]);
                Debug.Log("curWindow is " + curWindow);
                break;

            case Goods_Evi_ID:
                shopWindowObject = instanceWindow("EvidenceShopWindow");
                if (shopWindowObject != null)
                {
                    evidenceWindowObject = shopWindowObject;
                }
                curWindow = EvidenceWindow.GetInstance(shopWindowObject, data["shop"]);
                Debug.Log("curWindow is " + curWindow);
                break;

            case Goods_Crystal_ID:
                shopWindowObject = instanceWindow("CristalShopWindow");
                if (shopWindowObject != null)
                {
                    cristalWindowObject = shopWindowObject;
                }
                curWindow = CristalWindow.GetInstance(shopWindowObject, data["shop"]);
                Debug.Log("curWindow is " + curWindow);
                break;
        }
        // Saved so loadWindow can bring the shop back after a dialog has replaced curWindow.
        saveWindow = curWindow;
        setInteractable(true);
    }

    //=============================================================================
    #endregion

    //=============================================================================
    #region 購入完了ウィンドウ生成

    //=============================================================================

    public void createCompleteWindow(int pric, int coun, int good)
    {
        //同時に押してしまうと2個ウィンドウが出てしまうので
        lock_click = false;

        // The lock is cleared first so the next crystal purchase can start.
        curWindow = PurchaseCompleteWindow.GetInstance(instanceWindow("PurchaseCompleteWindow"), pric, coun, good);
    }

    //=============================================================================
    #endregion

    //=============================================================================
    #region 年齢認証ウィンドウ生成

    //=============================================================================
    public void createAgeWindow()
    {
        // Like the other create methods, this passes on instanceWindow's result, which is null
        // when that window is already open.
        curWindow = AgeVerificationWindow.GetInstance(instanceWindow("AgeVerificationWindow"));
    }
    //=============================================================================
    #endregion

    //=============================================================================
    #region 未成年向け機能ウィンドウ生成

    //=============================================================================
    public void createPermWindow()
    {
        curWindow = CheckPermissionWindow.GetInstance(instanceWindow("CheckPermissionWindow"));
    }
    //=============================================================================
    #endregion

    //=============================================================================
    #region 購入できませんウィンドウ生成

    //=============================================================================
    public void createPermNoneWindow()
    {
        curWindow = PermissionNoneWindow.GetInstance(instanceWindow("PermissionNoneWindow"));
    }
    //=============================================================================
    #endregion

    public void createOverBuyWindow()
    {
        curWindow = OverBuyAlartWindow.GetInstance(instanceWindow("OverBuyAlartWindow"));
    }

    /// <summary>
    /// 不足ウィンドウを生成します
    /// </summary>
    /// <param name="item_num"></param>
    public void createShortageWindow(int item_num)
    {
        curWindow = ShortageWindow.GetInstance(instanceWindow("ShortageWindow"), item_num);
    }

    //大事ウィンドウ
    public void createImportantWindow()
    {
        curWindow = ImportantWindow.GetInstance(instanceWindow("ImportantWindow"));
    }

    //保存していたshopウィンドウを現在のウィンドウに戻す
    public void loadWindow()
    {
        // Nothing changes when no shop window has been built yet.
        if (saveWindow != null)
        {
            curWindow = saveWindow;
        }
    }

    /// <summary>
    /// タッチをできないようにする関数　ボタンに全部かけてる
    /// </summary>
    /// <param name="action"></param>
    private void setInteractable(bool action)
    {
        // Each button is checked separately, so a scene may omit any of them.
        if (heartButton != null)
        {
            heartButton.interactable = action;
        }
        if (ebiButton != null)
        {
            ebiButton.interactable = action;
        }
        if (cristalButton != null)
        {
            cristalButton.interactable = action;
        }
        Debug.Log("SetInteractable" + action);
    }

    //=============================================================================
    #region ウィンドウを生成

    //=============================================================================
    /// <summary>
    /// ウィンドウを生成する
    /// </summary>
    /// <param name="windowName"></param>
    /// <returns></returns>
    private GameObject instanceWindow(string windowName)
    {
        //現在のシーンにCloneつきでウィンドウがなかったら
        if (parent.FindChild(windowName + "(Clone)") == null)
        {
            //prefabsからウィンドウのプレハブを引っ張ってきて
            GameObject load = (GameObject)Resources.Load("Prefabs/" + windowName);
            // Instantiate names the clone "<name>(Clone)", which is exactly the name the check
            // above looks for.
            GameObject obje;
            obje = Instantiate(load);
            // Passing false keeps the prefab's local layout instead of its world position under
            // the new parent.
            obje.transform.SetParent(parent, false);
            //1/1にする処理
            obje.transform.localScale = new Vector3(1f, 1f, 1f);
            return obje;
        }
        // Returning null when the window already exists stops duplicate windows; callers pass this
        // null on unchanged.
        return null;
    }

    //=============================================================================
    #endregion
    //=============================================================================
    #region 購入完了の挙動

    //=============================================================================

    int api_priceTo;
    /// <summary>
    /// Cached for PurchaseFinish, whose callback gets only the reply and needs these values for the
    /// completion window.
    /// </summary>
    int api_countTo;
    int api_goodsTo;

    public void ItemPurchaseProcess(int shopId, int price, int count, int goods)
    {
        //料金と個数を登録
        api_priceTo = price;
        api_countTo = count;
        api_goodsTo = goods;
        //ゴールドとかクリスタルとか

        JsonData data = new JsonData();
        data["shopId"] = shopId;
        // An empty transactionId is sent on this path; only the crystal path gets a real one from
        // paymentBeforeAPI.
        data["transactionId"] = string.Empty;
        //データをあげる（送る）ことが目的だから値はからでいい
        string pram = data.ToJson();

        WWWForm form = new WWWForm();
        form.AddField("uid", playerData.Uid);
        form.AddField("params", pram);
        StartCoroutine(NetworkManager.Post(PurchaseFinish, form, "paymentAPI", 0));
    }

    public void PurchaseFinish(SimpleJSON.JSONNode data)
    {
        // The check window is closed before the error check, so it goes away even when payment
        // fails.
        PurchaseCheckWindow.checkWindow.IsFinished();
        if (!multi.SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.None, string.Empty, "paymentAPI"))
        {
            return;
        }
        Debug.Log("ショップ購入の後処理");
        Debug.Log(data);
        // Server values replace the local balances and heart recovery timer outright.
        playerData.CurCrystal = data["player"]["crystal"].AsInt;
        playerData.CurEvi = data["player"]["evi"].AsInt;
        playerData.CurHeart = data["player"]["heart"].AsInt;
        playerData.HeartCurSeconds = data["player"]["heartCureSeconds"].AsInt;
        playerData.HeartCurTime = data["player"]["heartCureTime"];

        // Goes through the static instance with the price, count and goods cached by
        // ItemPurchaseProcess.
        purchaseController.createCompleteWindow(api_priceTo, api_countTo, api_goodsTo);
    }

    //=============================================================================
    #endregion

    //=============================================================================
    #region    ショップボタンが押されたら、ウィンドウを作る
    //=============================================================================

    public void OnPurchaseClickButton(BaseEventData eventData)
    {
        // The selected object must carry a PurchaseItem; its ID, price and count drive the rest of
        // this method.
        PurchaseItem ele = eventData.selectedObject.GetComponent<PurchaseItem>();//どどんとあるやつ
        
        shopId = ele.ID;

        // Non-crystal goods open a confirmation window without any server call and without
        // checking lock_click.
        if (ele.Goods != PurchaseController.Goods_Crystal_ID)
        {
            Debug.Log("goods = " + ele.Goods);
            curWindow = PurchaseCheckWindow.GetInstance(instanceWindow("PurchaseCheckWindow"), shopId, ele.Price, ele.Count, ele.Goods);
            return;
        }
        else if (!lock_click)
        {
            Debug.Log("クリスタルショップウィンドウ生成");
            // Set before the request; cleared by PaymentBefore on error, by createCompleteWindow
            // or by unLock.
            lock_click = true;
            Debug.Log("ID = " + ele.ID);
            JsonData obj = new JsonData();
            // The shop id comes from the item's ID set by PurchaseItem.setInfo.
            obj["shopId"] = ele.ID;//決められている商品IDしか使えない
            WWWForm bi = new WWWForm();
            bi.AddField("uid", playerData.Uid);
            bi.AddField("params", obj.ToJson());
            StartCoroutine(NetworkManager.Post(PaymentBefore, bi, "paymentBeforeAPI", 0));
        }
    }

    public void PaymentBefore(SimpleJSON.JSONNode data)
    {
        // On error only the click lock is released; no window is opened.
        if(!multi.SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.None, string.Empty, "paymentBeforeAPI"))
        {
            lock_click = false;//同時押し防止を解除
            return;
        }
        if (isLocked)//年齢ロックを解除する
        {
            isLocked = false;
        }
        Debug.Log(data);
        // When Purchaser fails to initialize, nothing is bought and lock_click stays set until
        // unLock or completion.
        if (Purchaser.Instance.Initialize())
        {
            Purchaser.Instance.BuyProduct(shopId, data["transactionId"], playerData);
        }
    }
    //=============================================================================
    #endregion

    private bool isLocked;

    /// <summary>
    /// Static, so the lock is shared with code outside this instance, such as the retry path
    /// through unLock.
    /// </summary>
    public static bool lock_click;

    //リトライAPIの時
    public void unLock() { lock_click = false; }
}
