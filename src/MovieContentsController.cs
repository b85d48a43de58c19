/*
 * Plays the first movie resource on the main camera's near plane, at the user's VoiceMain volume.
 * When playback reaches its end it stops and destroys the player, pops the UI and moves on. If an
 * event is queued it goes to the event; otherwise it goes to the queued scene. Initialize must be
 * called for anything to happen.
 */
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// デモムービーを制御するコントローラ
/// </summary>
public class MovieContentsController : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer mVideoPlayer;           // ビデオプレイヤー

    [SerializeField]
    private AudioSource mVideoAudioSource;     //  音声再生機能

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        var mainCamera = Camera.main;

        // The volume comes from the VoiceMain slot of the user's option volume array.
        mVideoAudioSource.volume = SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[(int)Define.System.Setting.Id.VoiceMain];

        mVideoPlayer.playOnAwake = false;
        mVideoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
        mVideoPlayer.targetCamera = mainCamera;
        mVideoPlayer.url = Define.Movie.GetResourcePath(0);

        mVideoPlayer.Play();
        // The handler is attached after Play, and loopPointReached fires when playback reaches the
        // end.
        mVideoPlayer.loopPointReached += VideoPlayerLoopPointReached;
    }


    ///
    /// 再生が終了したら発火する関数
    ///
    private void PlayExit()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
        // A queued event takes priority over the queued scene.
        if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
        }
        else
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GoToQueueingScene();
        }
        
    }

    private void VideoPlayerLoopPointReached(VideoPlayer source)
    {
        // イベント用にCameraNearPlaneは明示的に解放する
        // (VideoPlayerComponentが自動で解放しない問題の暫定処理)
        mVideoPlayer.Stop();
        Destroy(mVideoPlayer);
        PlayExit();
    }
}
