/*
 * Drives an animated object from a title timeline clip. On play, the configured state name is
 * played on the object's Animator and its TitleFootStepController, if it has one, is enabled. On
 * pause, the Animator is sent to the state named "start" and that controller is disabled.
 * AnimatorObject and AnimatorStateName are set from outside before playback.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// タイトルシーン用 Playable 挙動 : フットステップのシグナルを流す
/// </summary>
public class TitlePlayableBehaviourFootStepSignal : PlayableBehaviour
{
    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// アニメーターを持っているオブジェクト
    /// </summary>
    private GameObject mAnimatorObject;
    /// <summary>
    /// 再生するステート名
    /// </summary>
    private string mAnimatorStateName;

    //========================================
    // プロパティ(public)
    //========================================
    /// <summary>
    /// アニメーターを持っているオブジェクト【SET】
    /// </summary>
    public GameObject AnimatorObject { set { this.mAnimatorObject = value; } }
    /// <summary>
    /// 再生するステート名【SET】
    /// </summary>
    public string AnimatorStateName { set { this.mAnimatorStateName = value; } }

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
        // Without an assigned object, both callbacks return at once.
        if (this.mAnimatorObject == null)
        {
            return;
        }

        this.mAnimatorObject.GetComponent<Animator>().Play(this.mAnimatorStateName);
        // The footstep controller is optional. Objects without one only get the animator state
        // change.
        if (this.mAnimatorObject.GetComponent<TitleFootStepController>() != null)
        {
            this.mAnimatorObject.GetComponent<TitleFootStepController>().enabled = true;
        }
    }

    /// <summary>
    /// 再生停止イベント
    /// </summary>
    /// <param name="playable">プレイアブル</param>
    /// <param name="info">情報</param>
    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        if (this.mAnimatorObject == null)
        {
            return;
        }

        // Pause always returns to the "start" state, whichever state was played on play.
        this.mAnimatorObject.GetComponent<Animator>().Play("start");
        if (this.mAnimatorObject.GetComponent<TitleFootStepController>() != null)
        {
            this.mAnimatorObject.GetComponent<TitleFootStepController>().enabled = false;
        }
    }

    #endregion
}
