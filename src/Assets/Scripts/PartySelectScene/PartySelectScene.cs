/*
 * Drives the touch and display logic of a party-selection screen. A party-member button tells a
 * long press apart from a click: a hold of over 0.5 s opens member details, and a click starts a
 * card change. The card-list view creates one object per card, named "Card0", "Card1" and so on,
 * under a parent. It sorts the manager's card list in place and fills each object from the sorted
 * order, caching icon and name sprites loaded from asset bundles in the game cache path. Smaller
 * classes highlight one of a row of buttons, forward party choices when not locked, and play a
 * frame-counted open/close animation.
 */
namespace PartySelectScene{
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DataManager;

using multi;


using torretroLib;


using UnityEngine.EventSystems;

/// <summary>
/// Sits on a party-member slot and sends it to either the member detail view (long press) or a card
/// change (click) on the shared EventTriggerManager, cancelling both while the view manager reports
/// a swipe.
/// </summary>
public class ButtonAttachedToMember : MonoBehaviour
{
    public EventTriggerManager Manager;
    public int partynumber;
    public int membernumber;
    bool clicked;
    /// <summary>
    /// Counts pointer-downs since the last reset by ForPointerUp or ForPointerClick; ForPointerUp
    /// compares it with Manager.hold.
    /// </summary>
    int counter = 0;
    float ClickedPositionx;
    float ClickedPositiony;
    /// <summary>
    /// Set once a long press has opened the detail view, so the PointerUp and PointerClick that
    /// follow the same press return early and do not also start a card change.
    /// </summary>
    bool isDetail = false;

    /// <summary>
    /// tapStart is true from pointer-down until release or cancel; tapTime sums Time.deltaTime over
    /// that span in seconds.
    /// </summary>
    bool tapStart;
    float tapTime;
    /// <summary>
    /// Tint shown while the slot is pressed; defaultcolor puts back plain white.
    /// </summary>
    Color dark = new Color(0.7843f,0.7843f,0.7843f,1f);
    Color defaultcolor = new Color(1f,1f,1f,1f);
    // Use this for initialization
    void Start ()
    {
        
        // The handlers are wired only when an EventTrigger component is present; without one, none
        // of the pointer methods below are ever called.
        EventTrigger eventTrigger = GetComponent<EventTrigger>();
        if(eventTrigger)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerUp;
            entry.callback.AddListener((x)=>{ForPointerUp();});
            eventTrigger.triggers.Add(entry);
        

            EventTrigger.Entry entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerDown;
            entry2.callback.AddListener((x)=>{ForPointerDown();});
            eventTrigger.triggers.Add(entry2);

            EventTrigger.Entry entry3 = new EventTrigger.Entry();
            entry3.eventID = EventTriggerType.PointerClick;
            entry3.callback.AddListener((x)=>{ForPointerClick();});
            eventTrigger.triggers.Add(entry3);
        }
    }
    
    // Update is called once per frame
    void Update () {
        // Long-press detection runs per frame only while a press is in progress.
        if(tapStart)
        {
            tapTime += Time.deltaTime;
            // A swipe on the view cancels the press and resets the timer, so scrolling past a slot
            // never opens details.
            if(Manager.ViewManager.OnSwipe)
            {
                tapStart = false;
                tapTime = 0;
                return;
            }
            // Past 0.5 s of holding, details open right away, without waiting for release. For
            // example, at 60 fps this is about the 31st frame of the hold.
            if(tapTime > 0.5f)
            {   
                
                Manager.ViewManager.disappear();
                Manager.OpenDetailFromParty(partynumber,membernumber);
                GetComponent<Image>().color = defaultcolor;
                clicked = false;
                tapStart = false;
                // Marks this press as consumed so the later release and click are ignored.
                isDetail = true;
                tapTime = 0;
            }
        }
    }

    /// <summary>
    /// Starts a new press: clears the long-press flag, restarts the timer and darkens the slot.
    /// </summary>
    public void ForPointerDown() 
    { 
        isDetail = false;
        tapStart = true;
        tapTime = 0;
        counter +=1;
        GetComponent<Image>().color = dark;
    }

