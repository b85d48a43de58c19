/*
 * Custom action that starts a fade in or out through FadeManager in Begin. When waiting, the
 * fade's completion callback sets mIsEnd; when not waiting, IsEnd reports finished at once. Setup,
 * Update and End do nothing.
 */
using System;
using UnityEngine;

/// <summary> フェードのアクション </summary>
public class CustomActionFade : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	/// <summary> フェードの種類 </summary>
	public enum TypeEnum
	{
		/// <summary> フェードイン </summary>
		FadeIn,
		/// <summary> フェードアウト </summary>
		FadeOut,
	}
	private TypeEnum mFadeType;
	private float mFadeTime;
	private bool mIsEnd;
	private bool mIsWait = true;

	//============================================================
	// プロパティ
	//============================================================
	public bool IsWait
	{
		get { return mIsWait; }
	}

	//============================================================
	// メソッド
	//============================================================
	public CustomActionFade(TypeEnum type, float time, bool is_wait)
	{
		mFadeType = type;
		mFadeTime = time;
		mIsWait = is_wait;
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback)
	{

	}

	public void Begin()
	{
		mIsEnd = false;

		// コールバック処理
		Action callback = null;
		// Without waiting, no callback is passed, so mIsEnd stays false and IsEnd relies on the
		// mIsWait check instead.
		if (mIsWait)
		{
			callback = () =>
			{
				mIsEnd = true;
			};
		}

		switch (mFadeType)
		{
			case TypeEnum.FadeIn:
				SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(mFadeTime, callback);
				break;
			case TypeEnum.FadeOut:
				SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(mFadeTime, callback);
				break;
			// Reached only for values outside the two members; such a fade ends immediately.
			default:
				mIsEnd = true;
				break;
		}
	}

	public void Update()
	{

	}

	public void End()
	{

	}

	public bool IsEnd()
	{
		// 完了を待たない
		if (!mIsWait)
		{
			return true;
		}
		return mIsEnd;
	}
}
