/*
 * Shows the gacha list as a swipeable carousel made of three panels that rotate around the
 * entries. Init finds the preselected entry and starts InitCo. InitCo builds the entry list in
 * reverse JSON order, loads banner and detail sprites from asset bundles on the first run or from
 * static caches afterwards, and places the panels. OnSwipe, OnDrug and OnFinish turn a drag into a
 * move to a neighbouring entry, a snap back, or a tap that opens the detail popup. changeGacha
 * makes the same moves from tab buttons, and setGachaData fills each panel's children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using torretroLib;
using multi;

public class GachaSelecter : MonoBehaviour {
	public GameObject[] Panels;
	public Button[] Buttons;

	/// <summary>
	/// Entries are stored reversed: JSON index i goes to slot gachaNum - 1 - i, and gachaSelected
	/// indexes this array.
	/// </summary>
	private GachaData[] Gacha;
	/// <summary>
	/// DisplayObjNum is the panel (0 to 2) now in the centre; its left and right panels wrap around
	/// through getLeftObj and getRightObj.
	/// </summary>
	private int DisplayObjNum;
	/// <summary>
	/// These caches are static, so sprites loaded once are reused by later Init calls after
	/// isBundleLoaded is set; they use the same reversed slot index.
	/// </summary>
	private static Sprite[] bannerCache;
	private static Sprite[] detailCache;

	[NonSerialized]
	public int gachaNum = 2;
	[NonSerialized]
	public int gachaSelected = 1;

	[Header ("画像関連  0:OFF, 1:ON")]
	public Image GachaWindow;
	/// <summary>
	/// 0:OFF, 1:ON
	/// </summary>
	public Sprite[] WindowSprite;

	[Header ("currency")]
	public Sprite[] currency; // 0: Crystal, 1:Evi
	[Header ("GachaDetail")]
    public GachaDetailWin gachaDetailWindow;

    RectTransform[] GachaObj = new RectTransform[3];
	float differ; 

	float objWidth = 942f;
	Vector2 centerPos = Vector2.zero;
	Vector2 rightPos = new Vector2 (942f, 0f);
	Vector2 leftPos = new Vector2 (-942f, 0f);

	Color pressedColor = new Color (0.5f, 0.5f, 0.5f, 1f);
	Color normalColor = new Color (1f, 1f, 1f, 1f);

	bool canSwipe = true;
	/// <summary>
	/// -50000 means no press is in progress, so OnDrug ignores movement until OnSwipe records a
	/// start point.
	/// </summary>
	float tapPoint = -50000f;

	bool isBundleLoaded = false;


    // Use this for initialization
    void Awake () {
		for (int i = 0; i < 3; i++) {
			Panels [i].SetActive (false);
		}
	}

	public void Init( JSONNode data, int selectedId ){
		// Example: with three entries where JSON index 0 has the requested id, gachaSelected
		// becomes 2; if nothing matches, it stays 0.
		gachaNum = data.Count;

		gachaSelected = 0;
		for (int i = 0; i < gachaNum; i++) {
			if (selectedId == data [i] ["id"].AsInt) {
				gachaSelected = gachaNum - 1 - i;
			}
		}

		Gacha = new GachaData[gachaNum];

		StartCoroutine (InitCo (data));
	}

	public void ClearCache(){
		// Only the per-entry sprite references are cleared; the static caches keep theirs for a
		// later Init.
		int len = Gacha.Length;
		for (int i = 0; i < len; i++) {
			Gacha [i].BannerSprite = null;
			Gacha [i].DetailSprite = null;
		}

		System.GC.Collect ();
		Resources.UnloadUnusedAssets ();
	}

	IEnumerator InitCo( JSONNode data ) {
		for (int i = 0; i < gachaNum; i++) {
			int id = data[i]["id"].AsInt;
			int type = data[i]["type"].AsInt;
			JSONNode filename = data[i]["fileName"];
            JSONNode gachadetail = data[i]["detail"];
            JSONNode price1 = data[i]["price1"];
			JSONNode price10 = data[i]["price10"];
			int tab = data [i] ["tab"].AsInt;

			// In this class, GachaData means the nested class below, whose constructor takes type,
			// price1, price10, tab and id in that order; the prices arrive as strings and are
			// parsed with int.Parse.
			Gacha [gachaNum - 1 - i] = new GachaData (type, int.Parse((string)price1), int.Parse((string)price10), tab,id);

			if (!isBundleLoaded) {
				// A cache is only reallocated when it is missing or shorter than the current entry
				// count.
				if (bannerCache == null || bannerCache.Length < gachaNum) {
					bannerCache = new Sprite[gachaNum];
				}
				if (detailCache == null || detailCache.Length < gachaNum) {
					detailCache = new Sprite[gachaNum];
				}

				yield return StartCoroutine (setGachaBanner ((string)filename, gachaNum - 1 - i));
                if (gachadetail != null)
                {
                    yield return StartCoroutine(setGachaDetail((string)gachadetail, gachaNum - 1 - i));
                }
            } else {
				Gacha [gachaNum - 1 - i].BannerSprite = bannerCache [gachaNum - 1 - i];
                if (gachadetail != null)
                {
                    Gacha[gachaNum - 1 - i].DetailSprite = detailCache[gachaNum - 1 - i];
                }
            }
        }
		for (int i = 0; i < 3; i++) {
			GachaObj [i] = Panels [i].GetComponent<RectTransform> ();
		}

		// Panel 0 starts in the centre, panel 1 on the right and panel 2 on the left, 942 units
		// apart.
		DisplayObjNum = 0;
		GachaObj[DisplayObjNum].anchoredPosition = centerPos;
		GachaObj[getRightObj(DisplayObjNum)].anchoredPosition = rightPos;
		GachaObj[getLeftObj(DisplayObjNum)].anchoredPosition = leftPos;

		setGachaData (GachaObj [DisplayObjNum], Gacha [gachaSelected]);
		setGachaLRObj ();

		setTypeImage ();

		for (int i = 0; i < 3; i++) {
			Panels [i].SetActive (true);
		}
		// This is set only after the first full run, so every later Init skips bundle loading.
		isBundleLoaded = true;
	}

	/// <summary>
	/// Maps type 1 to 1, 2 to 0, 3 to 2 and anything else to 0; the result indexes currency (0
	/// Crystal, 1 Evi) and WindowSprite.
	/// </summary>
	int gachaType2OBject( int type ){
		int num = 0;
		switch( type ){
			case 1: num = 1; break;
			case 2: num = 0; break;
			case 3: num = 2; break;
		}
		return num;
	}
	public void OnSwipe(){
		Vector3 tap = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		tapPoint = tap.x;

		if (Gacha[gachaSelected].isDetail && canSwipe) {
			GachaObj [DisplayObjNum].FindChild ("Banner").GetComponent<Image> ().DOColor (pressedColor, 0.3f);
		}
	}

	public void OnFinish(){
		if (!canSwipe) { return; }
		canSwipe = false;

		GachaObj [DisplayObjNum].FindChild ("Banner").GetComponent<Image> ().DOColor (normalColor, 0.3f);

		// A drag over 20 units changes entry; for example, differ 30 shows the left neighbour. A
		// drag under 5 counts as a tap for the detail popup, and 5 to 20 slides the panel back.
		if (Mathf.Abs (differ) > 20) {
			if (differ > 0) {
				rightSwipeChanger ();
			} else {
				leftSwipeChanger ();
			}
		} else if (Mathf.Abs (differ) < 5) {
			showGachaDetail ();
		} else {
			GachaObj[DisplayObjNum].DOAnchorPos(centerPos, 0.5f).OnComplete(moveFinish);
		}
		differ = 0f;
		tapPoint = -50000f;
	}
	public void OnDrug(){
		if (!canSwipe) { return; }
		if (tapPoint == -50000f) {
			return;
		}
		Vector3 nowPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

		float pos = nowPos.x;
		float diff = pos - tapPoint;

		differ = diff;
		// Past 50 units the drag ends by itself, and since that is above 20, the entry changes.
		if (Mathf.Abs (diff) > 50f) {
			OnFinish ();
			return;
		}

		GachaObj [DisplayObjNum].transform.localPosition = new Vector3 (diff, 0, 0);
	}

	/// <summary>
	/// id is a tab value: a tab matching the right neighbour slides left, one matching the left
	/// neighbour slides right, and any other tab does nothing.
	/// </summary>
	public void changeGacha( int id ){
		if (id == Gacha [gachaSelected].tab) {
			return;
		}
		if (id == 3 && gachaNum == 2) {
			return;
		}
		if (id == Gacha [getRightNum (gachaSelected)].tab) {
			leftSwipeChanger ();
		} else if (id == Gacha [getLeftNum (gachaSelected)].tab) {
			rightSwipeChanger ();
		} else {
			return;
		}

		// The tab buttons and swiping stay disabled until the slide's OnComplete calls moveFinish.
		SetButtonsActive (false);
		canSwipe = false;
		differ = 0f;
		tapPoint = -50000f;
	}
	void SetButtonsActive( bool isActive ){
		for (int i = 0; i < 3; i++) {
			Buttons [i].interactable = isActive;
		}
	}
	void rightSwipeChanger(){
		GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.slide);

		// The right panel jumps to the left slot before the others move, so the three panels still
		// cover left, centre and right afterwards.
		GachaObj[getRightObj(DisplayObjNum)].anchoredPosition = leftPos;
		GachaObj[DisplayObjNum].DOAnchorPos(rightPos, 0.5f);
		GachaObj[getLeftObj(DisplayObjNum)].DOAnchorPos(centerPos, 0.5f).OnComplete (moveFinish);
		// Example with three entries: gachaSelected 0 becomes 2, and DisplayObjNum 0 becomes 2.
		gachaSelected = getLeftNum (gachaSelected);
		DisplayObjNum = getLeftObj (DisplayObjNum);
		setGachaLRObj ();
		setTypeImage ();
	}
	void leftSwipeChanger(){
        GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.slide);

        GachaObj [DisplayObjNum].DOAnchorPos (leftPos, 0.5f);
		GachaObj[getLeftObj(DisplayObjNum)].anchoredPosition = rightPos;
		GachaObj[getRightObj(DisplayObjNum)].DOAnchorPos(centerPos, 0.5f).OnComplete (moveFinish);
		gachaSelected = getRightNum (gachaSelected);
		DisplayObjNum = getRightObj (DisplayObjNum);
		setGachaLRObj ();
		setTypeImage ();
	}

	void setTypeImage(){
		GachaWindow.sprite = getTypeSprite(gachaType2OBject(Gacha[gachaSelected].tab));
	}

	void moveFinish(){
		SetButtonsActive (true);
		canSwipe = true;
	}

	/// <summary>
	/// Refreshes all three panels around the selection and publishes its prices to
	/// Gacha2DataManager; with two entries, both neighbours show the same entry.
	/// </summary>
	void setGachaLRObj(){
		setGachaData (GachaObj [DisplayObjNum], Gacha [gachaSelected]);
		Gacha2DataManager.price_1 = Gacha [gachaSelected].price1;
		Gacha2DataManager.price_10 = Gacha [gachaSelected].price10;
		setGachaData (GachaObj [getLeftObj (DisplayObjNum)], Gacha [getLeftNum (gachaSelected)]);
		setGachaData (GachaObj [getRightObj (DisplayObjNum)], Gacha [getRightNum (gachaSelected)]);
		Debug.Log("Selected: " + DisplayObjNum + " "+ Gacha[gachaSelected].id);
	}

	void showGachaDetail(){
		if (Gacha [gachaSelected].isDetail) {
                gachaDetailWindow.ShowGachaDetail(Gacha[gachaSelected].DetailSprite);
        }
        // moveFinish is called directly here because no slide animation will call it.
        moveFinish ();
	}

	/// <summary>
	/// getRightNum and getLeftNum wrap over the entry count, while getRightObj and getLeftObj wrap
	/// over the three panels.
	/// </summary>
	int getRightNum( int num ){
		if( num+1 >= gachaNum ){
			return 0;
		}
		return num+1;
	}
	int getLeftNum( int num ){
		if( num-1 < 0 ){
			return gachaNum-1;
		}
		return num-1;
	}
	int getRightObj( int num ){
		if( num+1 >= 3 ){
			return 0;
		}
		return num+1;
	}
	int getLeftObj( int num ){
		if( num-1 < 0 ){
			return 2;
		}
		return num-1;
	}

	Sprite getTypeSprite( int type ){
		return WindowSprite [type];
	}

	IEnumerator setGachaBanner( string filename, int idx ){
		// Loads the bundle at CachePath plus filename and takes the sprite named filename plus
		// ".png"; Unload(false) releases the bundle but keeps that sprite. On failure, the slot
		// stays empty and only logs are written.
		using (var loader = new WWW ("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + filename)) {
			yield return loader;

			AssetBundle bundle = loader.assetBundle;
			if( bundle != null ){
				bannerCache[idx] = bundle.LoadAsset<Sprite> (string.Format ("{0}.png", filename));

				Gacha [idx].BannerSprite = bannerCache[idx];
				bundle.Unload (false);

			}else{
				Debug.LogError ("GachaSelecter: ");
				print ("Fail to Load: "+ filename);
			}
		}
	}

    IEnumerator setGachaDetail(string filename, int idx)
    {
        using (var loader = new WWW("file://" + SingletonMonoBehaviour<SceneDataManager>.Instance.GameData.CachePath + filename))
        {
            yield return loader;

            AssetBundle bundle = loader.assetBundle;
            if (bundle != null)
            {
                detailCache[idx] = bundle.LoadAsset<Sprite>(string.Format("{0}.png", filename));

                Gacha[idx].DetailSprite = detailCache[idx];
                bundle.Unload(false);

            }
            else
            {
                Debug.LogError("GachaSelecter: ");
                print("Fail to Load: " + filename);
            }
        }
    }

    /// <summary>
    /// Each child is looked up by path and skipped if missing; the single button gets Freq 1 and
    /// price1, and "10Ren" gets Freq 10 and price10, each with the entry's type and id.
    /// </summary>
    void setGachaData(RectTransform gachaElement, GachaData data) {
		Transform bg = gachaElement.FindChild("Banner");
		if (bg) {
			Image banner = bg.GetComponent<Image> ();
			banner.sprite = data.BannerSprite;
		}
		Transform single = gachaElement.FindChild ("SingleButton");
		if (single) {
			GachaButton sBtn = single.GetComponent<GachaButton> ();
			if (sBtn) {
				sBtn.Type = data.type;
				sBtn.ID = data.id;
				sBtn.Price = data.price1;
				sBtn.Freq = 1;
			}
		}
		Transform tNum = gachaElement.FindChild ("SingleButton/num");
		if (tNum) {
			Text sNum = tNum.GetComponent<Text> ();
			if (sNum) {
				sNum.text = data.price1.ToString ();
			}
		}
		Transform tType = gachaElement.FindChild ("SingleButton/Type");
		if (tType) {
			Image sType = tType.GetComponent<Image> ();
			if (sType) {
				sType.sprite = currency [gachaType2OBject(data.type)];
				sType.SetNativeSize ();
			}
		}

		Transform doub = gachaElement.FindChild ("10Ren");
		if (doub) {
			GachaButton dBtn = doub.GetComponent<GachaButton> ();
			if (dBtn) {
				dBtn.Type = data.type;
				dBtn.ID = data.id;
				dBtn.Price = data.price10;
				dBtn.Freq = 10;
			}
		}

		Transform dNum = gachaElement.FindChild ("10Ren/num");
		if (dNum) {
			Text sNum = dNum.GetComponent<Text> ();
			if (sNum) {
				sNum.text = data.price10.ToString ();
			}
		}
		Transform sType10 = gachaElement.FindChild ("10Ren/Type");
		if (sType10) {
			Image dType = sType10.GetComponent<Image> ();
			if (dType) {
				dType.sprite = currency [gachaType2OBject(data.type)];
			}
		}
	}

	class GachaData{
		public int id;
		public int type;
		public int tab;
		public Sprite Banner;
		public Sprite Detail;
		public int price1;
		public int price10;

		public GachaData(int t, int p1, int p10, int ta, int i){
			type = t;
			price1 = p1;
            price10 = p10;
			tab = ta;
			id = i;
		}

		public Sprite BannerSprite {
			get { return Banner;}
			set { Banner = value;}
		}
		public Sprite DetailSprite {
			get { return Detail; }
			set { Detail = value; }
		}
		/// <summary>
		/// True when a detail sprite is present; OnSwipe and showGachaDetail check it before
		/// reacting to a tap.
		/// </summary>
		public bool isDetail{ 
			get{ 
				bool b;
				if (Detail == null) {
					b = false;
				} else {
					b = true;
				}
				return b;
			}
		}
	}
}