    /// <summary>
    /// Ends the press timer. Unless a long press already opened details, it restores the colour and
    /// may open details when the pointer-down count has reached Manager.hold.
    /// </summary>
    public void ForPointerUp() 
    { 
        tapStart = false;
        tapTime = 0;
        // When details were opened by Update, this returns before counter is reset.
        if(isDetail)
        {
            return;
        }
        GetComponent<Image>().color = defaultcolor;
        // Opens details only if at least Manager.hold pointer-downs were counted and no swipe is
        // in progress.
        if(counter >=Manager.hold && !Manager.ViewManager.OnSwipe)
        {
            
            Manager.ViewManager.disappear();
            Manager.OpenDetailFromParty(partynumber,membernumber);
            GetComponent<Image>().color = defaultcolor;
        }
        counter = 0;
    }
    /// <summary>
    /// A plain click with no swipe hides the view and asks the manager to change the card in this
    /// party slot. A click right after a long press is skipped through isDetail.
    /// </summary>
    public void ForPointerClick() 
    {
        tapStart =false;
        tapTime = 0;
        if(isDetail)
        {
            return;
        }
        // During a swipe the click is dropped and counter keeps its value.
        if(!Manager.ViewManager.OnSwipe)
        {
            GetComponent<Image>().color = defaultcolor;
            Manager.ViewManager.disappear();
            Manager.PartyCardChangeFor(partynumber,membernumber);
            counter = 0;
        }
    }
}
/// <summary>
/// Shows the "on" sprite for one selected button and the "off" sprite for the others.
/// </summary>
public class ButtonsSpriteManager : MonoBehaviour
{
    public Sprite[] Onbuttons;
    public Sprite[] Offbuttons;
    public Image[] images;

    /// <summary>
    /// The loop assumes all three arrays hold at least three entries. An index outside 0–2 leaves
    /// every button showing its off sprite.
    /// </summary>
    int NumberOfButton = 3;

    public void SetButtonSprite(int i)
    {
        for (int j = 0; j < NumberOfButton; j++)
        {
            if(j == i)
            {
                images[j].sprite = Onbuttons[j];
            }
            else
            {
                images[j].sprite =Offbuttons[j];
            }
        }
    }
}
/// <summary>
/// Owns the scrolling card list: creates card objects, sorts the card data and writes sprites,
/// level and skill text into the objects in sorted order. It also runs the sort window and the
/// name/skill display toggle.
/// </summary>
public class CardListViewManager : MonoBehaviour
{
    public SoundManager Sound;
    public PartySelectSceneAnimationManager Animation;
    public ScrollRect ScrollView;

    public GameObject SortObject;

    public GameObject WholeObject;
    public PartySelectSceneManager Manager;

    public Sprite[] SortButtonOnSprite;
    public Sprite[] SortButtonOffSprite;
    public Image[] SortButtonsImage;

    int NumberOfSortButton = 8;
    public EventTriggerManager eventtrigger;

    /// <summary>
    /// Set to 0 by OpenSelect and OpenListHome and to 1 by OpenList, alongside the animation mode
    /// passed on.
    /// </summary>
    public int state;
    [SerializeField] Image sortButton;
    [SerializeField] Button button;
    public Image ChangeFlagImg;
    public Sprite[] ChangeFlagSprite;
    int cardListCount;
    /// <summary>
    /// Current sort kind 0–7, as mapped in SortCardList.
    /// </summary>
    int sort;
    /// <summary>
    /// 0 shows the card-name image on each card, 1 shows the skill text; persisted under
    /// "carddisplay".
    /// </summary>
    int display;
    public int isView;

    /// <summary>
    /// After init this refers to the same List object as Manager.CardList, so sorting it reorders
    /// the manager's list as well.
    /// </summary>
    List<DataManager.Card> Cardlist = new List<DataManager.Card>();
    /// <summary>
    /// Card GameObjects in creation order; createCards relies on it being empty at start, because
    /// it indexes new entries by loop counter.
    /// </summary>
    List<GameObject> card = new List<GameObject>();
    List<Sprite> cardIconls = new List<Sprite>();
    /// <summary>
    /// Sprite caches keyed by bundle file name, "&lt;SystemName&gt;_iconl" and
    /// "&lt;SystemName&gt;_iconl_name"; a cached entry is reused on every later sort instead of
    /// reloading.
    /// </summary>
    Dictionary<string, Sprite> cardIconL = new Dictionary<string, Sprite>();
    Dictionary<string, Sprite> cardName = new Dictionary<string, Sprite>();

