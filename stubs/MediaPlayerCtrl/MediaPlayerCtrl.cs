// Stand-in for EasyMovieTexture's MediaPlayerCtrl (no Unity runs here): a movie with no frames; after Play, OnReady fires, and on a later frame OnEnd.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY = 0, READY = 1, END = 2, PLAYING = 3, PAUSED = 4, STOPPED = 5, ERROR = 6 }
	public enum MEDIA_SCALE { SCALE_X_TO_Y = 0, SCALE_X_TO_Z = 1, SCALE_Y_TO_X = 2, SCALE_Y_TO_Z = 3, SCALE_Z_TO_X = 4, SCALE_Z_TO_Y = 5, SCALE_X_TO_Y_2 = 6 }
	public delegate void VideoEnd();
	public delegate void VideoReady();
	public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);
	public delegate void VideoFirstFrameReady();
	public enum MEDIAPLAYER_ERROR { MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK = 200, MEDIA_ERROR_IO = -1004, MEDIA_ERROR_MALFORMED = -1007, MEDIA_ERROR_TIMED_OUT = -110, MEDIA_ERROR_UNSUPPORTED = -1010, MEDIA_ERROR_SERVER_DIED = 100, MEDIA_ERROR_UNKNOWN = 1 }

	public string m_strFileName;
	public GameObject[] m_TargetMaterial;
	public bool m_bFullScreen;
	public bool m_bSupportRockchip = true;
	public bool m_bAutoPlay = true;
	public bool m_bLoop;
	public MEDIA_SCALE m_ScaleValue;
	public GameObject[] m_objResize;

	public VideoResize OnResize;
	public VideoReady OnReady;
	public VideoEnd OnEnd;
	public VideoError OnVideoError;
	public VideoFirstFrameReady OnVideoFirstFrameReady;
	public delegate void VideoResize();

	MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
	int m_Step;
	float m_Volume = 1f;
	int m_SeekPosition;

	void Start() { if (m_bAutoPlay && !string.IsNullOrEmpty(m_strFileName)) Play(); }

	public void Load(string strFileName) { m_strFileName = strFileName; m_State = MEDIAPLAYER_STATE.NOT_READY; m_Step = 0; if (m_bAutoPlay) Play(); }
	public void Play() { if (m_State == MEDIAPLAYER_STATE.PAUSED) { m_State = MEDIAPLAYER_STATE.PLAYING; return; } m_State = MEDIAPLAYER_STATE.PLAYING; m_Step = 1; }
	public void Stop() { m_State = MEDIAPLAYER_STATE.STOPPED; m_Step = 0; }
	public void Pause() { if (m_State == MEDIAPLAYER_STATE.PLAYING) m_State = MEDIAPLAYER_STATE.PAUSED; }
	public void UnLoad() { m_State = MEDIAPLAYER_STATE.NOT_READY; m_Step = 0; }
	public MEDIAPLAYER_STATE GetCurrentState() { return m_State; }
	public void SetVolume(float fVolume) { m_Volume = fVolume; }
	public int GetSeekPosition() { return m_SeekPosition; }
	public void SeekTo(int iSeek) { m_SeekPosition = iSeek; }
	/// <summary>
	/// Always 0 in this stub, whereas EasyMovieTexture's GetDuration gives the loaded movie's
	/// length.
	/// </summary>
	public int GetDuration() { return 0; }
	public int GetVideoWidth() { return 0; }
	public int GetVideoHeight() { return 0; }
	public float GetCurrentSeekPercent() { return m_State == MEDIAPLAYER_STATE.END ? 1f : 0f; }
	public bool IsUpdateFrame() { return false; }
	public void SetSpeed(float fSpeed) { }
	/// <summary>
	/// Always null in this stub, whereas EasyMovieTexture returns the texture that the movie frames
	/// are drawn into.
	/// </summary>
	public Texture2D GetVideoTexture() { return null; }
	public void DeleteVideoTexture() { }
	public void ResizeTexture() { }

	void Update() {
		if (m_State != MEDIAPLAYER_STATE.PLAYING) return;
		if (m_Step == 1) {
			m_Step = 2;
			if (OnReady != null) OnReady();
			if (OnVideoFirstFrameReady != null) OnVideoFirstFrameReady();
		}
		else if (m_Step == 2) {
			m_Step = 3;
			if (m_bLoop) { m_Step = 1; return; }
			m_State = MEDIAPLAYER_STATE.END;
			if (OnEnd != null) OnEnd();
		}
	}
}
