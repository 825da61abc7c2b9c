/*
 * Runs one step of the home-screen tutorial per call, with the step chosen by the number saved in
 * PlayerPrefs under "istutorial". HomeSceneManager starts tutorialStart as a coroutine. It loads
 * the arrow sprite and any sprites the step needs from asset bundles in the cache folder, then
 * shows, hides or reparents the matching UI objects. Steps 0 and 4 also wait on the helper
 * coroutines a to g. Each helper polls every 0.01 seconds for a tap, a TutorialLittleCharacter
 * state or finished flag, or a hidden object, so the characters set the pace of those steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using multi;

public class HomeTutorial : MonoBehaviour
{
    public GameObject Curtain;
    public GameObject[] TutorialObject;
    public GameObject[] YajirushiObject;
    public GameObject[] Buttons;
    public Transform Parent;
    public GameObject GachaParent;
    public GameObject[] GachaTutorialCurtains;
    public Transform[] GachaTutorialCurtainParents;
    public GameObject CrystalGachaYajirushi;
    public GameObject CrystalGachaOKYajirushi;
    public Transform CrystalGachaYajirushiParent;
    public Transform CrystalGachaOKYajirushiParent;
    public GameObject HomeTutorialObject;
    public GameObject ReturnButton;

    //取得するチュートリアルのスプライト
    public Sprite[] BundleSprite = new Sprite[6];

    public Sprite[] TutorialSprites;
    public Image[] TutorialImages;
    public Sprite YajirushiSprite;
    public Image[] YajirushiImages;
    public GameObject[] Arrows;    

    public GameObject[] TutorialStartObjects;
    public Image[] TutorialStartImages;
    public GameObject OsaraiScroll;

    public GameObject[] TextObject;
    public Text[] Text;

    /// <summary>
    /// Step number read from PlayerPrefs at each tutorialStart; coroutine a keeps waiting only
    /// while it is 0.
    /// </summary>
    int TutorialNum;
    /// <summary>
    /// Set true at each tutorialStart and cleared by coroutine a on the first tap, which is what
    /// ends a's loop.
    /// </summary>
    bool OnOff;

    /// <summary>
    /// Index 0 is driven through step 0 and index 1 through step 4; the waits below compare their
    /// state and finished fields.
    /// </summary>
    public TutorialLittleCharacter[] littlecharacter;

    public HomeSceneManager SceneManager;

    public static int Num;   

    // バンドルを取得
    IEnumerator GetSprite(string file,int num)
    {
        // バンドルの待機
        using (WWW www = new WWW("file://" + torretroLib.SingletonMonoBehaviour<multi.SceneDataManager>.Instance.GameData.CachePath + file))
        {
            // Yielding the WWW object resumes this coroutine only after the file read has
            // finished, so assetBundle is ready on the next line.
            yield return www;

            AssetBundle bundle = www.assetBundle;
            if (bundle != null)
            {
                // The asset name is the file name plus ".png": file "finger_tutorial" with num 1
                // loads "finger_tutorial.png" into BundleSprite[1].
                BundleSprite[num] = bundle.LoadAsset<Sprite>(string.Format("{0}.png",file));
                // Unload(false) releases the bundle but keeps the sprite just loaded, so the
                // stored reference stays usable.
                bundle.Unload(false);
            }
            else
            {
                // On failure the slot keeps its previous value, so callers still assign whatever
                // was there before, possibly null.
                Debug.LogError("HomeTutorial: ");
                print("Fail to Load: ");
            }
        }
    }

    public string ToParty;

    public GameObject FinishTutorial;

    /// <summary>
    /// Must run as a coroutine; steps 0 to 4 each end in yield break, and a step number above 4
    /// only activates this object and sets OnOff.
    /// </summary>
    public IEnumerator tutorialStart()
    {
        
        gameObject.SetActive(true);
        OnOff = true;
        // This method reads the step number but never writes it.
        TutorialNum = PlayerPrefs.GetInt("istutorial");
        if (TutorialNum <= 4)
        {
                      
            Curtain.SetActive(true);
            // Slot 1 holds the arrow sprite that is reused for every YajirushiImages entry set in
            // the cases below.
            yield return StartCoroutine(GetSprite("finger_tutorial",1));
            YajirushiSprite = BundleSprite[1];
            switch (TutorialNum)
            {
                case 0:
                    TutorialStartObjects[0].SetActive(true);
                    TutorialStartObjects[1].SetActive(true);
                    // ビッグひ
                    yield return StartCoroutine(GetSprite("tutorial_start_tutorial", 2));
                    TutorialStartImages[0].sprite = BundleSprite[2];
                    // スモールひ
                    yield return StartCoroutine(GetSprite("tap_to_next_tutorial", 3));
                    TutorialStartImages[1].sprite = BundleSprite[3];
                    // Coroutines a to g are started by their name string, so renaming one of those
                    // methods breaks this call at run time.
                    yield return StartCoroutine("a");
                    yield return new WaitForSeconds(0.01f);
                    littlecharacter[0].Activate();
                    // The state checks in b, c and d are exact matches, so a character state that
                    // skips past the awaited value keeps the wait running.
                    yield return StartCoroutine("b");
                    littlecharacter[0].OnOff = false;
                    // The arrow and curtain fades both take 1 second, which the WaitForSeconds(1f)
                    // below waits out before the character is re-enabled.
                    YajirushiImages[5].sprite = YajirushiSprite;
                    YajirushiObject[5].SetActive(true);
                    YajirushiImages[5].DOFade(1, 1);
                    Curtain.GetComponent<Image>().DOFade(0, 1);
                    yield return new WaitForSeconds(1f);
                    littlecharacter[0].OnOff = true;
                    yield return StartCoroutine("c");

                    Curtain.GetComponent<Image>().DOFade(0.5f, 1);
                    YajirushiImages[5].DOFade(0, 1);
                    YajirushiObject[5].SetActive(false);
                    yield return StartCoroutine("d");
                    YajirushiImages[0].sprite = YajirushiSprite;
                    // Reparenting the button under Parent at sibling index 2 fixes its place in
                    // Parent's draw order; later UI siblings draw on top of earlier ones.
                    Buttons[0].transform.SetParent(Parent);
                    Buttons[0].transform.SetSiblingIndex(2);
                    YajirushiObject[0].SetActive(true);
                    // Flushes PlayerPrefs to storage; nothing in this step changes the saved step
                    // number.
                    PlayerPrefs.Save();
                    yield return null;
                    yield break;
                case 1:
                    yield return StartCoroutine(GetSprite("aoyama_fukidashi_tutorial",0));
                    TutorialImages[0].sprite = BundleSprite[0];
                    YajirushiImages[1].sprite = YajirushiSprite;
                    TutorialObject[0].SetActive(true);
                    YajirushiObject[0].SetActive(false);
                    YajirushiObject[1].SetActive(true);
                    TextObject[0].SetActive(true);
                    Buttons[1].transform.SetParent(Parent);
                    Buttons[1].transform.SetSiblingIndex(2);
                    PlayerPrefs.Save();
                    yield return null;
                    yield break;
                case 2:
                    yield return StartCoroutine(GetSprite("aoyama_fukidashi_tutorial", 0));
                    TutorialImages[1].sprite = BundleSprite[0];
                    YajirushiImages[2].sprite = YajirushiSprite;
                    YajirushiImages[4].sprite = YajirushiSprite;
                    YajirushiImages[6].sprite = YajirushiSprite;
                    YajirushiObject[1].SetActive(false);
                    TutorialObject[1].SetActive(true);
                    YajirushiObject[2].SetActive(true);
                    TextObject[0].SetActive(false);
                    TextObject[1].SetActive(true);
                    Buttons[2].transform.SetParent(Parent);
                    Buttons[2].transform.SetSiblingIndex(2);
                    GachaParent.transform.SetParent(Parent);
                    CrystalGachaYajirushi.SetActive(true);
                    CrystalGachaYajirushi.transform.SetParent(CrystalGachaYajirushiParent);
                    CrystalGachaYajirushi.transform.SetSiblingIndex(2);
                    CrystalGachaOKYajirushi.SetActive(true);
                    CrystalGachaOKYajirushi.transform.SetParent(CrystalGachaOKYajirushiParent);
                    CrystalGachaOKYajirushi.transform.SetSiblingIndex(3);
                    ReturnButton.SetActive(false);
                    Arrows[0].SetActive(false);
                    Arrows[1].SetActive(false);
                    // Needs at least three curtains and three curtain parents; each curtain is
                    // shown and moved under the parent with the same index.
                    for (int i = 0; i < 3; i++)
                    {
                        GachaTutorialCurtains[i].SetActive(true);
                        GachaTutorialCurtains[i].transform.SetParent(GachaTutorialCurtainParents[i]);
                    }
                    PlayerPrefs.Save();
                    yield return null;
                    yield break;
                case 3:
                    yield return StartCoroutine(GetSprite("seki_fukidashi_tutorial", 0));
                    TutorialImages[1].sprite = BundleSprite[0];
                    YajirushiImages[3].sprite = YajirushiSprite;
                    ReturnButton.SetActive(true);
                    TutorialObject[1].SetActive(true);
                    YajirushiObject[2].SetActive(false);
                    YajirushiObject[3].SetActive(true);
                    TextObject[1].SetActive(true);
                    // In this step the second text object shows the inspector-set ToParty string.
                    Text[1].text = ToParty;
                    Buttons[3].transform.SetParent(Parent);
                    Buttons[3].transform.SetSiblingIndex(2);
                    
                    PlayerPrefs.Save();
                    yield return null;
                    yield break;
                case 4:
                    yield return StartCoroutine(GetSprite("finger_tutorial",1));
                    OsaraiScroll.SetActive(true);
                    // チュートリアル終わり
                    yield return StartCoroutine("e");
                    yield return new WaitForSeconds(0.01f);
                    // Step 4 hands over to the second character: wait for the scroll to be hidden
                    // (e), activate the character, then wait for its finished flag (f) before
                    // deleting it.
                    littlecharacter[1].Activate();
                    yield return StartCoroutine("f");
                    littlecharacter[1].Delete();
                    // The finish image uses slot 5; the step waits for a tap (g), hides the image
                    // and reports the finished tutorial to SceneDataManager.
                    yield return StartCoroutine(GetSprite("finish_tutorial",5));
                    FinishTutorial.GetComponent<Image>().sprite = BundleSprite[5];
                    FinishTutorial.SetActive(true);
                    yield return new WaitForSeconds(0.01f);
                    yield return StartCoroutine("g");
					
					FinishTutorial.SetActive(false);

					torretroLib.SingletonMonoBehaviour<multi.SceneDataManager>.Instance.TutorialFinish();
                    Curtain.SetActive(false);
                    PlayerPrefs.Save();
                    yield return null;
					yield break;
                    
            }
            
                // Reached only for a negative step number, since cases 0 to 4 each end with yield
                // break and values above 4 skip this block.
                YajirushiObject[3].SetActive(false);
                Curtain.SetActive(false);
                PlayerPrefs.Save();
                Debug.Log("TutorialNum = " + TutorialNum);
                HomeTutorialObject.SetActive(false);
            
        }

      yield return null;
    }

    /// <summary>
    /// Waits for a mouse or touch release while the step is 0 and OnOff is set, then hides both
    /// start images; if OnOff is already false on entry it returns at once.
    /// </summary>
    IEnumerator a()
    {
        while (TutorialNum == 0 && OnOff)
        {           
            if (Input.GetMouseButtonUp(0))
            {
                TutorialStartObjects[0].SetActive(false);
                TutorialStartObjects[1].SetActive(false);
                OnOff = false;
                yield break;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Polls littlecharacter[0] every 0.01 seconds until its state is exactly 1.
    /// </summary>
    IEnumerator b()
    {
        while (true)
        {
            if (littlecharacter[0].state == 1)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Polls littlecharacter[0] until its state is exactly 2.
    /// </summary>
    IEnumerator c()
    {
        while (true)
        {
            if (littlecharacter[0].state == 2)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Polls littlecharacter[0] until its state is exactly 4.
    /// </summary>
    IEnumerator d()
    {
        while (true)
        {
            if (littlecharacter[0].state == 4)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Ends once OsaraiScroll is inactive; nothing in this class hides it, it only activates it.
    /// </summary>
    IEnumerator e()
    {
        while (true)
        {
            if (OsaraiScroll.activeSelf == false)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Ends when littlecharacter[1].finished becomes true.
    /// </summary>
    IEnumerator f()
    {
        while (true)
        {
            if (littlecharacter[1].finished)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Ends on the first mouse or touch release after it starts.
    /// </summary>
    IEnumerator g()
    {
        while (true)
        {
            //タップ待ち
            if (Input.GetMouseButtonUp(0))
            yield break;

            yield return new WaitForSeconds(0.01f);
        }
    }
}
