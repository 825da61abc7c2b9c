/*
 * Builds a scrolling list of notices. LoadNoticeData stores the notice array, starts one coroutine
 * per named notice to load its banner sprite from an asset bundle in the cache folder, and hides
 * the window. SetWindow_Active rebuilds one cloned element per notice (category image, title,
 * detail, banner) under NoticeParentTrans and plays the open animation. The coroutines and the
 * element builder share the Banners array, so a banner shows only if its load finished before the
 * elements were built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using torretroLib;
using multi;

public class InfoWindow : MonoBehaviour
{
    private NoticeInfo[] _notice;
    public Transform NoticeParentTrans;
    public GameObject NoticeElementObj;
    public WindowAnimation win;
    public Sprite[]   CategoryImg;
    private Sprite[]  Banners;
    [NonSerialized]
    public string uid;

    void Start () 
    {
    }
        
    public void LoadNoticeData(NoticeInfo[] notice)
    {
        _notice = notice;

        // One slot per notice, indexed like _notice; a slot stays null until its coroutine stores
        // a sprite, and stays null for good if the load fails.
        Banners = new Sprite[_notice.Length];

        for (int i = 0; i < _notice.Length; ++i)
        {
            string filename = _notice[i].FileName;
            if(filename != null) StartCoroutine(setInfoBanners(filename, i));
        }

        win.gameObject.SetActive(false);
    }

    public void SetWindow_Active()
    {
        win.gameObject.SetActive(false);
        // Before LoadNoticeData has run, this only hides the window.
        if(_notice == null)
        {
            return;
        }
        setNoticeWindow();
        win.Init();
        win.WindowOpenAnimation();
    }

    public void SetWinow_InActive()
    {
        deleteAllElement();
    }


    public void BarButton_ShowDetail( GameObject obj )
    {
        GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.descide);
        //詳細をタップしたら一回開いて戻す
        if (obj.transform.FindChild("Detail").gameObject.activeInHierarchy ) {
            setNoticeWindow();

        } else {
            deleteOtherObj(obj);
            obj.transform.FindChild("Detail").gameObject.SetActive(true);
        }
    }

    //お知らせウィンドウ
    private void setNoticeWindow()
    {
        deleteAllElement();

        for(int i = 0 ; i < _notice.Length ;  i++){
             GameObject element = Instantiate(NoticeElementObj);
            element.SetActive(true);
            element.transform.SetParent( NoticeParentTrans, false );
            // Type is 1-based here: Type 1 uses CategoryImg[0].
            element.transform.FindChild("CategoryBar/CategoryImg").GetComponent<Image>().sprite = CategoryImg[ _notice[i].Type - 1 ];
            element.transform.FindChild("Title").GetComponent<Text>().text    = _notice[i].Title;
            element.transform.FindChild("Detail").GetComponent<Text>().text   = _notice[i].Detail;


            Transform banner_img = element.transform.FindChild("BannerImg");
            // A null FileName also passes this test; its Banners slot is never filled, so
            // loadBannerImg hides the image.
            if(_notice[i].FileName != string.Empty)
            {
                loadBannerImg(i, banner_img.GetComponent<Image>());
            }
            else banner_img.gameObject.SetActive(false);
        }

        this.gameObject.SetActive( true );
    }

    private void loadBannerImg(int idx, Image _bannerimg)
    {
        if(Banners[idx] == null)
        {
            _bannerimg.gameObject.SetActive(false);
            return;
        }

        _bannerimg.sprite = Banners[idx];
        _bannerimg.SetNativeSize();
        _bannerimg.gameObject.SetActive(true);
    }
    

    private void deleteAllElement()
    {
        // Children named "Element" are kept, while clones from Instantiate carry a "(Clone)"
        // suffix and are removed; Destroy takes effect at the end of the frame, so the children
        // stay in place while this loop walks them.
        foreach (Transform child in NoticeParentTrans)
        {
            if ( child.name != "Element" )
            {
                Destroy( child.gameObject );
            }
        }
    }

    private void deleteOtherObj( GameObject obj )
    {
        foreach (Transform child in NoticeParentTrans)
        {
            if ( child.gameObject.GetInstanceID() != obj.GetInstanceID() && child.name != "Element" )
            {
                Destroy( child.gameObject );
            }
        }
    }
    
    private IEnumerator setInfoBanners(string filename, int idx)
    {
        using (var www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + filename))
        {
            yield return www;
            var bundle = www.assetBundle;

            // 取得できなかったらここでストップ
            if (bundle != null)
            {
                // The sprite inside the bundle is named after the file plus ".png"; Unload(false)
                // releases the bundle but keeps the loaded sprite.
                Banners[idx] = bundle.LoadAsset<Sprite>(string.Format("{0}.png", filename));

                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("InfoWindow: ");
                print("Fail to Load: " + filename);
            }
        }
    }
}
