/*
 * Shifts the eye object's shared material texture offset while its timeline clip plays, and
 * restores it when the clip pauses. On play the offset moves to (0.5, 0), which is half the
 * texture horizontally; on pause it returns to (0, 0). The Object setter must be assigned before
 * playback. With no object or no material, both callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// タイトルシーン用 Playable 挙動 : 目を瞑るモーションを流す
/// </summary>
public class TitlePlayableBehaviourCloseEyes : PlayableBehaviour
{
    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// 目のオブジェクト
    /// </summary>
    private GameObject mObject;

    //========================================
    // プロパティ(public)
    //========================================
    /// <summary>
    /// 目のオブジェクト【SET】
    /// </summary>
    public GameObject Object { set { this.mObject = value; } }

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
        if (this.mObject == null)
        {
            return;
        }
        // sharedMaterial is the material asset used by every renderer that shares it, so the
        // offset change appears on all of them, not only on this object.
        Material material = this.mObject.GetComponent<Renderer>().sharedMaterial;
        if (material == null)
        {
            return;
        }
        material.mainTextureOffset = new Vector2(0.5f, 0.0f);
    }

    /// <summary>
    /// 再生停止イベント
    /// </summary>
    /// <param name="playable">プレイアブル</param>
    /// <param name="info">情報</param>
    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        if (this.mObject == null)
        {
            return;
        }
        Material material = this.mObject.GetComponent<Renderer>().sharedMaterial;
        if (material == null)
        {
            return;
        }
        material.mainTextureOffset = new Vector2(0.0f, 0.0f);
    }

    #endregion
}
