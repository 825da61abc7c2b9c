/*
 * Runs a five-page review carousel on a ScrollRect, shown only while the player's isTutorial value
 * is below 5. tutorialStart loads the tap-to-next image and five page images one after another
 * from cached asset bundles, then resets to the first page. On pointer release, Update snaps the
 * view toward a page by starting LeftSlide or RightSlide, which step horizontalNormalizedPosition
 * toward horizontalPosition. It also switches the arrow images by position and hides the whole
 * object when the pointer is released on the last page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using multi;
using torretroLib;

public class OsaraiScroll : MonoBehaviour {
    public GameObject Curtain;
    public ScrollRect ScrollRect;
    float CycleTime;
    /// <summary>
    /// Set when a release starts a slide; any later loop pass that starts none clears it, and the
    /// branches start a slide only while it is false.
    /// </summary>
    bool OnOff;
    /// <summary>
    /// Used both as the slide step size and as the half-width of the dead zone around each page;
    /// tutorialStart sets it to 0.05.
    /// </summary>
    float ScrollWidth;
    float horizontalPosition;
    public GameObject OsaraiScrollObject;
    public GameObject LeftYajirushi;
    public GameObject RightYajirushi;
    public Sprite[] YajirushiSprites;
    public Image[] YajirushiImages;
    public Sprite[] OsaraiSprites;
    public Image[] OsaraiImages;
    public GameObject TapToNextObject;
    public Image TapToNextImage;
    private bool isfirst;
    /// <summary>
    /// Slots 2 to 7 receive the sprites loaded in tutorialStart.
    /// </summary>
    public Sprite[] BundleSprite = new Sprite[8];

    IEnumerator GetSprite(string file, int num)
    {
        using (var www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + file))
        {
            yield return www;
            var bundle = www.assetBundle;

            // 取得できなかったらここでストップ
            if (bundle != null)
            {
                BundleSprite[num] = bundle.LoadAsset<Sprite>(string.Format("{0}.png", file));

                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("Osarai: ");
                print("Fail to Load: ");
            }
        }
    }
    // Use this for initialization
    void Start () {
       
        StartCoroutine(tutorialStart());
    }

    public IEnumerator tutorialStart()
    {
        if (SceneDataManager.Instance.PlayerData.isTutorial >= 5)
        {
            OsaraiScrollObject.SetActive(false);
            yield break;
        }
        // Each load waits for the previous one, so all images have arrived before the page images
        // are assigned.
        yield return StartCoroutine(GetSprite("tap_to_next_tutorial", 2));
        TapToNextImage.sprite = BundleSprite[ 2 ];

            yield return StartCoroutine(GetSprite("osarai01_tutorial", 3));
            OsaraiSprites[ 0 ] = BundleSprite[ 3 ];

            yield return StartCoroutine(GetSprite("osarai02_tutorial", 4));
            OsaraiSprites[ 1 ] = BundleSprite[ 4 ];

            yield return StartCoroutine(GetSprite("osarai03_tutorial", 5));
            OsaraiSprites[ 2 ] = BundleSprite[ 5 ];

            yield return StartCoroutine(GetSprite("osarai04_tutorial", 6));
            OsaraiSprites[ 3 ] = BundleSprite[ 6 ];

            yield return StartCoroutine(GetSprite("osarai05_tutorial", 7));
            OsaraiSprites[ 4 ] = BundleSprite[ 7 ];

            for (int i = 0; i < 5; i++)
            {
                OsaraiImages[ i ].sprite = OsaraiSprites[ i ];
            }

            OnOff = false;
            isfirst = true;
            horizontalPosition = 0;
            ScrollWidth = 0.05f;
            CycleTime = 0.01f;
            // StopCoroutine by name stops only coroutines started by name, which is how both
            // slides are started.
            StopCoroutine("LeftSlide");
            StopCoroutine("RightSlide");
        ScrollRect.horizontalNormalizedPosition = 0;
        this.Curtain.SetActive(true);
        Debug.Log("is started."+ ScrollRect.horizontalNormalizedPosition);
    }
    
    // Update is called once per frame
    void Update () {
        // Holds the view on the first page every frame until the first press after loading.
        if (isfirst)
        {
            ScrollRect.horizontalNormalizedPosition = 0;
            if (Input.GetMouseButtonDown(0))
            {
                isfirst = false;
            }
        }
       
       if ( Input.GetMouseButtonDown( 0 )) {
            StopCoroutine( "LeftSlide" );
            StopCoroutine( "RightSlide" );
        }

        else if (Input.GetMouseButtonUp(0))
        {
            AfterScrollPosition = ScrollRect.horizontalNormalizedPosition;
            // Pages sit at multiples of 0.25 (0 to 1 for five pages); pass i tests the zones
            // around i*0.25, and the first zone that starts a slide ends the loop. Example: a
            // release at 0.18 after resting on page 0 lands just left of 0.25 when i=1, so
            // LeftSlide carries it up to 0.25.
            for (int i = -1; i <= 4; i++)
            {

                if (ScrollRect.horizontalNormalizedPosition > i * 0.25f - 0.083333336f && ScrollRect.horizontalNormalizedPosition < i * 0.25f - ScrollWidth)
                {
                    if (OnOff == false)
                    {
                        OnOff = true;
                        horizontalPosition = i * 0.25f;
                        StartCoroutine("LeftSlide");
                    }
                    break;
                }
                else if (ScrollRect.horizontalNormalizedPosition > 0f && ScrollRect.horizontalNormalizedPosition < 1f && ScrollRect.horizontalNormalizedPosition > i * 0.25f + 0.083333336f && ScrollRect.horizontalNormalizedPosition < i * 0.25f + 0.16666667f && OnOff == false)
                {
                    OnOff = true;
                    if (AfterScrollPosition - horizontalPosition > 0.083333336f)
                    {
                        horizontalPosition = (i + 1) * 0.25f;
                        StartCoroutine("LeftSlide");
                    }
                    else if (AfterScrollPosition - horizontalPosition < -0.083333336f)
                    {
                        horizontalPosition = i * 0.25f;
                        StartCoroutine("RightSlide");
                    }
                    break;
                }
                else if (ScrollRect.horizontalNormalizedPosition < i * 0.25f + 0.083333336f && ScrollRect.horizontalNormalizedPosition > i * 0.25f + ScrollWidth)
                {
                    if (OnOff == false)
                    {
                        OnOff = true;
                        horizontalPosition = i * 0.25f;
                        StartCoroutine("RightSlide");
                    }
                    break;
                }
                else if (ScrollRect.horizontalNormalizedPosition <= i * 0.25f + ScrollWidth && ScrollRect.horizontalNormalizedPosition >= i * 0.25f - ScrollWidth)
                {
                    // Inside the dead zone the view jumps straight to the stored target instead of
                    // sliding.
                    ScrollRect.horizontalNormalizedPosition = horizontalPosition;
                }
                OnOff = false;
            }
        }

        // Near 0 only the right arrow shows, from 0.01 to 0.99 both arrows show, and near 1 only
        // the left arrow shows, along with the tap-to-next prompt.
        if(ScrollRect.horizontalNormalizedPosition > -0.01f && ScrollRect.horizontalNormalizedPosition < 0.01f)
        {
            LeftYajirushi.SetActive(false);
            RightYajirushi.SetActive(true);
        }
        if (ScrollRect.horizontalNormalizedPosition >= 0.01f && ScrollRect.horizontalNormalizedPosition <= 0.99f)
        {
            LeftYajirushi.SetActive(true);
            RightYajirushi.SetActive(true);
        }
        if (ScrollRect.horizontalNormalizedPosition > 0.99f && ScrollRect.horizontalNormalizedPosition < 1.01f)
        {
            LeftYajirushi.SetActive(true);
            RightYajirushi.SetActive(false);
            TapToNextObject.SetActive(true);
            if (Input.GetMouseButtonUp(0))
            {
                // isLoad makes the release on the last page hide the carousel only once.
                if (isLoad == false)
                {
                    isLoad = true;
                    OsaraiScrollObject.SetActive(false);
                }
            }
        }
        else
        {
            TapToNextObject.SetActive(false);
        }
    }
    float AfterScrollPosition;
    bool isLoad;
    /// <summary>
    /// Adds ScrollWidth every CycleTime seconds until within one step of horizontalPosition, and
    /// stops early on a new press; then it takes one last step and clamps so the view never
    /// overshoots. Example: from 0 toward 0.25 it steps up to 0.20, and the final step reaches
    /// 0.25.
    /// </summary>
    IEnumerator LeftSlide()
    {
        StopCoroutine("RightSlide");

        while (ScrollRect.horizontalNormalizedPosition < horizontalPosition - ScrollWidth)
        {
            if (Input.GetMouseButtonDown(0))
            {
                yield break;
            }

            ScrollRect.horizontalNormalizedPosition += ScrollWidth;

            yield return new WaitForSeconds(CycleTime);
        }

        ScrollRect.horizontalNormalizedPosition += ScrollWidth;

        if (ScrollRect.horizontalNormalizedPosition > horizontalPosition)
        {
            ScrollRect.horizontalNormalizedPosition = horizontalPosition;
        }
        yield break;

    }

    /// <summary>
    /// Mirror of LeftSlide: steps down toward horizontalPosition and clamps from below.
    /// </summary>
    IEnumerator RightSlide()
    {
        StopCoroutine("LeftSlide");
        while (ScrollRect.horizontalNormalizedPosition > horizontalPosition + ScrollWidth)
        {
            if (Input.GetMouseButtonDown(0))
            {
                yield break;
            }
            ScrollRect.horizontalNormalizedPosition -= ScrollWidth;

            yield return new WaitForSeconds(CycleTime);
        }
        ScrollRect.horizontalNormalizedPosition -= ScrollWidth;
        if (ScrollRect.horizontalNormalizedPosition < horizontalPosition)
        {
            ScrollRect.horizontalNormalizedPosition = horizontalPosition;
        }
        yield break;
    }
}
