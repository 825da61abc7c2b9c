/*
 * Toggles the puzzle replay setting with a button, showing the sprite and OnOff object for the
 * current flag (0 or 1). Each toggle writes the flag to PlayerPrefs at once. It is copied into
 * PlayerData only when ChangeReplayFlag is called.
 */
using UnityEngine;
using torretroLib;
using multi;

public class HomeOptionReplay : MonoBehaviour
{
    public Sprite[] ReplayImg;
    public GameObject[] OnOff;

    private int isReplay = 1;

    // Use this for initialization
    void Start()
    {
        int curFlag = SceneDataManager.Instance.PlayerData.isPuzzleReplay;

        isReplay = curFlag;

        setReplayImg();
    }

    private void setReplayImg()
    {
        // Any value other than 0 or 1 is reset to 1 in both this component and PlayerData. This
        // keeps the ReplayImg and OnOff indexes below in range, so each array needs two entries.
        if (isReplay != 0 && isReplay != 1)
        {
            Debug.Log("Something is wrong with OptReplay");

            SceneDataManager.Instance.PlayerData.isPuzzleReplay = 1;
            isReplay = 1;
        }

        this.GetComponent<UnityEngine.UI.Image>().sprite = ReplayImg[isReplay];
        OnOff[isReplay].SetActive(true);
        OnOff[isReplay != 0 ? 0 : 1].SetActive(false);
    }

    // ボタンでONOFF切り替え（ローカル）
    public void SwitchReplayFlag()
    {
        isReplay = (isReplay != 0) ? 0 : 1;
        PlayerPrefs.SetInt("ispuzzlereplay", isReplay);

        setReplayImg();
    }

    //プレイヤーデータを更新
    public void ChangeReplayFlag()
    {
        SceneDataManager.Instance.PlayerData.isPuzzleReplay = isReplay;
    }
}
