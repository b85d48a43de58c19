/*
 * Tracks focus and whether the window is iconic (minimized); regaining focus reapplies graphic
 * options, and resuming while unfocused and minimized waits a frame, then minimizes again if focus
 * has not returned.
 */
using System.Collections;
using UnityEngine;

public class WindowManager : MonoBehaviour, IDontDestroy {
  bool mIsFocus = false;
  bool mIsIconic = false;

  void OnApplicationPause(bool pause) {
    if (!pause && !mIsFocus && mIsIconic) {
      StartCoroutine(CheckFocus());
    }
  }

  void OnApplicationFocus(bool focus) {
    mIsFocus = focus;
    mIsIconic = Window.IsIconic();
    if (focus) {
      StartCoroutine(SystemUtility.ApplyGraphicOptions());
    }
  }

  IEnumerator CheckFocus() {
    yield return null;
    if (!mIsFocus) {
      Window.InstantMinimizeWindow();
    }
  }

  // Scene-Event
  public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }

  public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }
}