    public Transform CardParent;
    public GameObject CardObj;
    /// <summary>
    /// Static handle to the most recently awakened instance, set in Awake.
    /// </summary>
    public static CardListViewManager cardList;

    Sprite cardlSp;
    Sprite cardSpName;
    /// <summary>
    /// Besides setting the static instance, this turns off vSync and caps the frame rate at 60,
    /// which affects the whole application.
    /// </summary>
    void Awake(){
        isView = 0;
        cardList = this;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

    }
    /// <summary>
    /// Flips display between 0 and 1, saves it to PlayerPrefs and switches every card between skill
    /// text and name image, with the matching flag sprite.
    /// </summary>
    public void ChangeDisplay()
    {
        
        if(display == 0)
        {
            display = 1;
            PlayerPrefs.SetInt("carddisplay", 1);
            ToSkillExplanation();
            ChangeFlagImg.sprite = ChangeFlagSprite[1];
        }
        else
        {
            display = 0;
            PlayerPrefs.SetInt("carddisplay", 0);
            ToCardName();
            ChangeFlagImg.sprite = ChangeFlagSprite[0];
        }
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Looks up each card object by its "Card&lt;i&gt;" name, so createCards must have run for
    /// every index in Manager.CardList.
    /// </summary>
    void ToSkillExplanation()
    {
        for(int i = 0; i < Manager.CardList.Count; i++)
        {
            GameObject obj = CardParent.FindChild("Card" + i).gameObject;
            obj.transform.FindChild("skillDetail").gameObject.SetActive(true);
            obj.transform.FindChild("cardName").gameObject.SetActive(false);
        }
    }

    void ToCardName()
    {
        for(int i = 0; i < Manager.CardList.Count; i++)
        {
            GameObject obj = CardParent.FindChild("Card" + i).gameObject;
            obj.transform.FindChild("skillDetail").gameObject.SetActive(false);
            obj.transform.FindChild("cardName").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Instantiates one CardObj per card and names it "Card&lt;i&gt;". Later lookups by name depend
    /// on these names and indices.
    /// </summary>
    void createCards(){
        List<Card> cardlist =  Manager.CardList;
        int length = cardlist.Count;
        for (int i = 0;i < length;i++){
            card.Add (Instantiate(CardObj));
            card[i].name = "Card" + i;
            if (card != null)
            {
                card[i].SetActive(true);
            }
            else
            {
                 Debug.LogWarning("PartySelect: Fail loading Card Image");
                 card[i].SetActive(false);
            }
            // worldPositionStays is false, so the copy keeps its prefab-local layout under
            // CardParent.
            card[i].transform.SetParent(CardParent,false);
            
        }
        
    }
    /// <summary>
    /// Loads the icon for each card one after another, waiting for each load before starting the
    /// next, and then empties the card object list.
    /// </summary>
    IEnumerator iconloadStart(){
        List<Card> cardlist =  Manager.CardList;
        for (int i = 0;i < cardlist.Count; i++){
            yield return StartCoroutine(iconlLoad(cardlist[i].SystemName,i));

        }
        card.Clear();
    }
    /// <summary>
    /// Reads the "&lt;fileName&gt;_iconl" bundle from the local cache and puts its
    /// "&lt;fileName&gt;_iconl.png" sprite on card object i. A failed load only logs and leaves the
    /// sprite as it was.
    /// </summary>
    IEnumerator iconlLoad(string fileName,int i)
    {
        using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + fileName + "_iconl"))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            
            if (bundle != null)
            {
                Sprite sp = bundle.LoadAsset<Sprite>(string.Format("{0}.png", fileName + "_iconl"));

                card[i].GetComponent<Image>().sprite = sp;
                
                // Unload(false) frees the bundle but keeps the loaded sprite alive for the image
                // using it.
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("CardListViewManager: ");
                print("Fail to Load: " + fileName);
            }
        }
    }
    /// <summary>
    /// Empties both sprite caches so the next setCardListSprite pass reloads every icon and name
    /// from the bundles.
    /// </summary>
    public void CardSpriteClear(){
        cardIconL.Clear();
        cardName.Clear();
    }

