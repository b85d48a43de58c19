/*
 * Gives each MonoBehaviour subclass T a single scene instance. Instance finds one lazily and
 * caches it, Awake destroys any extra object, and OnDestroy clears the cache.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
  private static T mInstance;

  public static T Instance {
    get {
      if (mInstance == null) {
        mInstance = (T)FindObjectOfType(typeof(T));
      }

      return mInstance;
    }
  }

  protected SingletonMonoBehaviour() { }

  protected virtual void Awake() {
    CheckInstance();
  }

  protected virtual void OnDestroy() {
    mInstance = null;
  }

  private void CheckInstance() {
    if (this == Instance) {
      return;
    }

    // A duplicate destroys its whole GameObject, not just this component. Its OnDestroy then
    // clears the cache, so the next Instance call searches the scene again.
    Destroy(this.gameObject);
  }
}
