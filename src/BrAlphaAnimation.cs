/*
 * Drives a material's alpha through keyframes whose times are frame numbers at 30 frames per
 * second. Start picks the material by index and seeds the start and target colors from the first
 * two keys. Each Update advances the clock, moves to the next key pair once the current key's time
 * has passed, and lerps the _Color alpha between the pair. SetFrame jumps the clock. RGB stays at
 * the material's initial color throughout; only alpha changes.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Material))]
public class BrAlphaAnimation : MonoBehaviour {
  const float DEFAULT_FRAME_RATE = 30.0f;

  public int mMaterialIndex;

  [System.Serializable]
  public struct AlphaAnimationParameter {
    public int mFrame;
    public float mTargetAlpha;
  }

  public List<AlphaAnimationParameter> mListAlphaAnimationParam;

  public bool mIsLoop;

  Material mMaterial;

  Color mInitialMaterialColor;

  AlphaAnimationParameter mStartParam;

  AlphaAnimationParameter mTargetParam;

  Color mStartColor;

  Color mTargetColor;

  int mIndex;

  float mTimeCount;

  // Use this for initialization
  void Start() {
    mMaterial = gameObject.GetComponent<Renderer>().materials[mMaterialIndex];
    mInitialMaterialColor = mMaterial.GetColor("_Color");

    mIndex = 0;

    mStartColor = mInitialMaterialColor;
    // Start needs at least one key. With a single key the start and target alpha are equal, so the
    // color stays fixed.
    mStartColor.a = mListAlphaAnimationParam[0].mTargetAlpha;

    mTargetColor = mInitialMaterialColor;

    if (mListAlphaAnimationParam.Count >= 2) {
      mTargetColor.a = mListAlphaAnimationParam[1].mTargetAlpha;
    } else {
      mTargetColor.a = mListAlphaAnimationParam[0].mTargetAlpha;
    }

    mTimeCount = 0;
  }

  void Update() {
    mTimeCount += Time.deltaTime;
    // A key's time is mFrame / 30 seconds; e.g. frame 45 is reached at 1.5 s. At most one key is
    // consumed per Update, even if several have passed.
    if (mTimeCount >= (float)(mListAlphaAnimationParam[mIndex].mFrame) / DEFAULT_FRAME_RATE) {
      mStartParam = mListAlphaAnimationParam[mIndex];
      mStartColor.a = mStartParam.mTargetAlpha;

      mIndex++;

      if (mIndex >= mListAlphaAnimationParam.Count) {
        // Looping restarts the clock at zero and makes key 0 the target. Key 0's time has then
        // already passed, so the next Update moves on to the pair of key 0 and key 1.
        if (mIsLoop) {
          mIndex = 0;
          mTimeCount = 0;
        } else {
          // Without looping the component disables itself, leaving whatever color the previous
          // Update wrote.
          this.enabled = false;
          return;
        }
      }

      mTargetParam = mListAlphaAnimationParam[mIndex];
      mTargetColor.a = mTargetParam.mTargetAlpha;
    }

    // lerpRate is the fraction of time elapsed between the start and target keys; e.g. keys at
    // frames 0 and 30 with 0.5 s elapsed give (0.5 - 0) / 1.0 = 0.5. Color.Lerp clamps the rate to
    // 0..1.
    float lerpRate = (mTimeCount - (float)(mStartParam.mFrame) / DEFAULT_FRAME_RATE) / ((float)(mTargetParam.mFrame - mStartParam.mFrame) / DEFAULT_FRAME_RATE);
    mMaterial.SetColor("_Color", Color.Lerp(mStartColor, mTargetColor, lerpRate));
  }

  /// <summary>
  /// Sets the clock and picks the last key not after frame; e.g. with keys at 0, 30 and 60, frame
  /// 40 selects index 1. If frame is at or beyond the last key, mIndex is left unchanged. The start
  /// and target params change only when Update next passes a key.
  /// </summary>
  public void SetFrame(int frame) {
    mTimeCount = (float)frame / DEFAULT_FRAME_RATE;

    for (int i = 0; i < mListAlphaAnimationParam.Count; ++i) {
      if (frame < mListAlphaAnimationParam[i].mFrame) {
        mIndex = Mathf.Max(0, i - 1);
        break;
      }
    }
  }

  /// <summary>
  /// Copies only the settings. The key list is shared by reference with src, and Start must still
  /// run to pick up the material.
  /// </summary>
  public void Copy(BrAlphaAnimation src) {
    if (src == null) {
      return;
    }

    mMaterialIndex = src.mMaterialIndex;
    mListAlphaAnimationParam = src.mListAlphaAnimationParam;
    mIsLoop = src.mIsLoop;
  }
}
