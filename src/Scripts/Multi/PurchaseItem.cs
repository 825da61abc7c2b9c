/*
 * Holds one shop entry's id, count, price and sale flag, and shows price and count in its two Text
 * fields when PurchaseManager fills it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PurchaseItem : MonoBehaviour
{
    public int ID;
    public int Count;
    public int Price;
    public int Sale;
    public int Goods;
    public Text priceRender;
    public Text countRender;

    [SerializeField]
    Transform paretn;

    /// <summary>
    /// MultiDataから情報を受け取って画面に表示する
    /// </summary>
    /// <param name="id"></param>
    /// <param name="count"></param>
    /// <param name="price"></param>
    /// <param name="sale"></param>
    public void setInfo(int id,int count,int price,int sale)
    {
        ID = id;
        Count = count;
        Price = price;
        Sale = sale;
        // Goods is not set here, so it keeps whatever the inspector gave it.
        priceRender.text = Price.ToString();
        countRender.text = Count.ToString();
    }
}
