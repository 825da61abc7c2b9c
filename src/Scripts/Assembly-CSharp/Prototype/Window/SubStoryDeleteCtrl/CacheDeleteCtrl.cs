/*
 * Menu for choosing which cached data to delete. Open hides the confirmation dialog and animates
 * this window in, and each tap opens that dialog with Game or Scenario.
 */
using torretroLib;
using DG.Tweening;
using multi;
using UnityEngine;

public class CacheDeleteCtrl : MonoBehaviour
{
    [SerializeField] private WindowAnimation window;
    [SerializeField] private CacheDeleteConfirmWindow confirm;

    void Awake()
    {

    }

    public void Open()
    {
        this.gameObject.SetActive(true);

        confirm.gameObject.SetActive(false);

        window.Init();
        window.WindowOpenAnimation();
    }

    public void Close()
    {
        window.WindowCloseAnimation();
    }

    public void OnTapGame()
    {
        confirm.Open(CacheDeleteConfirmWindow.Type.Game);
    }

    public void OnTapScenario()
    {
        confirm.Open(CacheDeleteConfirmWindow.Type.Scenario);
    }
}
