/*
 * Fades out the alpha of a child shadow's material. Start finds the material, FadeOut sets up a
 * FadeCalculator from the current alpha down to zero over FADE_TIME, and Update applies the
 * calculator's value each frame until it reports the end.
 */
using UnityEngine;

/// <summary>
/// 木の影を消すコントロール.
/// </summary>
public class TreeShadowFadeController : MonoBehaviour
{
    /// <summary>
    /// フェード時間.
    /// </summary>
    private static readonly float FADE_TIME = 0.5f;

    private FadeCalculator mFadeCalculator = new FadeCalculator();

    private Material mMaterial;

    /// <summary>
    /// 透明度を変化させるかどうか.
    /// </summary>
    private bool mIsFading;

    void Start()
    {
        Transform[] all_children = GetComponentsInChildren<Transform>();
        for (int i = 0; i < all_children.Length; i++)
        {
            // GetComponentsInChildren includes this object itself; the first transform whose name
            // contains "shadow" is used, and later matches are ignored.
            if (all_children[i].name.Contains("shadow"))
            {
                Renderer renderer = all_children[i].GetComponent<Renderer>();
                // Renderer.material gives this renderer its own material instance, so the fade
                // does not change other objects that share the original material.
                this.mMaterial = (renderer != null) ? renderer.material : null;
                break;
            }
        }
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    private void Update()
    {
        if (this.mMaterial == null || this.mIsFading == false)
        {
            return;
        }

        // 色変更
        this.mMaterial.color = new Color(this.mMaterial.color.r, this.mMaterial.color.g, this.mMaterial.color.b,
                                     this.mFadeCalculator.CalculateValue(Time.deltaTime));

        // フェード終了したら、フェード終了
        if (this.mFadeCalculator.IsEnd() == true)
        {
            this.mIsFading = false;
        }
    }

    /// <summary>
    /// フェードアウト開始
    /// </summary>
    public void FadeOut()
    {
        // Calling FadeOut before Start has found the material, or when there is no shadow child,
        // does nothing.
        if (this.mMaterial == null)
        {
            return;
        }

        // 透明度を下げる
        this.mFadeCalculator.Setup(this.mMaterial.color.a, 0.0f, TreeShadowFadeController.FADE_TIME);

        this.mIsFading = true;
    }
    
}
