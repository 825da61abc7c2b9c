/*
 * Lets the option window preview volume changes for BGM, sound effects and voice, then keep or
 * discard them. OptWinVolumeOnDisplay loads the three levels from the player data into the sliders
 * and snapshots them. It must run first, since isInit starts false and OnChange does nothing until
 * then. Each OnChange call pushes all three slider values to both the audio manager and the player
 * data, not just the slider that moved. ConfirmAudio writes the player data levels to PlayerPrefs
 * under "bgm", "se" and "voice". VolumeCanceled instead restores the snapshot to both the player
 * data and the audio manager.
 */
using torretroLib;
using DG.Tweening;
using dbg;
using UnityEngine;
using UnityEngine.UI;
using multi;
using fbs;

/// <summary>
/// オプション画面で音量をコントロールする処理を管理するクラス
/// </summary>
public class HomeOptionVolume : MonoBehaviour
{
   /// <summary>
    /// BGM用スライダー
    /// </summary>
    public Slider BGMVol;

    /// <summary>
    /// SE用スライダー
    /// </summary>
    public Slider SEVol;

    /// <summary>
    /// ボイス用スライダー
    /// </summary>
    public Slider VoiceVol;

    /// <summary>
    /// BGM用音量の一時保管場所
    /// </summary>
    float BGMtmp;

    /// <summary>
    /// SE用音量の一時保管場所
    /// </summary>
    float SEtmp;

    /// <summary>
    /// 音声用音量の一時保管場所
    /// </summary>
    float Voicetmp;

    /// <summary>
    /// 初期化されているかチェック
    /// </summary>
    bool isInit = false;



	// Use this for initialization
	void Start ()
    {

	}


    // オプション画面で音量を調整する時
    public void OptWinVolumeOnDisplay()
    {
        // Cleared first so that OnChange, if the slider assignments below trigger it, returns
        // before copying half-loaded slider values into the player data. It becomes true again
        // only after all three sliders and snapshots are filled.
        isInit = false;
        // BGMのgameDataを取得
        BGMVol.value = SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.BGMVolume;

        // SEのgameDataを取得
        SEVol.value = SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.SEVolume;

        // Voiceのgameデータを取得
        VoiceVol.value = SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.VoiceVolume;

        // BGM用音量の一時保管
        BGMtmp = SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.BGMVolume;
        // SE用音量の一時保
        SEtmp = SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.SEVolume;

        // 音声用音量の一時保管
        Voicetmp = SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.VoiceVolume;

        // 初期化完了
        isInit = true;

    }


    // 音量調整
    public void OnChange()
    {
        //初期化済みでない場合
        if(!isInit)
        {
            //この先の処理を行わない
            return;
        }

        // BGMVolのスライダーの値で音量を調整
        SingletonMonoBehaviour<GameAudioManager>.Instance.SetBGMVol(BGMVol.value);

        // BGMVolのスライダーの値でプレイヤーが設定した音量を調整
        setBGMVolume();

        // SEVolのスライダーの値で音量を調整
        SingletonMonoBehaviour<GameAudioManager>.Instance.SetSEVol(SEVol.value);

        // SEVolのスライダーの値でプレイヤーが設定した音量を調整
        setSEVolume();

        // VOVolのスライダーの値で音量を調整
        SingletonMonoBehaviour<GameAudioManager>.Instance.SetVoiceVol(VoiceVol.value);

        // VOVolのスライダーの値でプレイヤーが設定した音量を調整
        setVoVolume();

    }

    // BGM音量調整
    void setBGMVolume()
    {
        // BGM音量の更新
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.BGMVolume = BGMVol.value;
    }

    // SE音量調整
    void setSEVolume()
    {
        // SE音量の更新
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.SEVolume = SEVol.value;
    }

    // Voice音量調整
    void setVoVolume()
    {
        // ボイス音量の更新
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.VoiceVolume =  VoiceVol.value;
    }

    // 音量調整を確定させた場合
    public void ConfirmAudio()
    {
        // 現在設定されているBGM音量の保存
        PlayerPrefs.SetFloat("bgm", SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.BGMVolume);


        // 現在設定されているSE音量の保存
        PlayerPrefs.SetFloat("se", SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.SEVolume);

        // 現在設定されているボイス音量の保
        PlayerPrefs.SetFloat("voice", SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.VoiceVolume);

        // 設定を保存
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 音量調整をキャンセル
    /// </summary>
    public void VolumeCanceled()
    {
        // 現在設定されているBGM音量にセット
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.BGMVolume = BGMtmp;

        // 現在設定されているSE音量にセット
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.SEVolume = SEtmp;

        // 現在設定されている音声音量にセット
        SingletonMonoBehaviour<SceneDataManager>.Instance.PlayerData.VoiceVolume = Voicetmp;

        // 試聴していた音量を戻す
        SingletonMonoBehaviour<GameAudioManager>.Instance.SetBGMVol(BGMtmp);
        // SE and voice are restored the same way as BGM. PlayerPrefs is left alone, so the levels
        // ConfirmAudio last saved remain stored.
        SingletonMonoBehaviour<GameAudioManager>.Instance.SetSEVol(SEtmp);
        SingletonMonoBehaviour<GameAudioManager>.Instance.SetVoiceVol(Voicetmp);
    }


} // class HomeOptionVolume
