/*
 * Spawns an effect by id when the object starts, then moves it to this object's position every
 * frame. The effect arrives through a factory callback, and until it does, the update, enable,
 * disable and destroy handlers do nothing. After that, the effect is stopped on disable or destroy
 * and played again on enable.
 */
using UnityEngine;
using Rewired;


/// <summary>
/// エフェクト配置オブジェクト.
/// </summary>
public class BugEffectLocator : MonoBehaviour
{
    /// <summary>
    /// エフェクトID.
    /// </summary>
    [SerializeField, Tooltip("エフェクトのPrefab名(eff_以下の数字)")]
    private int mEffectId = 100010000;

    /// <summary>
    /// エフェクトコントローラー.
    /// </summary>
    private EffectController mEffectController;


    /// <summary>
    /// スケールをセットします.
    /// </summary>
    /// <param name="scale">Scale.</param>
    public void SetScale( Vector3 scale )
    {
        transform.localScale = scale;
    }


    /// <summary>
    /// 開始.
    /// </summary>
    void Start()
    {
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(mEffectId, effect =>
        {
            // If the factory yields null, mEffectController stays unset and every later handler
            // skips the effect.
            if( effect == null ) return;

            mEffectController = effect;

            mEffectController.SetPosition(transform.position);
            mEffectController.Play(true, 0f);
        }, false);
    }


    /// <summary>
    /// 毎フレーム更新.
    /// </summary>
    void Update()
    {
        if( mEffectController != null )
        {
            mEffectController.SetPosition( transform.position );
        }
    }


    /// <summary>
    /// 無効化した時.
    /// </summary>
    void OnDisable()
    {
        if( mEffectController != null )
        {
            mEffectController.Stop(true);
        }
    }


    /// <summary>
    /// 有効化した時.
    /// </summary>
    void OnEnable()
    {
        if( mEffectController != null )
        {
            // OnEnable also runs before Start on first activation, when no effect exists yet, so
            // only later re-enables replay the effect.
            mEffectController.Play( true, 0f );
        }
    }


    /// <summary>
    /// 破棄時.
    /// </summary>
    void OnDestroy()
    {
        if( mEffectController != null )
        {
            mEffectController.Stop(true);
        }
    }
}
