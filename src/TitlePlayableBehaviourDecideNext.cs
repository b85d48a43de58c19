/*
 * Picks the next title timeline by a weighted random draw when its clip starts. The winning index
 * is written into TitleTimelineController.NextIndex. Timeline and ArrayProb must both be set
 * beforehand, and each array entry is the weight of the timeline at the same index.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// タイトルシーン用 Playable 挙動 : 次の再生タイムラインを抽選する
/// </summary>
public class TitlePlayableBehaviourDecideNext : PlayableBehaviour
{
    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// タイムラインコントローラ
    /// </summary>
    private TitleTimelineController mTimeline;
    /// <summary>
    /// 抽選の確率を格納した配列
    /// </summary>
    private int[] mArrayProb;

    //========================================
    // プロパティ(public)
    //========================================
    /// <summary>
    /// タイムラインコントローラ【GET/SET】
    /// </summary>
    public TitleTimelineController Timeline
    {
        get { return this.mTimeline; }
        set { this.mTimeline = value; }
    }
    /// <summary>
    /// 抽選の確率を格納した配列【SET】
    /// </summary>
    public int[] ArrayProb { set { this.mArrayProb = value; } }

    //========================================
    // メソッド(public)
    //========================================
    #region PlayableBehaviour

    /// <summary>
    /// 再生開始イベント
    /// </summary>
    /// <param name="playable">プレイアブル</param>
    /// <param name="info">情報</param>
    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        // 抽選の確率の合計を算出する
        int _sum = 0;
        // The weights are summed so that the draw covers 0 up to the total, excluding the total.
        foreach (int _value in this.mArrayProb)
        {
            _sum += _value;
        }

        // 抽選した値を求める
        int _value1 = Random.Range(0, _sum);
        // 当選した値を求める
        int _value2 = 0;
        // Walks the running sum until the draw falls below it. With weights {1, 3} the sum is 4: a
        // draw of 0 picks index 0, and draws of 1 to 3 pick index 1, a 1-in-4 versus 3-in-4 split.
        // If every weight is zero, the draw is 0, no entry matches and NextIndex keeps its
        // previous value.
        for (int _i = 0; _i < this.mArrayProb.Length; _i++)
        {
            _value2 = _value2 + this.mArrayProb[_i];
            if (_value1 < _value2)
            {
                // 結果を再生するタイムラインのIndexに設定する
                this.mTimeline.NextIndex = _i;
                break;
            }
        }
    }

    #endregion
}
