/*
 * Shows a gacha detail image in a popup at the sprite's native size, with open and close sounds
 * around the window animation; Close does not deactivate the object itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaDetailWin : MonoBehaviour
{
    public UnityEngine.UI.Image GachaDetailImg;
    public WindowAnimation GachaDetailWinAnim;
    public AudioPlayer open;
    public AudioPlayer close;

    public void ShowGachaDetail(Sprite sprite)
    {
        GachaDetailImg.sprite = sprite;
        GachaDetailImg.SetNativeSize();

        open.AudioPlay(AudioPlayer.SoundType.open);

        GachaDetailWinAnim.Init();
        this.gameObject.SetActive(true);
        GachaDetailWinAnim.WindowOpenAnimation();
    }

    public void Close()
    {
        close.AudioPlay(AudioPlayer.SoundType.close);

        GachaDetailWinAnim.WindowCloseAnimation();
    }
}
