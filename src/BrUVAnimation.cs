/*
 * Steps a material's _MainTex texture offset through keyframes timed in frames at 30 fps. With
 * mIsIdle set it runs from the first Update; otherwise it waits for StartAnimation. StopAnimation
 * halts it and snaps the offset back to key 0. IsAnimationEnd reports that a non-idle animation is
 * not running.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Material))]
public class BrUVAnimation : MonoBehaviour {
  const float DEFAULT_FRAME_RATE = 30.0f;

  public bool mIsIdle;

  public bool mIsLoop;

  public int mMaterialIndex;

  [System.Serializable]
  public struct UVAnimationParameter {
    public int mFrame;
    public float mPositionX;
    public float mPositionY;
  }

  public List<UVAnimationParameter> mListUVAnimationParam;

  Material mMaterial;

  int mIndex;

  float mTimeCount;

  bool mIsStarted;

  void Awake() {
    mIndex = 0;
    mTimeCount = 0;
    mIsStarted = false;
  }

  // Use this for initialization
  void Start() {
    mMaterial = gameObject.GetComponent<Renderer>().materials[mMaterialIndex];
  }

  void Update() {
    // The condition reduces to mIsIdle || mIsStarted.
    if (mIsIdle || (!mIsIdle && mIsStarted)) {
      mTimeCount += Time.deltaTime;
      if (mTimeCount >= (float)(mListUVAnimationParam[mIndex].mFrame) / DEFAULT_FRAME_RATE) {
        UVAnimationParameter param = mListUVAnimationParam[mIndex];
        // The offset jumps to each key's position with no interpolation, and Y is negated; e.g.
        // key (0.25, 0.5) sets offset (0.25, -0.5).
        Vector2 pos = new Vector2(param.mPositionX, -param.mPositionY);
        mMaterial.SetTextureOffset("_MainTex", pos);

        mIndex++;

        // After the last key, the index and clock reset in both cases. A non-looping run only
        // clears mIsStarted, so an idle animation keeps cycling whatever mIsLoop says.
        if (mIndex >= mListUVAnimationParam.Count) {
          mIndex = 0;
          mTimeCount = 0;

          if (!mIsLoop) {
            mIsStarted = false;
          }
        }
      }
    }
  }

  public void StartAnimation() {
    mIsStarted = true;
  }

  /// <summary>
  /// StopAnimation leaves mIndex and mTimeCount as they are, so a later StartAnimation resumes
  /// mid-sequence. It needs mMaterial, which Start sets.
  /// </summary>
  public void StopAnimation() {
    this.mIsStarted = false;

    UVAnimationParameter param = mListUVAnimationParam[0];
    Vector2 pos = new Vector2(param.mPositionX, -param.mPositionY);
    mMaterial.SetTextureOffset("_MainTex", pos);
  }

  public bool IsAnimationEnd() {
    return (!mIsIdle && !mIsStarted);
  }
}
