/*
 * Drives a crop's SpriteStudio animation and works out which animation index a growth stage maps
 * to. Awake finds the SpriteStudio root among the children and registers EndCallback as its
 * play-end handler. PlayAnimation stores a one-shot action that EndCallback runs and then clears
 * when playback ends. CalcurateCropAnimationIndex is static and gives two indices per visual
 * state, so a caller can tell a still frame from a growth animation by the index alone.
 */
using System;
using UnityEngine;
using Library_SpriteStudio;

/// <summary>
/// 作物アニメーションを扱うクラスです。
/// </summary>
public class CropSpriteStudioController : MonoBehaviour
{
    // フィールド
    //// キャッシュ
    private Script_SpriteStudio_Root mRootController;
    private Action mEndCallback;

    // クラス メソッド
    //// 公開

    /// <summary>
    /// アニメーションを再生します。
    /// </summary>
    public void PlayAnimation(int animation_index, Action end_callback)
    {
        // A pending action from an earlier play that has not ended yet is replaced here and will
        // never run.
        mEndCallback = end_callback;
        mRootController.AnimationPlay(animation_index);
    }

    /// <summary>
    /// SpriteStudioのRootにあるCenterPointの位置を取得します。
    /// </summary>
    public Vector3 GetCenterPosition()
    {
        Vector3 position = Vector3.zero;

        if (mRootController != null)
        {
            // Find with a plain name only checks the root's direct children. A missing root or a
            // missing Center child both give the origin.
            Transform child = mRootController.transform.Find("Center");
            position = child != null ? child.position : Vector3.zero;
        }

        return position;
    }

    /// <summary>
    /// アニメーション番号を計算して返却する。
    /// </summary>
    /// <param name="growth">経過日数。</param>
    /// <param name="growth_max">最大収穫対象日数。</param>
    /// <param name="state_max">ドット絵の全状態数。</param>
    /// <param name="is_skip_grow_anim">終端の状態の再生をスキップするか？。</param>
    /// <returns>SpriteStudioのアニメーション番号。再生しない場合は終端の状態の最終フレーム。</returns>
    public static int CalcurateCropAnimationIndex(int growth, int growth_max, int state_max, bool is_skip_grow_anim = false)
    {
        // On the harvest day the last state is chosen. For example, state_max 4 gives 6 when
        // skipping the animation and 5 when playing it.
        if(growth == growth_max)
        {
            // 右端の収穫期
            return is_skip_grow_anim ? ((state_max << 1) - 2) : ((state_max << 1) - 3);
        }
        else if (growth == 0)
        {
            // 右端の未成長は止め絵
            return 0;
        }
        else if(state_max - 1 == 0)
        {
            // With a single state, state_max - 1 is zero, and the division below would fail.
            return 0;
        }
        else
        {
            // 終了判定が来るので念のためゼロ演算を避ける。

            var index = 0;

            int rem;
            // Spreads growth_max days over state_max - 1 stages. The first ex_state_num stages
            // last gap days, and the last rem stages last gap + 1 days. For example, growth_max 7
            // and state_max 4 give gap 2, rem 1, ex_state_num 2 and ex_growth 4.
            var gap = System.Math.DivRem(growth_max, state_max - 1, out rem);
            var ex_state_num = state_max - rem - 1;

            var ex_growth = ex_state_num * gap;

            // Past ex_growth, counting restarts inside the longer stages. With the numbers above,
            // growth 5 becomes 1, gap becomes 3 and index starts at 4.
            if (growth >= ex_growth)
            {
                // Extend Object を評価中。
                growth -= ex_growth;
                gap++;
                index += ex_state_num << 1;
            }

            int val = System.Math.DivRem(growth, gap, out rem);

            // Each stage takes two indices. Landing exactly on a stage boundary (rem 0) picks the
            // odd index just before the still frame, unless the animation is skipped. For example,
            // growth 4 with growth_max 6 and state_max 4 gives gap 2 and val 2, so the result is
            // 3, or 4 when skipping.
            index += (!is_skip_grow_anim && rem == 0) ? ((val << 1) - 1) : (val << 1);
            return index;
        }
    }

    private void Awake()
    {
        mRootController = Library_SpriteStudio.Utility.Parts.RootGetChild(gameObject);

        // Without a root the end handler is never registered, so no end action can run.
        if (mRootController != null)
        {
            // 終了コールバック t_root = 対象RootのScriptData h_obj = 呼出し元GameObject
            mRootController.FunctionPlayEnd = new FunctionCallBackPlayEnd(EndCallback);
        }
    }

    /// <summary>
    /// SpriteStudio再生終了時のデリゲート関数。
    /// </summary>
    private bool EndCallback(Script_SpriteStudio_Root root, GameObject obj)
    {
		if (mEndCallback != null)
		{
			mEndCallback ();
			// Cleared after the call, so each PlayAnimation fires its action at most once.
			mEndCallback = null;
		}
        return (true);
    }
}
