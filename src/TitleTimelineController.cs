/*
 * Plays one of several title timelines at a time and chains to the next when the current one
 * stops. Start stops every director and plays mSelectedIndex. In Update, whenever the selected
 * director is not playing, the controller switches to mNextIndex and plays it. NextIndex is
 * written from outside, for example by TitlePlayableBehaviourDecideNext; if it never changes, the
 * same timeline replays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// タイトルシーン用TimelineController
/// </summary>
public class TitleTimelineController : MonoBehaviour
{
    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// 再生するタイムラインのIndex
    /// </summary>
    [SerializeField]
    private int mSelectedIndex = 0;
    /// <summary>
    /// 再生するタイムラインに紐づくディレクタ
    /// </summary>
    [SerializeField]
    private List<PlayableDirector> mListPlayableDirector = new List<PlayableDirector>();
    /// <summary>
    /// 次に再生するタイムラインIndex
    /// </summary>
    [SerializeField]
    private int mNextIndex = 0;

    //========================================
    // プロパティ(public)
    //========================================
    /// <summary>
    /// 再生するタイムラインに紐づくディレクタ【GET】
    /// </summary>
    public List<PlayableDirector> ListPlayableDirector
    {
        get { return this.mListPlayableDirector; }
    }
    /// <summary>
    /// 次に再生するタイムラインIndex【SET】
    /// </summary>
    public int NextIndex { set { this.mNextIndex = value; } }

    //========================================
    // メソッド(private)
    //========================================
    /// <summary>
    /// 開始時イベント
    /// </summary>
    private void Start()
    {
        // すべて停止させてから選択されたタイムラインを再生させる
        for (int _i = 0; _i < this.mListPlayableDirector.Count; _i++)
        {
            // Every director is stopped first so that only the selected one runs, even if others
            // were already playing.
            this.mListPlayableDirector[_i].Stop();
        }
        this.mListPlayableDirector[this.mSelectedIndex].Play();
    }

    /// <summary>
    /// 更新時イベント
    /// </summary>
    private void Update()
    {
        // タイムラインが停止したら、次に設定されているインデックスのタイムラインを再生する
        if (this.mListPlayableDirector[this.mSelectedIndex].state != PlayState.Playing)
        {
            // Both indices are used as list positions without a range check, so they must stay
            // below the list count.
            this.mSelectedIndex = this.mNextIndex;
            this.mListPlayableDirector[this.mSelectedIndex].Play();
        }
    }
}