    /// <summary>
    /// Must run before any sorting: it creates the card objects, reads the saved sort kind and
    /// display mode, and fills every card in list order. It then sorts and starts the coroutine
    /// that refills the cards in sorted order.
    /// </summary>
    public void init(){
        createCards();
        
        sort = Manager.Party.SortKind;
        SortButtonSprite(sort);

        display = PlayerPrefs.GetInt("carddisplay", 0);
        
        // cardListCount is fixed here; every sort method loops up to this count, not the list's
        // current Count.
        Cardlist = Manager.CardList;
        cardListCount = Cardlist.Count;
        for (int i = 0;i < cardListCount; i++){
            GameObject obj = CardParent.FindChild("Card" + i).gameObject;
                       
            int level = Cardlist[i].Level;
            // Binds card object i to the card currently at index i. setCardListSprite rebinds it
            // after sorting.
            obj.GetComponent<ButtonAttachedToCardList>().init(i,eventtrigger,Cardlist[i]);

            Transform levelImg = obj.transform.FindChild("levelImage");
            if(levelImg){
                Text levelText = levelImg.GetComponent<Text>();
                if (levelText)
                {
                    levelText.text = level.ToString();

                }
                else
                {
                    Debug.LogWarning("CardListViewManager: Fail Loading levelImgText");
                }
            }
            

            Transform detail = obj.transform.FindChild("skillDetail");
            if(detail){
                Text detailText = detail.GetComponent<Text>();
                if (detailText)
                {
                    detailText.text = getDetailText(Cardlist[i]);

                }
                else
                {
                    Debug.LogWarning("CardListViewManager: Fail Loading levelImgText");
                }
            }

            Transform cardname = obj.transform.FindChild("cardName");
            if(cardname){
                Image namei = cardname.GetComponent<Image>();
                if (namei)
                {
                    // The name sprite here comes from ResourceManager; the sorted refill replaces
                    // it with the bundle-loaded one.
                    namei.sprite = ResourceManager.cardName(Cardlist[i].SystemName);
                }
                else
                {
                    Debug.LogWarning("CardListViewManager: Fail Loading levelImgText");
                }
            }

            
        }
        // Puts the saved display mode on the newly filled cards.
        if(display == 0)
        {
            ToCardName();
        }
        else
        {
            ToSkillExplanation();
        }
        

        // Sorting first matters: setCardListSprite writes Cardlist[i] into object "Card<i>", so
        // the objects follow the new order.
        SortCardList();
        SetCardListSprite();
    }
    /// <summary>
    /// Two lines: the sub-skill name, then its description.
    /// </summary>
    string getDetailText(Card card)
    {
        string text = card.SubSkill.Name + "\n";
        text += card.SubSkill.Desc;
        return text;
    }

    /// <summary>
    /// Plays sound 0, animates back from the card list to party selection and clears isView.
    /// </summary>
    public void Return(){
        Sound.effectsound(0);
        Animation.CardListToPartySelect();
        isView = 0;
        
        
    }
    /// <summary>
    /// OpenSelect, OpenList and OpenListHome differ only in the state value and the animation mode
    /// (0, 1 or 2) passed to PartySelectToCardList.
    /// </summary>
    public void OpenSelect(){
        state = 0;
        Animation.PartySelectToCardList(0);
        
        
    }
    public void OpenList(){
        state = 1;
        Animation.PartySelectToCardList(1);
        
    }
    public void OpenListHome(){
        state = 0;
        Animation.PartySelectToCardList(2);
        
    }
    /// <summary>
    /// Locks horizontal scrolling while the sort window is open, then activates the window's parent
    /// and plays its open animation.
    /// </summary>
    public void SortAppear(){
        Sound.effectsound(0);
        ScrollView.horizontal = false;
        SortObject.transform.parent.gameObject.SetActive(true);
        (SortObject).GetComponent<PartySelectSceneWindowAnimationManager>().openPerform();
    }
    /// <summary>
    /// Closes the sort window without changing the order and unlocks horizontal scrolling.
    /// </summary>
    public void CloseSort(){
        Sound.effectsound(0);
        Sound.effectsound3(4);
        ScrollView.horizontal = true;
        (SortObject).GetComponent<PartySelectSceneWindowAnimationManager>().closePerform();
    }

