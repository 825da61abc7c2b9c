/*
 * Popup that announces a story for one character and can take the player to it. SetKizunaWin fills
 * the icon, title and CharaID, and SetWindow_Active opens the window with a sound. GoStory writes
 * the character into SubstoryDataSender and PlayerPrefs. It then either loads the scenario select
 * scene or, when isUtageLoadEnd is not 1, opens the download window.
 */
using UnityEngine;
using UnityEngine.UI;
using multi;

public class KizunaStoryOpenWin : MonoBehaviour {
    [SerializeField]
    StoryDownloadWin storyDownloadWin;
    public WindowAnimation win;
    public Image Icon;
    public Text StoryName;
    [System.NonSerialized]
    public int CharaID;
    [System.NonSerialized]
    public bool isOpened = true;

	public void SetWindow_Active()
    {
        isOpened = true;
        win.Init();
        gameObject.SetActive(true);
        win.WindowOpenAnimation();
        GetComponent<AudioPlayer>().AudioPlay(AudioPlayer.SoundType.special);
    }

    public void SetWindow_InActive()
    {
        isOpened = false;
        win.WindowCloseAnimation();
    }


    public void SetKizunaWin(Sprite Iconsprite, string storyName, int characterID)
    {
        Icon.sprite = Iconsprite;
        StoryName.text = storyName;
        CharaID = characterID;
    }

    public void GoStory()
    {
        SubstoryDataSender.characterIsSpecified = true;
        SubstoryDataSender.characterId = CharaID;
        SubstoryDataSender.scenarioType = SubstoryDataSender.ScenarioType.Normal;
        PlayerPrefs.SetInt("substoryCharacterID", CharaID);
        // Only when isUtageLoadEnd equals 1 does the scene change; any other value shows the
        // download window.
        if (SceneDataManager.Instance.PlayerData.isUtageLoadEnd == 1)
        {
            // When leaving from the Game scene, the puzzle's cached pieces, sound effects,
            // particles and Live2D model are released first.
            if (SceneLoadManager.Instance.CurScene == SceneState.Game)
            {
                GameScene.Manager.PieceManager.action.DeleteCache();
                GameScene.Manager.AudioManager.audioManager.SeUnload();
                GameScene.Manager.PieceManager.action.DeleteParticle();
                Live2dController.Instance.DeleteLive2D();
            }

            SceneLoadManager.Instance.LoadNextScene(SceneState.ScenarioSelect);
        }
        else
        {
            storyDownloadWin.gameObject.SetActive(true);
            storyDownloadWin.downloadWin.WindowOpenAnimation();
        }
    }
}
