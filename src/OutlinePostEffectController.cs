/*
 * Camera image effect that composites three render textures, supplied by a delegate, through an
 * outline shader. OnRenderImage falls back to a plain copy when no delegate is set or when
 * CheckResources reports the effect unsupported. Otherwise it derives a mask scale from the
 * camera's orthographic zoom and a mask offset from the camera position saved at the previous
 * render, writes all parameters to the material, and blits the first texture to the destination
 * with the outline pass. CheckResources creates the material on demand, and OnDestroy frees it.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;


using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// アウトライン後処理.
/// </summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Custom/OutlinePostEffect")]
public class OutlinePostEffectController : PostEffectsBase
{ 
	/// <summary>
	/// Unity組み込みのプロパティ.
	/// </summary>
	private static class Uniforms
	{
		/// <summary>
		/// The IDs are resolved once, so the per-frame SetFloat and SetTexture calls skip a string
		/// lookup.
		/// </summary>
		internal static readonly int _OutlineNoise = Shader.PropertyToID("_OutlineNoise");
		internal static readonly int _OutlineIntensity = Shader.PropertyToID("_OutlineIntensity");
		internal static readonly int _OutlineColorRate = Shader.PropertyToID("_OutlineColorRate");
		internal static readonly int _OutlineIntensity2 = Shader.PropertyToID("_OutlineIntensity2");
		internal static readonly int _OutlineColorRate2 = Shader.PropertyToID("_OutlineColorRate2");
		internal static readonly int _MaskTex = Shader.PropertyToID("_MaskTex");
		internal static readonly int _MaskIntensity = Shader.PropertyToID("_MaskIntensity");
		internal static readonly int _MaskIntensity2 = Shader.PropertyToID("_MaskIntensity2");
		internal static readonly int _MaskScale = Shader.PropertyToID("_MaskScale");
		internal static readonly int _MaskOffset = Shader.PropertyToID("_MaskOffset");
		internal static readonly int _BaseIntensity = Shader.PropertyToID("_BaseIntensity");
		internal static readonly int _SubBufferTex1 = Shader.PropertyToID("_SubBufferTex1");
		internal static readonly int _SubBufferTex2 = Shader.PropertyToID("_SubBufferTex2");
	}

	/// <summary>
	/// シェーダーパス.
	/// </summary>
	enum ShaderPass : int
    {
        /// <summary>
        /// These values are passed to Graphics.Blit as pass indices of the outline shader.
        /// </summary>
        OUTLINE = 0,
        DEBUG_DEPTH,
    };

	/// <summary>
	/// アウトライン後処理で使われるシェーダー.
	/// </summary>
	[SerializeField]
    private Shader mOutlinePostEffectShader;

    /// <summary>
    /// アウトライン後処理で生成されるマテリアル.
    /// </summary>
    private Material mOutlinePostEffectMaterial;

    /// <summary>
    /// ノイズ係数.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mOutlineNoise;

    /// <summary>
    /// オブジェクトをマスクする強さ.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mOutlineIntensity = 1.0f;

    /// <summary>
    /// アウトラインの色のブレンド度.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mOutlineColorRate = 0.8f;

    /// <summary>
    /// 2番目のバッファをマスクする強さ.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mOutlineIntensity2 = 1.0f;

    /// <summary>
    /// 2番目のエッジ色のブレンド度.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mOutlineColorRate2 = 0.8f;

    /// <summary>
    /// マスクテクスチャ.
    /// </summary>
    [SerializeField]
    private Texture mMaskTexture;

    /// <summary>
    /// マスクテクスチャのスケール.
    /// </summary>
    [SerializeField] [Range(0.0f, 2f)]
    private float mMaskScale = 1.0f;

    /// <summary>
    /// マスクテクスチャの強さ.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mMaskIntensity = 0.5f;

    /// <summary>
    /// 2番目のマスクテクスチャの強さ.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mMaskIntensity2 = 0.5f;

    /// <summary>
    /// 元画像の重み.
    /// </summary>
    [SerializeField] [Range(0.0f, 1.0f)]
    private float mBaseIntensity = 0.5f;

    /// <summary>
    /// レンダーテクスチャを取得し、返すデリゲートメソッド.
    /// </summary>
    /// <returns>レンダーテクスチャの配列</returns>
    public delegate RenderTexture[] GetRenderTexturesDelegate();
    
    /// <summary>
    /// レンダーテクスチャを作成するデリゲートを設定する.
    /// </summary>
    /// <param name="render_tex_func">レンダーテクスチャを作成するデリゲート</param>
    public void SetRenderTextureDelegate(GetRenderTexturesDelegate render_tex_func)
    {
        // Passing null restores the pass-through copy in OnRenderImage.
        this.mGetRenderTexturesDelegate = render_tex_func;
    }

    /// <summary>
    /// レンダーテクスチャを作成するデリゲート.
    /// </summary>
    private GetRenderTexturesDelegate mGetRenderTexturesDelegate;

    /// <summary>
    /// カメラ.
    /// </summary>
    private Camera mCamera;

    /// <summary>
    /// 初期オルソサイズ.
    /// </summary>
    private float mInitialOrthoSize;

    /// <summary>
    /// 座標差分計算用の前回のカメラ位置.
    /// </summary>
    private Vector3 mPosPrev;

    /// <summary>
    /// 起動処理.
    /// </summary>
    private void Awake()
    {
        this.mCamera = this.gameObject.GetComponent<Camera>();
        // The orthographic size at Awake is the baseline for mask_scale, so zooming out to twice
        // this size doubles the mask scale.
        this.mInitialOrthoSize = this.mCamera.orthographicSize;
        // Seeds mPosPrev so the first rendered frame computes its mask offset from the position at
        // Awake.
        this.mPosPrev = this.transform.position;
    }

    /// <summary>
    /// 破棄処理.
    /// </summary>
    private void OnDestroy()
    {
        if (this.mOutlinePostEffectMaterial != null)
        {
            // The material is created at runtime by CheckShaderAndCreateMaterial, so it is freed
            // here along with the component.
            DestroyImmediate(this.mOutlinePostEffectMaterial);
            this.mOutlinePostEffectMaterial = null;
        }
    }

    /// <summary>
    /// シーン描画終了から画面出力までの処理.
    /// </summary>
    /// <param name="source">シーンのレンダーテクスチャ</param>
    /// <param name="destination">出力先のレンダーテクスチャ</param>
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // レンダーテクスチャを作成するデリゲートが設定されていない場合はシーンのレンダーテクスチャを出力先へ描画する
        if (this.mGetRenderTexturesDelegate == null)
        {
            // Without a delegate there are no extra textures to composite, so the camera's own
            // image is copied unchanged.
            Graphics.Blit(source, destination);
            return;
        }

        // レンダーテクスチャを作成するデリゲート実行( [0]:シーン、[1]:アウトライン1、[2]:アウトライン2)
        var render_textures = this.mGetRenderTexturesDelegate();

        // 現在の設定でアウトライン後処理を実行するための状態が整っているか
        if (this.CheckResources() == false)
        {
            // 整っていない場合はシーンのレンダーテクスチャを出力先へ描画する
            Graphics.Blit(render_textures[0], destination);
            // This fallback already reads render_textures[0], so the delegate is called even when
            // the effect cannot run.
            return;
        }


        // マスクの大きさとオフセット
        float mask_scale = (this.mCamera.orthographicSize / this.mInitialOrthoSize) * this.mMaskScale;
        // Example: an initial size of 5, a current size of 10 and mMaskScale 1 give mask_scale 2.
        // The offsets combine x - z horizontally and x + z vertically and are divided by
        // orthographicSize times the Define.Screen constants, so a larger view moves the mask less
        // per unit of camera travel.
        float mask_offset_x = ((this.mPosPrev.x - this.mPosPrev.z) * mask_scale) / (this.mCamera.orthographicSize * Define.Screen.ASPECT * Define.Screen.WORLD_TO_SCREEN_X);
        float mask_offset_y = ((this.mPosPrev.x + this.mPosPrev.z) * mask_scale) / (this.mCamera.orthographicSize * Define.Screen.WORLD_TO_SCREEN_Y);
        // Camera height y adds a further vertical shift with its own divisor, WORLD_TO_SCREEN_Y2.
        mask_offset_y += (this.mPosPrev.y * mask_scale) / (this.mCamera.orthographicSize * Define.Screen.WORLD_TO_SCREEN_Y2);

        // 左下をマスクのオフセットの原点にする
        mask_offset_x -= (mask_scale * Define.Screen.ASPECT * 0.5f);
        // Subtracting half the scaled width (ASPECT times mask_scale) and half the scaled height
        // moves the origin to the lower-left; with mask_scale 2, the y offset drops by 1. These
        // offsets use mPosPrev before it is overwritten with the current position just below, so
        // each frame's mask follows the camera position from the previous render.
        mask_offset_y -= (mask_scale * 0.5f);

        // 現在のカメラ位置を保存
        this.mPosPrev = this.transform.position;

        // マテリアルへパラメータを設定
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._OutlineNoise, this.mOutlineNoise);
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._OutlineIntensity, this.mOutlineIntensity);
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._OutlineColorRate, this.mOutlineColorRate);
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._OutlineIntensity2, this.mOutlineIntensity2);
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._OutlineColorRate2, this.mOutlineColorRate2);
        this.mOutlinePostEffectMaterial.SetTexture(Uniforms._MaskTex, this.mMaskTexture);
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._MaskIntensity, this.mMaskIntensity);
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._MaskIntensity2, this.mMaskIntensity2);
        // The derived mask_scale is sent here, not the serialized mMaskScale.
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._MaskScale, mask_scale);
        this.mOutlinePostEffectMaterial.SetVector(Uniforms._MaskOffset, new Vector2(mask_offset_x, mask_offset_y));
        this.mOutlinePostEffectMaterial.SetFloat(Uniforms._BaseIntensity, this.mBaseIntensity);
        // Indices 1 and 2 here, together with index 0 for the fallback and the final blit, mean
        // the delegate must return at least three textures.
        this.mOutlinePostEffectMaterial.SetTexture(Uniforms._SubBufferTex1, render_textures[1]);
        // After this, the final blit draws render_textures[0] into destination with pass OUTLINE
        // (index 0).
        this.mOutlinePostEffectMaterial.SetTexture(Uniforms._SubBufferTex2, render_textures[2]);

        // 出力先へアウトライン後処理を描画
        Graphics.Blit(render_textures[0], destination, this.mOutlinePostEffectMaterial, (int)ShaderPass.OUTLINE);
    }

    /// <summary>
    /// 現在の設定でアウトライン後処理を実行するための、状態が整っているかどうかのチェック処理.
    /// </summary>
    /// <returns>設定有効</returns>
    public override bool CheckResources()
    {
        this.CheckSupport(true);

        // The Standard Assets base class returns the current material when it already uses this
        // shader and creates a new one otherwise; storing the result lets OnRenderImage use it and
        // OnDestroy free it.
        this.mOutlinePostEffectMaterial = this.CheckShaderAndCreateMaterial(this.mOutlinePostEffectShader, this.mOutlinePostEffectMaterial);

        if (!this.isSupported)
        {
            // Reports through the base class that the effect is disabled; OnRenderImage then falls
            // back to a plain copy.
            this.ReportAutoDisable();
        }

        return this.isSupported;
    }
}