    /// <summary>
    /// Same on/off scheme as ButtonsSpriteManager, over eight sort buttons; the three sprite and
    /// image arrays need at least eight entries.
    /// </summary>
    void SortButtonSprite(int i)
    {
        for (int j = 0; j < NumberOfSortButton; j++)
        {
            if(j == i)
            {
                SortButtonsImage[j].sprite = SortButtonOnSprite[j];
            }
            else
            {
                SortButtonsImage[j].sprite = SortButtonOffSprite[j];
            }
        }
    }
    
    /// <summary>
    /// Applies sort kind i: stores it on the party and locally, reorders the list, starts refilling
    /// the cards, closes the window and highlights button i.
    /// </summary>
    public void ForSortButton(int i)
    {
        Sound.effectsound(0);
        Sound.effectsound2(3);
        Sound.effectsound3(4);
        Manager.Party.SortKind = i;
        sort = i;
        SortCardList();
        SetCardListSprite();
        ScrollView.horizontal = true;
        (SortObject).GetComponent<PartySelectSceneWindowAnimationManager>().closePerform();
        SortButtonSprite(i);
        // Also saved to PlayerPrefs under "sortkind"; init itself reads the kind from
        // Manager.Party.SortKind.
        PlayerPrefs.SetInt("sortkind",i);
    }

