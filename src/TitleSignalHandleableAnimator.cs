/*
 * Handles footstep signals in the title scene by spawning an effect at the step position. It
 * removes every effect it spawned when destroyed. The effect id comes from the inherited
 * mGetFootStepEffectId delegate, keyed by the signal key, and -1 means no effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// シグナル処理が可能なAnimatorクラス(タイトルシーン用)
/// </summary>
public class TitleSignalHandleableAnimator : SignalHandleableAnimator
{
    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// エフェクト制御クラスのリスト
    /// </summary>
    private List<EffectController> mEffectControllerList = new List<EffectController>();

    //========================================
    // メソッド (protected)
    //========================================
    /// <summary>
    /// 足音用のシグナル処理を実行する
    /// オーバーライドして足音用のシグナルに対して、各シーン固有の処理を行う
    /// </summary>
    /// <param name="stateInfo">ステート情報</param>
    /// <param name="layerIndex">レイヤーインデックス</param>
    /// <param name="key">キー</param>
    /// <param name="position">足音を出す正確な位置の情報</param>
    protected override void ProcFootStepSignal(AnimatorStateInfo stateInfo, int layerIndex, int key, Vector3 position)
    {
        if (this.mGetFootStepEffectId != null)
        {
            // 設置された場所が土か草かを判定してEffectのIDをもらう
            int _effectId = this.mGetFootStepEffectId(key);
            if (_effectId != -1)
            {
                // 足音のEffectを生成する
                SingletonMonoBehaviour<EffectFactory>.Instance.Create(_effectId, (EffectController effect) =>
                    {
                        // The effect is delivered through a callback, so a null result is skipped
                        // and only created effects are tracked.
                        if (effect != null)
                        {
                            this.mEffectControllerList.Add(effect);
                            // The step position is converted by GetRelativePosition before the
                            // effect is placed.
                            effect.SetPosition(this.GetRelativePosition(position));
                            effect.Play(true, 0f);
                        }
                    }, true);
            }
        }
    }

    /// <summary>
    /// 破壊時イベント
    /// </summary>
    private void OnDestroy()
    {
        // 生成したエフェクトを破棄する
        for (int _i = 0; _i < this.mEffectControllerList.Count; _i++)
        {
            // Every tracked effect is removed when this component is destroyed; the list only
            // grows while the object lives.
            this.mEffectControllerList[_i].Remove();
        }
    }
}
