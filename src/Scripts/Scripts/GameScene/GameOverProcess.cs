/*
 * Runs the lose flow of the puzzle scene: the continue offer, the retry offer and the final game
 * over. goGameOverProcess activates the object and starts ExecuteContinue, which plays the lose
 * motion and, after 2.5 seconds, opens the continue window unless the stage was cleared meanwhile.
 * Continue sets isContinue and posts to the continue API; on success the crystal count is updated
 * and GameManager.Continue resumes play. NoButton opens the retry window, whose Retry posts
 * puzzleStartAPI and reloads the Game scene, while QuitGame posts the game-over API and loads the
 * Map scene. isContinue chooses which endpoint Consume_Crystal calls, and isTapped blocks repeated
 * Retry requests.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using multi;
using GameScene.Manager;

public class GameOverProcess : MonoBehaviour
{
    public Image Curtain;
    public WindowAnimation ContinueWindow;
    public WindowAnimation RetryWindow;
    public GameObject GameOverWindow;
    public GameObject ContinueWindow_img;
    public Text heartNum;

    [Header("Continue Num")]
    public Text crystal_num;
    public Text crystal_num_need;
    public Text move_num_need;
    [Header("Continue Sprite")]
    public Sprite MoveSprite;
    public Sprite TimeSprite;

    private PlayerDataManager playerData;
    private PartyDataManager partyData;
    private StageDataManager stageData;

    /// <summary>
    /// Static handle to the instance, set in Awake so other scripts can reach it without a
    /// reference.
    /// </summary>
    public static GameOverProcess action;
    /// <summary>
    /// isContinue is true only between Continue and a successful continue response; isTapped stays
    /// true after a Retry tap unless the start request fails its error check.
    /// </summary>
    private bool isContinue, isTapped;

    private Image now;

    /// <summary>
    /// Caches the data managers and the continue image, hides the curtain, then deactivates the
    /// object, so it stays hidden until goGameOverProcess turns it back on.
    /// </summary>
    private void Awake()
    {
        now = ContinueWindow_img.GetComponent<Image>();

        action = this;
        playerData = SceneDataManager.Instance.PlayerData;
        partyData = SceneDataManager.Instance.PartyData;
        stageData = SceneDataManager.Instance.StageData;
        crystal_num.text = playerData.CurCrystal.ToString();

        Curtain.color = new Color(1, 1, 1, 0);
        Curtain.gameObject.SetActive(false);

        this.gameObject.SetActive(false);
    }

    public void goGameOverProcess()
    {
        // StageType 1 shows the move sprite and 2 the time sprite; any other value keeps whatever
        // sprite the image already had.
        if (stageData.StageType == 1)
        {
            now.sprite = MoveSprite;
        }
        else if (stageData.StageType == 2)
        {
            now.sprite = TimeSprite;
        }

        // The object must be active before StartCoroutine, because Unity does not start a
        // coroutine on an inactive GameObject.
        this.gameObject.SetActive(true);

        StartCoroutine(ExecuteContinue());
    }


    IEnumerator ExecuteContinue()
    {
        GameManager.action.BGMFadeOut();
        Debug.Log("Live2dのモーション、BGM再生");
        Live2dController.Instance.MotionChange("lose");

        yield return new WaitForSeconds(2.5f);

        // Checked after the wait because the stage can be cleared during those 2.5 seconds; in
        // that case the window is hidden and no continue offer appears.
        if (GameManager.action.ClearFlag)
        {
            this.gameObject.SetActive(false);
            yield break;
        }


        AudioManager.PlaySoundEffect(AudioManager.GameSe.lose, 1);
        setContinueWindow();

        Curtain.gameObject.SetActive(true);
        // Fades the curtain to 70 percent opacity over one second behind the window.
        Curtain.DOFade(0.7f, 1);

        ContinueWindow.Init();
        ContinueWindow.WindowOpenAnimation();

        if (!stageData.isDebug)
        {
            UnityAnalytics.StageFailedEvent(stageData.stageID.ToString(), GameManager.action.PuzzleScore, GameManager.action.EviCount);
        }


    }

    /// <summary>
    /// Fades a dimming curtain and the game-over window in, then after two seconds calls
    /// Consume_Crystal, which posts the game-over API because isContinue is false on this path.
    /// </summary>
    IEnumerator ExecuteGameOver()
    {
        GameManager.action.BGMFadeOut();

        Curtain.gameObject.SetActive(true);
        Curtain.DOFade(0.7f, 1);

        if (ContinueWindow.gameObject.activeInHierarchy)
        {
            ContinueWindow.WindowCloseAnimation();
        }

        Image img = GameOverWindow.GetComponent<Image>();
        img.color = new Color(1, 1, 1, 0);
        GameOverWindow.SetActive(true);
        img.DOFade(1, 1);
        AudioManager.PlaySoundEffect(AudioManager.GameSe.gameOver, 1);

        yield return new WaitForSeconds(2);
        Consume_Crystal();
    }

    /**API**/
    public void Consume_Crystal()         //消耗クリスタル
    {
        WWWForm form = new WWWForm();
        // Sends exactly four party member uuids, so stageData.party.member needs at least four
        // entries.
        int[] id = new int[4];
        for (int i = 0; i < id.Length; i++)
        {
            id[i] = stageData.party.member[i].uuid;
            Debug.Log("uid = " + stageData.party.member[i].uuid);
        }

        IDictionary data = new Hashtable()
        {
            {"party",id},
            {"mapId",stageData.MapId},
            {"stageId",stageData.stageID},
        };

        form.AddField("uid", playerData.Uid);

        form.AddField("params", MiniJSON.Json.Serialize(data));

        if (isContinue)
        {
            StartCoroutine(NetworkManager.Post(GetContinueData, form, "puzzleContinueAPI"));
        }
        else
        {
            StartCoroutine(NetworkManager.Post(GetGameOverData, form, "puzzleGameOrverAPI"));
        }
    }
    public void GetContinueData(JSONNode data)      //コンテニューAPI処理
    {
        // On an API error the method returns before any crystal, window or game state changes.
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Game, string.Empty, string.Empty)) return;

        playerData.CurCrystal = data["player"]["crystal"].AsInt;

        ContinueWindow.WindowCloseAnimation();
        // The curtain fades to zero over 0.5 seconds and is deactivated only once that tween
        // completes.
        Curtain.DOFade(0, 0.5f).OnComplete(DeleteCurtain);

        AudioManager.PlaySoundEffect(AudioManager.GameSe.gameContinue, 1);

        GameManager.action.Continue();
        // Reset so that a later QuitGame sends the game-over request rather than another continue.
        isContinue = false;

        UnityAnalytics.StageContinueEvent(stageData.stageID.ToString(), GameManager.action.PuzzleScore, GameManager.action.EviCount);
    }
    public void GetGameOverData(JSONNode data)      //GameOverAPI処理
    {
        // If the error check fails, the scene stays as it is and no analytics event is sent.
        if(!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Game, string.Empty, string.Empty)) return;

        UnityAnalytics.StageGameOverEvent(stageData.stageID.ToString(), GameManager.action.PuzzleScore, GameManager.action.EviCount);

        Debug.Log("GameOverProcess: GameOver");
        PieceManager.action.DeleteParticle();
        AudioManager.audioManager.SeUnload();

        SceneLoadManager.Instance.LoadNextScene(SceneState.Map);
        PieceManager.action.DeleteCache();
        Live2dController.Instance.DeleteLive2D();
    }



    /**API END**/
    public void Continue()
    {
        isContinue = true;
        Consume_Crystal();
    }

    public void NoButton()
    {
        ContinueWindow.WindowCloseAnimation();
        // Shows the stage's ConstHeart value in the retry window.
        heartNum.text = stageData.ConstHeart.ToString();
        RetryWindow.Init();
        RetryWindow.WindowOpenAnimation();
    }

    public void QuitGame()
    {
        if (RetryWindow.gameObject.activeInHierarchy)
        {
            RetryWindow.WindowCloseAnimation();
        }
        // QuitGame can be called while this object is inactive, and the coroutine below needs it
        // active.
        if (!this.gameObject.activeInHierarchy)
        {
            this.gameObject.SetActive(true);
        }


        StartCoroutine(ExecuteGameOver());
    }

    public void Retry()
    {
        // Ignores taps while a start request is pending, which keeps a second puzzleStartAPI call
        // from being sent.
        if (isTapped) return;
        isTapped = true;

        int[] id = new int[4];
        // With no party set on the stage, the first entry of the player's party list is used.
        if (stageData.party == null)
        {
            stageData.party = SceneDataManager.Instance.PartyData.PartyInfo[0];
        }

        for (int i = 0; i < 4; i++)
        {
            id[i] = stageData.party.member[i].uuid;
        }
        WWWForm form = new WWWForm();
        IDictionary data = new Hashtable()
        {
             {"party",id},
             {"mapId",stageData.MapId},
             {"stageId",stageData.stageID},
        };

        form.AddField("uid", playerData.Uid);
        // Serialises the same kind of payload as Consume_Crystal, but with LitJson instead of
        // MiniJSON.
        form.AddField("params", LitJson.JsonMapper.ToJson(data));

        StartCoroutine(NetworkManager.Post(PuzzleAPIFinish, form, "puzzleStartAPI"));
    }

    private void PuzzleAPIFinish(JSONNode data)
    {
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(data, SceneState.Map, string.Empty, "puzzleStartAPI"))
        {
            // Clearing the guard on error lets the player tap Retry again.
            isTapped = false;
            return;
        }

        playerData.CurHeart = data["player"]["heart"].AsInt;
        // The whole start response is kept on stageData before the Game scene is loaded again.
        stageData.puzzleData = data;

        PieceManager.action.DeleteParticle();
        AudioManager.audioManager.SeUnload();
        SceneLoadManager.Instance.LoadNextScene(SceneState.Game);
        PieceManager.action.DeleteCache();
        Live2dController.Instance.DeleteLive2D();
    }

    void DeleteCurtain()
    {
        Curtain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rereads the current crystal count and the stage's continue costs each time the continue
    /// window is prepared.
    /// </summary>
    void setContinueWindow()
    {
        crystal_num.text = playerData.CurCrystal.ToString();
        move_num_need.text = stageData.ContinueMove.ToString();
        crystal_num_need.text = stageData.ContinueCrystal.ToString();
    }
}