    void SetCardListSprite()
    {
        StartCoroutine(setCardListSprite());
        
    }
    /// <summary>
    /// Refills each object "Card&lt;i&gt;" from Cardlist[i] after a sort. It pauses at each card
    /// whose icon or name sprite is not cached until that load finishes, so the list fills in over
    /// several frames.
    /// </summary>
    IEnumerator setCardListSprite()
    {
        for(int i = 0; i < Cardlist.Count; i++)
        {
            GameObject cardObj = CardParent.FindChild("Card" + i).gameObject;
            
            // Not cached: load it, then set the sprite only if the load added it. A failed load
            // leaves the object's old sprite in place.
            if(!cardIconL.ContainsKey(Cardlist[i].SystemName + "_iconl") )
            {
                yield return StartCoroutine(sorticonLoad(Cardlist[i].SystemName + "_iconl"));
                if(cardIconL.ContainsKey(Cardlist[i].SystemName + "_iconl"))
                    cardObj.GetComponent<Image>().sprite = cardIconL[Cardlist[i].SystemName + "_iconl"];
            }
            else
            {
                Debug.Log("ある : " + Cardlist[i].SystemName + "_iconl" );
                cardObj.GetComponent<Image>().sprite = cardIconL[Cardlist[i].SystemName + "_iconl"];
            }
            int level = Cardlist[i].Level;
            cardObj.GetComponent<ButtonAttachedToCardList>().init(i,eventtrigger,Cardlist[i]);
            Transform levelImg = cardObj.transform.FindChild("levelImage");
            if(levelImg){
                Text levelText = levelImg.GetComponent<Text>();
                if (levelText)
                {
                    levelText.text = level.ToString();

                }
                else
                {
                    Debug.LogWarning("CardListViewManager: Fail Loading levelImgText");
                }
            }
            Transform detail = cardObj.transform.FindChild("skillDetail");
            if(detail){
                Text detailText = detail.GetComponent<Text>();
                if (detailText)
                {
                    detailText.text = getDetailText(Cardlist[i]);

                }
                else
                {
                    Debug.LogWarning("CardListViewManager: Fail Loading levelImgText");
                }
            }
            // The name image follows the same cache-or-load rule, keyed with the "_iconl_name"
            // suffix.
            if(!cardName.ContainsKey(Cardlist[i].SystemName + "_iconl_name") )
            {
                yield return StartCoroutine(sorticonNameLoad(Cardlist[i].SystemName + "_iconl_name"));
            }
            Transform namei = cardObj.transform.FindChild("cardName");
            if(namei){
                Image nameImage = namei.GetComponent<Image>();
                if (nameImage)
                {
                    if(cardName.ContainsKey(Cardlist[i].SystemName + "_iconl_name"))
                        nameImage.sprite = cardName[Cardlist[i].SystemName + "_iconl_name"];
                    // Resizes the image to the sprite's pixel size, so names of different widths
                    // keep their proportions.
                    nameImage.SetNativeSize();
                }
                else
                {
                    Debug.LogWarning("CardListViewManager: Fail Loading CardName Img");
                }
            }
        }
        
        Debug.Log("ソート終了");
        // After every card is filled, the sort button is made clickable again and set to opaque
        // white.
        sortButton.raycastTarget = true;
        sortButton.color =  new Color(1f,1f,1f,1f);
    }
    /// <summary>
    /// Adds the sprite to cardIconL under the file name. Dictionary.Add throws on a duplicate key,
    /// which is why callers check ContainsKey first.
    /// </summary>
    IEnumerator sorticonLoad(string file)
    {
        using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            
            if (bundle != null)
            {
                cardIconL.Add(  file,
                                bundle.LoadAsset<Sprite>(string.Format("{0}.png", file))
                                );
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("CardListViewManager: ");
                print("Fail to Load: " + file);
            }
        }
    }
    IEnumerator sorticonNameLoad(string file)
    {
        using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
        {
            yield return www;
            AssetBundle bundle = www.assetBundle;
            
            if (bundle != null)
            {
                cardName.Add(  file,
                                bundle.LoadAsset<Sprite>(string.Format("{0}.png", file))
                                );
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("CardListViewManager: ");
                print("Fail to Load: " + file);
            }
        }
    }
    /// <summary>
    /// Maps sort kinds to orders: 0 newest, 1 oldest, 2 lowest rarity first, 3 highest rarity
    /// first, 4 lowest level first, 5 highest level first, 6 character ID, 7 card ID. Any other
    /// value leaves the list as it is.
    /// </summary>
    void SortCardList()
    {
        
        switch(sort)
        {
            case 0:
                {
                    SortByNew();
                    break;
                }
            case 1:
                {
                    SortByOld();
                    break;
                }
            case 2:
                {
                    SortByRarityRev();
                    break;
                }
            case 3:
                {
                    SortByRarity();
                    break;
                }
            case 4:
                {
                    SortByKizunaRev();
                    break;
                }
            case 5:
                {
                    SortByKizuna();
                    break;
                }
            case 6:
                {
                    SortByCharacterID();
                    break;
                }
            case 7:
                {
                    SortByCardID();
                    break;
                }
        }
    }
    /// <summary>
    /// Swaps two entries of the shared list in place.
    /// </summary>
    void swap(int i, int j)
    {
        Card n = Cardlist[i];
        Cardlist[i] = Cardlist[j];
        Cardlist[j] = n;
    }

    /// <summary>
    /// Exchange sort, O(n²): for each i, any later j that should come first is swapped in, so
    /// position i ends with the top remaining card. The order is larger CreatedTime first, ties by
    /// lower Id. Example with times [1,3,2]: i=0 swaps with 3 to give [3,1,2]; i=1 swaps with 2 to
    /// give [3,2,1].
    /// </summary>
    void SortByNew()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].CreatedTime.CompareTo(Cardlist[j].CreatedTime) < 0 
                || (Cardlist[i].CreatedTime.CompareTo(Cardlist[j].CreatedTime) == 0
                && Cardlist[i].Id > Cardlist[j].Id)) 
                {
                    swap(i,j);
                }
            }
        }
    }
     /// <summary>
     /// Same pass with the time test reversed: smaller CreatedTime first, ties by lower Id.
     /// </summary>
     void SortByOld()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].CreatedTime.CompareTo(Cardlist[j].CreatedTime) > 0 
                || (Cardlist[i].CreatedTime.CompareTo(Cardlist[j].CreatedTime) == 0
                && Cardlist[i].Id > Cardlist[j].Id))
                {
                    swap(i,j);

                }
            }
        }
    }
    /// <summary>
    /// Swaps when i has lower Rarity, so the highest rarity comes first. For example, [2,5,3]
    /// becomes [5,3,2]. Ties go by lower Id.
    /// </summary>
    void SortByRarity()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].Rarity < Cardlist[j].Rarity
                || (Cardlist[i].Rarity == Cardlist[j].Rarity
                && Cardlist[i].Id > Cardlist[j].Id))
                {
                    swap(i,j);

                }
            }
        }
    }
    /// <summary>
    /// Lowest Rarity first, ties by lower Id.
    /// </summary>
    void SortByRarityRev()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].Rarity > Cardlist[j].Rarity
                || (Cardlist[i].Rarity == Cardlist[j].Rarity
                && Cardlist[i].Id > Cardlist[j].Id))
                {
                    swap(i,j);

                }
            }
        }
    }

    /// <summary>
    /// Highest Level first, ties by lower Id.
    /// </summary>
    void SortByKizuna()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].Level < Cardlist[j].Level
                || (Cardlist[i].Level == Cardlist[j].Level
                && Cardlist[i].Id > Cardlist[j].Id))
                {
                    swap(i,j);

                }
            }
        }
    }
    /// <summary>
    /// Lowest Level first, ties by lower Id.
    /// </summary>
    void SortByKizunaRev()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].Level > Cardlist[j].Level
                || (Cardlist[i].Level == Cardlist[j].Level
                && Cardlist[i].Id > Cardlist[j].Id))
                {
                    swap(i,j);

                }
            }
        }
    }
    /// <summary>
    /// Ascending Id only; with distinct Ids, each pair has a fixed order.
    /// </summary>
    void SortByCardID()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].Id > Cardlist[j].Id)
                {
                    swap(i,j);

                }
            }
        }
    }
    /// <summary>
    /// Ascending CharacterID, and within one character, ascending Id.
    /// </summary>
    void SortByCharacterID()
    {
        for (int i = 0; i < cardListCount; i++)
        {
            for (int j = i+1; j < cardListCount; j++)
            {
                if (Cardlist[i].CharacterID > Cardlist[j].CharacterID
                ||( (Cardlist[i].CharacterID == Cardlist[j].CharacterID) 
                    && Cardlist[i].Id > Cardlist[j].Id))
                {
                    swap(i,j);

                }
            }
        }
    }
}

