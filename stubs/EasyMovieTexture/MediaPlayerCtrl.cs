// Stand-in for Easy Movie Texture: a movie player with no decoder. It keeps the file it was given and
// its play state, and runs a movie of the set length through the frames.
using UnityEngine;

/// <summary>Plays a movie file onto its object's renderer.</summary>
public partial class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }
	public delegate void VideoEnd();

	public string m_strFileName;
	public bool m_bAutoPlay = true;
	public bool m_bLoop = false;
	/// <summary>Length of a movie in seconds: the stand-in can't read it from the file.</summary>
	public float m_fDuration = 1f;
	public VideoEnd OnEnd;
	MEDIAPLAYER_STATE mState = MEDIAPLAYER_STATE.NOT_READY;
	float mPosition;

	void Start() { if (!string.IsNullOrEmpty(m_strFileName)) Load(m_strFileName); }

	public MEDIAPLAYER_STATE GetCurrentState() { return mState; }
	public float GetSeekPosition() { return mPosition; }

	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		mPosition = 0f;
		mState = MEDIAPLAYER_STATE.READY;
		if (m_bAutoPlay) Play();
	}

	public void Play() { if (mState != MEDIAPLAYER_STATE.NOT_READY && mState != MEDIAPLAYER_STATE.ERROR) mState = MEDIAPLAYER_STATE.PLAYING; }
	public void Pause() { if (mState == MEDIAPLAYER_STATE.PLAYING) mState = MEDIAPLAYER_STATE.PAUSED; }
	public void Stop() { if (mState != MEDIAPLAYER_STATE.NOT_READY) { mState = MEDIAPLAYER_STATE.STOPPED; mPosition = 0f; } }

	void Update()
	{
		if (mState != MEDIAPLAYER_STATE.PLAYING) return;
		mPosition += Time.deltaTime;
		if (mPosition < m_fDuration) return;
		if (m_bLoop) { mPosition = 0f; return; }
		mState = MEDIAPLAYER_STATE.END;
		if (OnEnd != null) OnEnd();
	}
}

/// <summary>Full-screen movie: while its object is up, Go points at it.</summary>
public partial class MediaPlayerFullScreenCtrl : MonoBehaviour
{
	public static GameObject Go;
	public GameObject m_objVideo;

	void Awake() { Go = gameObject; }
	void OnDestroy() { if (Go == gameObject) Go = null; }
}
