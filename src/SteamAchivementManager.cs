/*
 * Unlocks Steam achievements and, on each Update, retries SteamUserStats.StoreStats until it
 * returns true. Update does nothing while SteamManager reports that it is not initialized.
 */
using UnityEngine;
using Steamworks;

public class SteamAchivementManager : SingletonMonoBehaviour<SteamAchivementManager> {
  private bool mIsStoreStats = false;

  void Update() {
    if (!SteamManager.Initialized) {
      return;
    }

    if (mIsStoreStats) {
      bool result = SteamUserStats.StoreStats();
      mIsStoreStats = !result;
    }
  }

  /// <summary>
  /// Several unlocks within one frame share a single store call on a later Update.
  /// </summary>
  public void UnlockAchivement(string api_name) {
    SteamUserStats.SetAchievement(api_name);
    mIsStoreStats = true;
  }
}
