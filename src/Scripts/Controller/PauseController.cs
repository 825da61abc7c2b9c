/*
 * Pause menu for the puzzle scene. Pause opens only while playing; it fades in a curtain, shows
 * the pause window and sets the Pause state. The map and retry buttons swap the pause window for a
 * confirmation window, and the back buttons swap it back. Confirming the map choice clears
 * particles, sound effects, cache and Live2D, then loads the map scene. Confirming retry posts a
 * puzzle start request with the party uuids, map and stage. Its callback stores the returned heart
 * count and puzzle data, does the same cleanup and reloads the game scene. The isTapped flag keeps
 * a second request from being sent while one is in flight.
 */
using torretroLib;
using DG.Tweening;
using GameScene.Manager;
using LitJson;
using multi;
using PartySelectScene;
using SimpleJSON;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PauseController : MonoBehaviour {

    public Text heartNum;

    public Image Curtain;

	public WindowAnimation pauseWinAnim;

	public WindowAnimation mapWinAnim;

	public WindowAnimation retryWinAnim;
    public SkillExplanationWindow skillcheck;

    /// <summary>
    /// Set by RetryOK and cleared only when the API check fails, so after one successful request,
    /// further taps do nothing.
    /// </summary>
    bool isTapped = false;
    void Awake() {
        Curtain.color = new Color(1, 1, 1, 0);
        Curtain.gameObject.SetActive(false);
        pauseWinAnim.gameObject.SetActive(false);
        mapWinAnim.gameObject.SetActive(false);
        retryWinAnim.gameObject.SetActive(false);
        // Shows the stage's heart cost once, at load time.
        heartNum.text = SceneDataManager.Instance.StageData.ConstHeart.ToString();
        // The pause UI is turned off unless the player's tutorial value is 5.
        if (SceneDataManager.Instance.PlayerData.isTutorial != 5)
            gameObject.SetActive(false);
    }
    public void Pause()
    {
        // Outside the Playing state, a tap on pause does nothing.
        if (GameManager.curState == GameState.Playing)
        {
            pauseWinAnim.Init();
            Curtain.gameObject.SetActive(true);
            CurtainFadeIn();
            pauseWinAnim.WindowOpenAnimation();
            GameManager.SetState(GameState.Pause);
        }
        
    }
    public void GoMapButton()
    {
        mapWinAnim.Init();
        mapWinAnim.WindowOpenAnimation();
        pauseWinAnim.WindowCloseAnimation();
    }
    public void RetryButton()
    {
        retryWinAnim.Init();
        retryWinAnim.WindowOpenAnimation();
        pauseWinAnim.WindowCloseAnimation();
    }
    /// <summary>
    /// Unlike the map and retry flows, resuming fades the curtain out and returns the game to
    /// Playing.
    /// </summary>
    public void ResumeButton()
    {
        pauseWinAnim.WindowCloseAnimation();
        CurtainFadeOut();
        ResumeEvent();
    }
    public void SkillCheckButton()
    {
        skillcheck.OpenWindow(SceneDataManager.Instance.PartyData.SelectedParty);
    }
    public void MapOK() {
        PieceManager.action.DeleteParticle();
        AudioManager.audioManager.SeUnload();
        SceneLoadManager.Instance.LoadNextScene(SceneState.Map);

        PieceManager.action.DeleteCache();
        Live2dController.Instance.DeleteLive2D();
    }
    public void MapBack() {
        mapWinAnim.WindowCloseAnimation();
        pauseWinAnim.WindowOpenAnimation();
    }
    public void RetryOK() {
        if (isTapped)
            return;
        isTapped = true;
        StageDataManager stage = SceneDataManager.Instance.StageData;
        int[] party = new int[4];
        // If no party was set on the stage, the first saved party is used.
        if (stage.party == null)
            stage.party = SceneDataManager.Instance.PartyData.PartyInfo[0];
        // Assumes the party has at least four members and reads the first four uuids.
        for (int i = 0; i < 4; i++)
            party[i] = stage.party.member[i].uuid;
        WWWForm form = new WWWForm();
        Hashtable param = new Hashtable()
        {
            {"party", party},
            {"mapId", stage.MapId},
            {"stageId", stage.stageID}
        };
        form.AddField("uid", SceneDataManager.Instance.PlayerData.Uid);
        form.AddField("params", JsonMapper.ToJson(param));
        // PuzzleAPIFinish handles the response.
        StartCoroutine(NetworkManager.Post(PuzzleAPIFinish, form, "puzzleStartAPI", 0));

    }
    public void RetryBack() {
        retryWinAnim.WindowCloseAnimation();
        pauseWinAnim.WindowOpenAnimation();
    }
    public void ResumeEvent()
    {
        GameManager.SetState(GameState.Playing);
    }
    private void CurtainFadeIn()
    {
        Curtain.DOFade(0.7f, 1.0f);
    }
    private void CurtainFadeOut()
    {
        // The curtain object is deactivated only after the 0.5 s fade finishes.
        Curtain.DOFade(0f, 0.5f).OnComplete(() => CurtainDelete());
    }
    private void CurtainDelete()
    {
        Curtain.gameObject.SetActive(false);
    }
    private void PuzzleAPIFinish(JSONNode apiData) {
        // On an API error, the flag is reset so that retry can be tapped again.
        if (!SceneDataManager.Instance.checkError.APIErrorCheck(apiData, SceneState.Map, string.Empty, "puzzleStartAPI"))
        {
            isTapped = false;
            return;
        }
        // Stores the new heart count before the scene changes, so the next scene reads the updated
        // value.
        SceneDataManager.Instance.PlayerData.CurHeart = apiData["player"]["heart"].AsInt;
        SceneDataManager.Instance.StageData.puzzleData = apiData;
        PieceManager.action.DeleteParticle();
        AudioManager.audioManager.SeUnload();
        SceneLoadManager.Instance.LoadNextScene(SceneState.Game);
        PieceManager.action.DeleteCache();
        Live2dController.Instance.DeleteLive2D();
    }
}
