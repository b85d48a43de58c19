using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// タイトルシーン用 Playable 挙動 : タイムラインとタイムラインの間に配置し、
/// 再生させる回数を制御して、一度再生したタイムラインに戻すように遷移させる
/// </summary>
public class TitlePlayableBehaviourRepeat : PlayableBehaviour
{
    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// ディレクター
    /// </summary>
    private PlayableDirector mPlayableDirector;
    /// <summary>
    /// 再生回数(最小値)
    /// </summary>
    private int mRepeatCountMin;
    /// <summary>
    /// 再生回数(最大値)
    /// </summary>
    private int mRepeatCountMax;
    /// <summary>
    /// 再生回数
    /// </summary>
    private int mRepeatCount;
    /// <summary>
    /// 再生継続中か
    /// </summary>
    private bool mIsWorking;

    //========================================
    // プロパティ(public)
    //========================================
    /// <summary>
    /// ディレクター【SET】
    /// </summary>
    public PlayableDirector PlayableDirector { set { this.mPlayableDirector = value; } }
    /// <summary>
    /// 再生回数(最小値)【SET】
    /// </summary>
    public int RepeatCountMin { set { this.mRepeatCountMin = value; } }
    /// <summary>
    /// 再生回数(最大値)【SET】
    /// </summary>
    public int RepeatCountMax { set { this.mRepeatCountMax = value; } }

    //========================================
    // メソッド(public)
    //========================================
    #region PlayableBehaviour

    /// <summary>
    /// 開始イベント
    /// </summary>
    /// <param name="playable">プレイアブル</param>
    public override void OnGraphStart(Playable playable)
    {
        // 再生回数算出
        this.mRepeatCount = Random.Range(this.mRepeatCountMin, this.mRepeatCountMax + 1);
    }

    /// <summary>
    /// 再生停止イベント
    /// </summary>
    /// <param name="playable">プレイアブル</param>
    /// <param name="info">情報</param>
    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        // ProcessFrame sets mIsWorking, so only a pause that comes after real playback counts as
        // one repeat. Pauses that happen before any frame has run are ignored.
        if (this.mIsWorking && this.mRepeatCount > 0)
        {
            this.mIsWorking = false;
            this.mRepeatCount--;
            // Rewind the director by this clip's length, so the part before it plays again. Once
            // the count reaches zero, playback runs on past this clip.
            this.mPlayableDirector.time -= playable.GetDuration();
        }
    }

    /// <summary>
    /// 再生中イベント
    /// </summary>
    /// <param name="playable">プレイアブル</param>
    /// <param name="info">情報</param>
    /// <param name="playerData">プレイヤーデータ</param>
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // 再生が動いていたら、再生継続中フラグを変更する
        this.mIsWorking = true;
    }

    #endregion
}
