using UnityEngine;

/// <summary>
/// アウトラインのオブジェクトコントローラ.
/// </summary>
public class OutlineObjectController : MonoBehaviour
{
	/// <summary>
	/// 組み込みのプロパティ.
	/// </summary>
	private static class Uniforms
	{
		/// <summary>
		/// Written to every material on every child renderer, so shaders without these properties
		/// simply ignore them.
		/// </summary>
		internal static readonly int _OutlineSpread = Shader.PropertyToID("_OutlineSpread");
		internal static readonly int _OutlineColor = Shader.PropertyToID("_OutlineColor");
	}

	/// <summary>
	/// アウトラインの大きさ.
	/// </summary>
	[SerializeField][Range(0f, 0.5f)]
	private float mOutlineSpread;

	/// <summary>
	/// アウトラインの色.
	/// </summary>
	[SerializeField]
	private Color mOutlineColor = Color.black;

	/// <summary>
	/// アウトラインが表示されているかどうか.
	/// </summary>
	private bool mIsShowed;

	/// <summary>
	/// アウトラインが表示されているかどうかの前回のフレーム状態.
	/// </summary>
	private bool mIsShowedPrev;

	/// <summary>
	/// アウトラインの大きさを取得する.
	/// </summary>
	public float    OutlineSpread   { get { return mOutlineSpread; } }

	/// <summary>
	/// アウトラインの色を取得する.
	/// </summary>
	public Color    OutlineColor    { get { return mOutlineColor; } }

	/// <summary>
	/// アウトラインをコピーする.
	/// </summary>
	/// <param name="src">コピー元のアウトラインコントローラ</param>
	public void    Copy(OutlineObjectController src)
	{
		if(src == null) { return; }

		// Copies only the settings; the shown or hidden state of the target is left as it is.
		mOutlineSpread  = src.OutlineSpread;
		mOutlineColor   = src.OutlineColor;
	}
	
	/// <summary>
	/// アウトラインの大きさを設定する.
	/// </summary>
	/// <param name="spread">大きさ</param>
	public void SetOutlineSpread(float spread)
	{
		// Takes effect only on the next change from hidden to shown; an outline already shown
		// keeps its old size.
		mOutlineSpread = spread;
	}

	/// <summary>
	/// アウトラインを色を設定する.
	/// </summary>
	/// <param name="color">設定する色</param>
	public void SetOutlineColor(Color color)
	{
		mOutlineColor = color;
	}

	/// <summary>
	/// アウトラインを表示.
	/// </summary>
	public void Show()
	{
		mIsShowed = true;
	}

    /// <summary>
    /// アウトラインを非表示.
    /// </summary>
    public void Hide()
    {
        mIsShowed = false;
    }

    /// <summary>
    /// アウトラインを強制的に非表示.
    /// </summary>
	public void ForcedHide()
	{
		// Applied at once instead of waiting for Update; keeping the previous state false stops
		// Update from applying it again.
		mIsShowed = mIsShowedPrev = false;
		SetOutlineProperty(0.0f);
	}

    /// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		mIsShowedPrev = mIsShowed = false;
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update()
	{
		// Applied only when the state changes, because reading Renderer.materials creates copies
		// of the materials on each call.
		if (mIsShowed == mIsShowedPrev) { return; }

		if (mIsShowed) 
		{
			SetOutlineProperty (mOutlineSpread);
		} 
        else 
		{
			SetOutlineProperty (0.0f);
		}
		mIsShowedPrev = mIsShowed;
	}

    /// <summary>
	/// シェーダーのアウトラインプロパティを設定する.
	/// </summary>
	/// <param name="outline_spread">シェーダーに渡すアウトラインの大きさ</param>
	private void SetOutlineProperty(float outline_spread)
	{
		var renderers = gameObject.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			for (int j = 0; j < renderers[i].materials.Length; j++)
			{
				// A spread of 0 hides the outline; the colour is written in both cases.
				renderers[i].materials[j].SetFloat(Uniforms._OutlineSpread, outline_spread);
				renderers[i].materials[j].SetColor(Uniforms._OutlineColor, mOutlineColor);
			}
		} 
	}
}
