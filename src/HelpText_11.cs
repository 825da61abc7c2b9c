using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpText_11 : MonoBehaviour
{
    GameObject SubTitle;

    Text SubTitleText;

    ScrollRect HT11Scroll;

    float HT11ScrollPos;

    // Use this for initialization
    void Start()
    {
        //名前取得
        SubTitle = GameObject.Find("Text_SubTitle");
        //テキストの取得
        SubTitleText = SubTitle.GetComponent<Text>();

        HT11Scroll = gameObject.GetComponent<ScrollRect>();

        // Update is empty, so scrolling this page never changes or fades this subtitle.
        SubTitleText.text = "重要事項等の表記";
    }

    // Update is called once per frame
    void Update()
    {
    }
}
