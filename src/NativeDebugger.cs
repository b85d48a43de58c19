/*
 * MonoBehaviour whose Start and button-down callback both have empty bodies, so attaching it has
 * no effect.
 */
using UnityEngine;

public class NativeDebugger : MonoBehaviour {
  public void Start() {
  }

  public void InputButtonDownCallback(InputButtonModel buttons) {
  }
}
