// Stand-in for the Vuforia VideoPlayback sample's VideoPlaybackBehaviour: the video on an image target, with its player and state.
using UnityEngine;

public class VideoPlaybackBehaviour : MonoBehaviour
{
    /// <summary>The video file: a path, or relative to the streaming assets folder.</summary>
    public string m_path = "";
    [SerializeField] bool m_autoPlay = false;

    VideoPlayerHelper mVideoPlayer;
    public VideoPlayerHelper VideoPlayer { get { return mVideoPlayer; } }
    public bool AutoPlay { get { return m_autoPlay; } set { m_autoPlay = value; } }
    public VideoPlayerHelper.MediaState CurrentState { get { return mVideoPlayer == null ? VideoPlayerHelper.MediaState.NOT_READY : mVideoPlayer.GetStatus(); } }

    void Awake()
    {
        mVideoPlayer = new VideoPlayerHelper();
        mVideoPlayer.SetFilename(m_path);
    }
    void Start()
    {
        if (mVideoPlayer.Init(false) && !string.IsNullOrEmpty(m_path)) mVideoPlayer.Load(m_path, VideoPlayerHelper.MediaType.ON_TEXTURE_FULLSCREEN, false, 0);
    }
    void OnDestroy() { mVideoPlayer.Deinit(); }
}
