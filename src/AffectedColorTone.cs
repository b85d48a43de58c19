/*
 * Tints the last material of this object's MeshRenderer each frame by blending the first two
 * colors published by the scene's ColorToneController with its transition rate, then multiplying
 * the result by ExternalColor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 色調の影響を受けるオブジェクトコントローラー.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class AffectedColorTone : MonoBehaviour
{
    /// <summary>
    /// Unity組み込みのプロパティ.
    /// </summary>
    private static class Uniforms
    {
        internal static readonly int _Color = Shader.PropertyToID("_Color");
    }

    /// <summary>
    /// 色調調整コントローラー.
    /// </summary>
    private ColorToneController mColorToneController;
    
    /// <summary>
    /// MeshRenderer.
    /// </summary>
    private MeshRenderer mMeshRenderer;

    /// <summary>
    /// 外部から与えられる追加カラー.
    /// </summary>
    public Color ExternalColor { get; set; }

    /// <summary>
    /// 開始時に呼び出される処理.
    /// </summary>
    private void Start()
    {
        // The controller is looked up once; if the scene has none, LateUpdate never sets a color.
        mColorToneController = FindObjectOfType<ColorToneController>();
        mMeshRenderer = gameObject.GetComponent<MeshRenderer>();
        // White leaves the blended color unchanged in the multiplication until a caller assigns
        // another color.
        ExternalColor = Color.white;
    }

    /// <summary>
    /// 色の更新.
    /// </summary>
    private void LateUpdate()
    {
        if(mColorToneController == null || mMeshRenderer == null) { return; }

        List<Color> colors = mColorToneController.ColorList;

        // The list is empty until the controller's Update first fills it, so fewer than two
        // entries means no tint is applied.
        if (colors.Count < 2) { return; }

        float transition_rate = mColorToneController.TransitionRate;

        // colors[0] and colors[1] are the current and next weather colors of the first tone entry;
        // for example, a rate of 0.25 gives 75% of colors[0] plus 25% of colors[1].
        Color blend_color = colors[0] * (1.0f - transition_rate) + colors[1] * transition_rate;
        mMeshRenderer.materials[mMeshRenderer.materials.Length - 1].SetColor(Uniforms._Color, blend_color * ExternalColor);
    }
}
