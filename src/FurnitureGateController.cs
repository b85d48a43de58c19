/*
 * Drives a gate's door animation from a FurnitureModel's gimmick flag. Awake finds the child
 * Animation and stops it, and SetupCondition poses an already-active gate at the clip's stop point
 * over a two-frame countdown. Play either runs the clip from 0 with mIsOpening set, or runs it
 * from the stop point on toward its end, then toggles the model's flag. Update must run every
 * frame: it drives the countdown and halts an opening clip once it reaches 0.5.
 */
using UnityEngine;

// 門ギミック用コントローラクラス
public class FurnitureGateController : MonoBehaviour
{
    static readonly string ANIM_CLIP_NAME = "Take 001";
    static readonly float ANIMATION_STOP_TIME = 0.5f;
    static readonly int INIT_ANIM_COUNT_START = 2;
    static readonly int INIT_ANIM_COUNT_END = 1;
    private Animation mAnimation;
    private bool mIsOpening;
    private int mInitAnimCount;

    public void SetupCondition(FurnitureModel furniture_model)
    {
        if (mAnimation == null)
        {
            return;
        }
        if (furniture_model.IsActiveGimmick)
        {
            // The clip is played for one frame so its pose is applied. Update then pins it at 0.5:
            // with the count at 2 it only decrements to 1, and at 1 it stops the clip and reaches
            // 0.
            mAnimation[ANIM_CLIP_NAME].normalizedTime = ANIMATION_STOP_TIME;
            mInitAnimCount = INIT_ANIM_COUNT_START;
            mAnimation.Play(ANIM_CLIP_NAME);
        }
    }

    public void Play(FurnitureModel furniture_model)
    {
        if (mAnimation == null)
        {
            return;
        }
        // A second Play is ignored while the clip is still running or the initial countdown is not
        // finished.
        if (mAnimation.isPlaying)
        {
            return;
        }
        if (mInitAnimCount > 0)
        {
            return;
        }
        if (furniture_model.IsActiveGimmick)
        {
            // From the stop point the clip plays on without mIsOpening, so Update does not cut it
            // and it runs past 0.5.
            mAnimation[ANIM_CLIP_NAME].normalizedTime = ANIMATION_STOP_TIME;
        }
        else
        {
            mAnimation[ANIM_CLIP_NAME].normalizedTime = 0.0f;
            mIsOpening = true;
        }
        mAnimation.Play(ANIM_CLIP_NAME);
        // The flag is toggled only after the animation has been started, so the next Play picks
        // the other branch.
        furniture_model.SwitchGimmickFlag();
    }

    void Awake()
    {
        mAnimation = gameObject.GetComponentInChildren<Animation>();
        if (mAnimation == null)
        {
            return;
        }
        // AutoPlay対応
        mAnimation.playAutomatically = false;
        // Stopping here keeps the clip from showing before SetupCondition or Play chooses where it
        // starts.
        mAnimation.Stop();
    }

    void Update()
    {
        if (mAnimation == null)
        {
            return;
        }
        // アニメーションの初期化
        if (mInitAnimCount > 0)
        {
            mAnimation[ANIM_CLIP_NAME].normalizedTime = ANIMATION_STOP_TIME;
            if (mInitAnimCount == INIT_ANIM_COUNT_END)
            {
                mAnimation.Stop();
            }
            mInitAnimCount--;
        }
        // 開かれる途中ではないか
        if (!mIsOpening)
        {
            return;
        }
        // ギミック用アニメーションの終了監視
        if (mAnimation[ANIM_CLIP_NAME].normalizedTime >= ANIMATION_STOP_TIME)
        {
            // 再生終了位置で強制終了させる
            mAnimation[ANIM_CLIP_NAME].normalizedTime = ANIMATION_STOP_TIME;
            mAnimation.Stop();
            mIsOpening = false;
        }
    }
}
