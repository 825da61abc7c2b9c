/*
 * Handles taps on one card of the card list through EventTrigger entries. A press dims the card
 * and Update counts the hold time; past 0.5 seconds it opens the card detail and sets isDetail, so
 * the click that follows the release does nothing. A short tap calls change or
 * OpenDetailFromCardList, depending on CardListManager.state.
 */
namespace PartySelectScene{
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DataManager;

//カード一覧の各カードにつける。タップで入れ替え (選択中のとき) か詳細、長押しで詳細
public class ButtonAttachedToCardList : MonoBehaviour
{
    EventTriggerManager eventtrigger;
    int index;
    Card card;

    bool tapStart;
    float tapTime;
    bool isDetail = false;
    bool triggerAdded = false;
    Color dark = new Color(0.7843f,0.7843f,0.7843f,1f);
    Color defaultcolor = new Color(1f,1f,1f,1f);

    //並べ替えのたびに呼ばれる (i番目のカード)
    public void init(int i, EventTriggerManager manager, Card data)
    {
        index = i;
        eventtrigger = manager;
        card = data;
        // Index, manager and card are refreshed on every call, but the three listeners are added
        // only once, so repeated sorting does not stack duplicate handlers.
        if(triggerAdded)
        {
            return;
        }
        EventTrigger eventTrigger = GetComponent<EventTrigger>();
        if(eventTrigger == null)
        {
            eventTrigger = gameObject.AddComponent<EventTrigger>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((x)=>{ForPointerDown();});
        eventTrigger.triggers.Add(entry);

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerUp;
        entry2.callback.AddListener((x)=>{ForPointerUp();});
        eventTrigger.triggers.Add(entry2);

        EventTrigger.Entry entry3 = new EventTrigger.Entry();
        entry3.eventID = EventTriggerType.PointerClick;
        entry3.callback.AddListener((x)=>{ForPointerClick();});
        eventTrigger.triggers.Add(entry3);
        triggerAdded = true;
    }

    void Update ()
    {
        if(tapStart)
        {
            tapTime += Time.deltaTime;
            //0.5秒押し続けたら詳細
            if(tapTime > 0.5f)
            {
                GetComponent<Image>().color = defaultcolor;
                tapStart = false;
                tapTime = 0;
                isDetail = true;
                eventtrigger.OpenDetailFromCardList(index);
            }
        }
    }

    public void ForPointerDown()
    {
        // Clearing isDetail on each press lets a new tap work after an earlier long press.
        isDetail = false;
        tapStart = true;
        tapTime = 0;
        GetComponent<Image>().color = dark;
    }

    public void ForPointerUp()
    {
        tapStart = false;
        tapTime = 0;
        GetComponent<Image>().color = defaultcolor;
    }

    public void ForPointerClick()
    {
        tapStart = false;
        tapTime = 0;
        // A long press has already opened the detail, and no action is taken while
        // CardListManager.isView is 0.
        if(isDetail || eventtrigger == null || eventtrigger.CardListManager.isView == 0)
        {
            return;
        }
        GetComponent<Image>().color = defaultcolor;
        if(eventtrigger.CardListManager.state == 0)
        {
            //パーティかホームキャラの入れ替え
            eventtrigger.change(index);
        }
        else
        {
            eventtrigger.OpenDetailFromCardList(index);
        }
    }
}
}