/// <summary>
/// Party tab button: mirrors the view's lock state into its animation component and, only while
/// unlocked, selects party num and highlights its sprite.
/// </summary>
public class ChoosePartyButton : MonoBehaviour
{
    public PartyViewManager PartyView;
    public int num;
    public ButtonsSpriteManager SpriteManager;

    public void SetButtonState()
    {
        // Has to be called again whenever PartyView.Locked changes; the value is copied, not
        // linked.
        GetComponent<PartySelectSceneButtonAnimationManager>().locked = PartyView.Locked;
    }

    public void clicked()
    {
        if(!PartyView.Locked)
        {
            PartyView.SelectPartyForButton(num);
            SpriteManager.SetButtonSprite(num);
        }
    }
}

/// <summary>
/// Frame-counted pop-in and fade-out for a large image and its parent panel. counter 0 means idle.
/// Each active frame runs the steps whose ranges hold the counter and then adds 1, so timing is
/// counted in frames, not seconds.
/// </summary>
public class DetailMenuBigImageAnimationManager : MonoBehaviour {

    GameObject panel;
    float defaultalpha = 0.5f;
    float defaultscale = 0.5f;
    float defaultpanelalpha;
    float alphaperframe = 0.25f;
    float panelalphaperframe = 0.1f;
    float closealphaperframe = 0.25f;
    float scaleincreaseperframe = 0.1f;
    float scaledecreaseperframe = 0.025f;
    int counter = 0;
    /// <summary>
    /// opentimes and closetimes are frame marks: opening runs from counter 1 to 11, closing from
    /// 201 to 211, as traced in Update.
    /// </summary>
    int[] opentimes;
    int[] closetimes;
    // Use this for initialization
    void Start () {
        
        opentimes = new int[]{1,5,6,7,11};
        closetimes = new int[] {201,203,211};
    }

