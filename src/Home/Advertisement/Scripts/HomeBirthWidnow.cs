/*
 * Shows a popup with a character's birth image. SetBirthData stores an id. Set_WindowActive opens
 * the window and loads the sprite from a cached asset bundle file named after that id. The close
 * animation's finish callback deactivates the whole object. SetBirthData must be called with a
 * nonzero id first, because an id of 0 makes opening do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using torretroLib;
using multi;
using UnityEngine;
using UnityEngine.UI;

public class HomeBirthWidnow : MonoBehaviour
{
    public GameObject birthParent;
    public Image charaImg;
    public WindowAnimation win;
    private int charaid;

    private void Awake()
    {
        win.Init();
        win.closeFinish.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void Set_WindowActive()
    {
        if (charaid == 0)
            return;

        win.gameObject.SetActive(false);
        gameObject.SetActive(true);

        StartCoroutine(setBirthWindow());
        win.WindowOpenAnimation();

        GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.special);
    }

    public void Set_WindowInActive()
    {
        win.WindowCloseAnimation();
    }

    public void SetBirthData(int id)
    {
        charaid = id;
    }

    IEnumerator setBirthWindow()
    {
        // The bundle path is the cache directory plus the id and "_birth", e.g. id 12 gives
        // "12_birth". The sprite inside is looked up as "12_birth.png". Unload(false) releases the
        // bundle but keeps the assigned sprite.
        using (WWW www = new WWW("file://" + SceneDataManager.Instance.GameData.CachePath + charaid + "_birth"))
        {
            yield return www;

            AssetBundle bundle = www.assetBundle;

            if (bundle != null)
            {
                charaImg.sprite = bundle.LoadAsset<Sprite>(string.Format("{0}.png", charaid + "_birth"));
                bundle.Unload(false);
            }
            else
            {
                Debug.LogError("HomeBirthWindow:");
                print("Fail to Load: " + charaid + "_birth");
            }
        }
    }
}
