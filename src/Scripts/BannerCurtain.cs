using UnityEngine;
public class BannerCurtain : MonoBehaviour
{
    public UnityEngine.UI.Image BannerCur;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Reassigned every frame, so any other color set on BannerCur is overridden.
        BannerCur.color = Color.clear;
    }
}
