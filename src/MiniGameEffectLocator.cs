/*
 * Shows one effect that follows this object's world position. Start asks the factory for the
 * effect; once the callback delivers it, the next Update places it and plays it once, and each
 * later Update copies the transform position onto it. Enabling and disabling the object plays and
 * stops an effect that has already arrived, and destroying the object stops it.
 */
using UnityEngine;
using Define;

/// <summary>
/// 任意箇所のLocator位置にエフェクトを表示させるためのコンポーネント
/// エフェクトの表示に使用
/// エフェクト一つごとにオブジェクトを作り、Locator位置、エフェクトIDを入力してお使いください。
/// </summary>
public class MiniGameEffectLocator : MonoBehaviour {

	[SerializeField,Tooltip("エフェクトのPrefab名(eff_以下の数字)")] private int mEffectId = 100010000;

	private EffectController mEffectController;
    private bool mCanInitalize = false;

    /// <summary>
    /// スケールの設定
    /// </summary>
    public void SetScale(Vector3 scale) {
		transform.localScale = scale;
	}

    void Start() {
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(mEffectId, (EffectController effect) => {
            if (effect == null) {
                // A null result leaves the component idle, because Update returns while no effect
                // is held.
                return;
            }
            mEffectController = effect;
            mCanInitalize = true;
        }, false);
    }

    void Update() {
        if (mEffectController == null)
            return;

        // Playing is deferred from the factory callback to the first Update after the effect
        // arrives.
        if(mCanInitalize) LateInitalize();

        mEffectController.SetPosition(transform.position);
    }

    void OnDisable() {
        if(mEffectController != null)
            mEffectController.Stop(true);
    }

    void OnEnable()
    {
        if (mEffectController != null)
            mEffectController.Play(true, 0f);
    }

    void OnDestroy()
    {
        if(mEffectController != null)
            mEffectController.Stop(true);
    }

    private void LateInitalize() {
        mCanInitalize = false;
        mEffectController.SetPosition(transform.position);
        mEffectController.Play(true, 0f);
    }
}
