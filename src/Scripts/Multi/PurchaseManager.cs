/*
 * Fills a fixed row of PurchaseItem buttons from shop data and wires each button's click to
 * PurchaseController.OnPurchaseClickButton. SetItemInfo drops plain entries that share a sort
 * order with a sale entry, sorts the rest, and fills the buttons in that order. CheckItemByAge
 * uses the static age flags and the monthly total in Jdata to hide items that would pass the
 * limit, then picks a dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PurchaseManager : MonoBehaviour
{
    public PurchaseItem[] item;
    public static PurchaseManager purcheseMana;
    /// <summary>
    /// Set by PurchaseController.OnFinish; CheckItemByAge reads it, so it must run after a shop
    /// reply.
    /// </summary>
    public static SimpleJSON.JSONNode Jdata;


    //年齢ロック
    public static bool UnderAge_15;
    public static bool UnderAge_20;
    /// <summary>
    /// Limit for the under-20 case; CheckItemByAge lowers it to 5000 when UnderAge_15 is set.
    /// </summary>
    int Max_monthPayment = 20000;  //20歳以上の場合
    int monthPayment;

    public static List<TempItemInfo> tempItemInfo = new List<TempItemInfo>();

    private void Awake()
    {
        purcheseMana = this;
        UnderAge_15 = false;
        UnderAge_20 = false;
    }


    // Use this for initialization
    void Start()
    {
        // Runs in Start so PurchaseController.Awake has already set the static controller.
        for (int i = 0; i < item.Length; i++)
        {
            EventTrigger trigger = item[i].GetComponent<EventTrigger>();

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener(PurchaseController.purchaseController.OnPurchaseClickButton);

            // Replaces any triggers set in the inspector with this single click entry.
            trigger.triggers = new List<EventTrigger.Entry>();
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>
    /// データから値を取ってくる処理
    /// </summary>
    /// <param name="data"></param>
    public void SetItemInfo(SimpleJSON.JSONNode data)
    {
        // The static list is cleared so entries from an earlier reply do not carry over.
        tempItemInfo.Clear();

        Debug.Log("data = " + data.ToString());
        //まず全部入れ込む
        for (int i = 0; i < data.Count; i++)
        {
            tempItemInfo.Add(new TempItemInfo(data[i]["id"].AsInt, data[i]["count"].AsInt, data[i]["price"].AsInt, data[i]["sale"].AsInt,data[i]["sort_order"].AsInt));
        }

        // For example, ids 4 (sort 2, sale 0) and 9 (sort 2, sale 1) leave only id 9; sale entries
        // are never removed.
        tempItemInfo.RemoveAll(DuplicateSortOrder);

        // Ascending by sortOrder, so sort orders 3, 1, 2 fill buttons 0, 1, 2 with sort 1, 2, 3.
        tempItemInfo.Sort((TempItemInfo a, TempItemInfo b) => { return a.sortOrder - b.sortOrder; });

        //重複するやつ削除したり出力したり
        for (int i = 0; i < tempItemInfo.Count; i++) { Debug.Log("id = " + tempItemInfo[i].ID + " sort_order = " + tempItemInfo[i].sortOrder + " sale = " + tempItemInfo[i].sale); }

        //アイテムを表示する
        for (int i = 0; i < item.Length; i++)
        {
            // Extra buttons keep their previous values when there are fewer entries than buttons.
            if (i >= tempItemInfo.Count) { break; }
            item[i].setInfo(tempItemInfo[i].ID, tempItemInfo[i].count, tempItemInfo[i].price, tempItemInfo[i].sale);
        }
    }

    /// <summary>
    /// リストからsortOrderが重複するサブ商品を探し、重複を削除する
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool DuplicateSortOrder(TempItemInfo item)
    {
        //対象の商品がサブアイテムならば抜ける
        if(item.sale == 1) { return false; }

        //同じsortorderを持つサブ商品がいたら削除
        for(int i = 0; i < tempItemInfo.Count; i++)
        {
            // Only another entry with sale 1 at the same sort order causes removal.
            if (tempItemInfo[i].sortOrder == item.sortOrder && tempItemInfo[i].sale == 1)
            {
                Debug.Log("id: " + item.ID + " removed!");
                return true;
            }
        }

        Debug.Log("Index of duplicated item not found");
        return false;
    }


    public class TempItemInfo
    {
        public int ID;
        public int count;
        public int price;
        public int sale;
        public int sortOrder;

        public TempItemInfo(int id, int c, int p, int s, int sort)
        {
            ID = id;
            count = c;
            price = p;
            sale = s;
            sortOrder = sort;
        }
    }

    /// <summary>
    /// 年齢によって購入できないアイテムを非表示にします
    /// </summary>
    public void CheckItemByAge()
    {
        // Amount already spent this month, from the last shop reply.
        monthPayment = Jdata["monthPayment"].AsInt;
        if (UnderAge_20)//未成年の時
        {

            Max_monthPayment = 20000;

            if (UnderAge_15)//15歳未満の時
            {
                Max_monthPayment = 5000;
            }

            //購入できるアイテムがあるかどうか
            bool IsOverbuy = false;
            //限度額以下の時は表示　足りないものは見えないようにする
            for (int i = 0; i < 7; i++)
            {
                Debug.Log("Jdata[i][price]=" + Jdata["shop"][i]["price"].AsInt);
                // For example, with limit 5000, spent 4000 and price 1200, the total is 5200, so
                // the item is hidden.
                if (Max_monthPayment < monthPayment + item[i].Price)
                {
                    BlindingItem(i, false);
                }
                else
                {
                    BlindingItem(i, true);
                    // Becomes true as soon as one item fits under the limit.
                    IsOverbuy = true;
                }
            }
            //購入できるアイテムの有無に応じてウィンドウを変える
            if (!IsOverbuy)
            {
                // With nothing affordable the over-buy alert opens; otherwise the permission
                // window opens.
                PurchaseController.purchaseController.createOverBuyWindow();
            }
            else if(IsOverbuy)
            {
                PurchaseController.purchaseController.createPermWindow();
            }
        }
        else if (!UnderAge_20)//20歳以上の時
        {

            //まず表示させる
            for (int i = 0; i < 7; i++)
            {
                // Adults see all seven buttons again, including any hidden earlier.
                BlindingItem(i, true);
            }
        }
    }

    /// <summary>
    /// アイテムを非表示にする処理
    /// </summary>
    /// <param name="num"></param>
    /// <param name="active_is"></param>
    public void BlindingItem(int num, bool active_is)
    {
        // Buttons are found by the name "PurchaseButton(n)" under PurchasePanel in the crystal
        // window.
        CristalWindow.cristalWindow.transform.FindChild("PurchasePanel").FindChild("PurchaseButton(" + num + ")").gameObject.SetActive(active_is);
    }

}
