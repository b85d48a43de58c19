/*
 * Creates three screen-sized render textures in Awake and points the attached camera at all three
 * color buffers at once, sharing the depth buffer of the first. The textures are exposed through
 * RenderTextures and destroyed along with the component.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// 複数のカメラの描画フレームバッファを操作するコントロール.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MultipleRenderTargetController : MonoBehaviour
{
	/// <summary>
	/// 親を指定したレンダリングテクスチャ.
	/// この親となるレンダリングテクスチャに深度をもたせている
	/// </summary>
	private RenderTexture[] mRenderTextures;

	/// <summary>
	/// レンダリングテクスチャの深度バッファのサイズ.
	/// </summary>
	private const int RENDER_TEX_DEPTH = 24;

	/// <summary>
	/// レンダリングテクスチャのプロパティを取得する.
	/// </summary>
	public RenderTexture[]  RenderTextures { get { return mRenderTextures; } }

	/// <summary>
	/// 起動処理.
	/// </summary>
	void Awake()
	{
        this.mRenderTextures = new RenderTexture[3];
        for (int i = 0; i < this.mRenderTextures.Length; i++)
        {
            // 子レンダリングテクスチャへの描画ができないので自前でレンダリングテクスチャを作成
            this.mRenderTextures[i] = new RenderTexture(Screen.width, Screen.height, (i == 0 ? MultipleRenderTargetController.RENDER_TEX_DEPTH : 0));
            this.mRenderTextures[i].wrapMode = TextureWrapMode.Repeat;
        }

		var cameraComp = gameObject.GetComponent<Camera>();
		RenderBuffer[] renderBuffers = { mRenderTextures[0].colorBuffer, mRenderTextures[1].colorBuffer, mRenderTextures[2].colorBuffer };
		cameraComp.SetTargetBuffers(renderBuffers, mRenderTextures[0].depthBuffer);
	}

	/// <summary>
	/// 破棄処理.
	/// </summary>
	void OnDestroy()
	{
		if(mRenderTextures == null) { return; }
		for (int i = 0; i < mRenderTextures.Length; i++)
		{
			Destroy(mRenderTextures[i]);
			// Clearing each entry after Destroy leaves the array holding nulls, so readers of
			// RenderTextures get null instead of destroyed textures.
			mRenderTextures[i] = null;
		}

	}
}