    // Update is called once per frame
    void Update () {
        // Open fade: frames 1–4 add 0.25 alpha each (0.5 to 1.5 before any clamping), and frames
        // 1–5 add 0.1 to the panel.
        if(counter >= opentimes[0] && counter < opentimes[1])
        {
            AlphaIncrease();
        }
        if(counter >= opentimes[0] && counter < opentimes[2])
        {
            PanelAlphaIncrease();
        }
        // Close fade: frames 201–210 take 0.25 off both the image and the panel alpha.
        if(counter >= closetimes[0] && counter < closetimes[2])
        {
            AlphaDecrease();
        }
        // Scale on opening: frames 1–6 grow by 0.1 (0.5 to 1.1), then frames 7–10 shrink by 0.025,
        // ending at 1.0. On closing it grows for frames 201–202 and shrinks for frames 203–210.
        if( (counter >= opentimes[0] && counter < opentimes[3])
            || (counter>= closetimes[0] && counter < closetimes[1]) )
        {
            ToBig();
        }
        else if((counter >= opentimes[3] && counter < opentimes[4])
                || (counter >= closetimes[1] && counter < closetimes[2]) )
        {
            ToSmall();
        }
        // Reaching 11 ends the opening and returns to idle.
        if(counter == opentimes[4])
        {
            counter = 0;
        }
        // Reaching 211 ends the closing and hides the parent panel along with the image.
        if(counter == closetimes[2])
        {
            counter = 0;
            transform.parent.gameObject.SetActive(false);
        }
        // Only a running animation advances, so an idle counter stays at 0 until openPerform or
        // closePerform starts it.
        if(counter != 0)
        {
            counter += 1;
        }
    }

    void AlphaIncrease()
    {
        Color c = GetComponent<Image>().color;
        c.a = c.a + alphaperframe;
        GetComponent<Image>().color = c;
    }
    void PanelAlphaIncrease()
    {
        Color c = panel.GetComponent<Image>().color;
        c.a = c.a + panelalphaperframe;
        panel.GetComponent<Image>().color = c;
    }
    void AlphaDecrease()
    {
        Color c = GetComponent<Image>().color;
        c.a = c.a - closealphaperframe;
        GetComponent<Image>().color = c;
        c = panel.GetComponent<Image>().color;
        c.a = c.a - closealphaperframe;
        panel.GetComponent<Image>().color = c;
    }
    void AlphaInit()
    {
        Color c = panel.GetComponent<Image>().color;
        c.a = defaultpanelalpha;
        panel.GetComponent<Image>().color = c;
        c = GetComponent<Image>().color;
        c.a = defaultalpha;
        GetComponent<Image>().color = c;
    }

    void ToBig()
    {
        Vector3 tmp = gameObject.transform.localScale;
        tmp.x = tmp.x + scaleincreaseperframe;
        tmp.y = tmp.y + scaleincreaseperframe;
        gameObject.transform.localScale = tmp;
    }
    void ToSmall()
    {
        Vector3 tmp = gameObject.transform.localScale;
        tmp.x = tmp.x - scaledecreaseperframe;
        tmp.y = tmp.y - scaledecreaseperframe;
        gameObject.transform.localScale = tmp;
    }

    /// <summary>
    /// Resets scale to 0.5, takes the parent as the panel, resets both alphas and starts opening at
    /// frame 1; this must run before any close, because the fade steps use panel.
    /// </summary>
    public void openPerform()
    {
        Vector3 tmp = gameObject.transform.localScale;
        tmp.x = defaultscale;
        tmp.y = defaultscale;
        gameObject.transform.localScale = tmp;
        
        panel = transform.parent.gameObject;
        AlphaInit();
        counter = 1;
    }
    /// <summary>
    /// Starts closing only from idle; a call during the opening is ignored, not queued.
    /// </summary>
    public void closePerform()
    {
        if(counter == 0)
        {
            counter = closetimes[0];
        }
    }
    /// <summary>
    /// True while either animation is running, that is, whenever counter is not 0.
    /// </summary>
    public bool Moving()
    {
        return (counter != 0);
    }
}

}
