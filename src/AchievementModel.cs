/*
 * Holds one achievement's saved progress: its id and parent id copied from a master record, a
 * cleared flag, and three one-way flags that start true and are switched off once the stamp
 * animation, log opening or reward has happened. Name, log text and reward item are not stored but
 * looked up from the achievement master by id on every read. Clearing also unlocks the Steam
 * achievement keyed by the id as a string. The null-model hooks do nothing, so an instance always
 * reports itself as non-null.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementModel : INullableModel {

  [SerializeField] int mId = default;
  public int Id {
    get {
      return mId;
    }
  }

  [SerializeField] int mParentId = default;
  public int ParentId {
    get {
      return mParentId;
    }
  }

  [SerializeField] bool mIsClear = default;
  public bool IsClear {
    get {
      return mIsClear;
    }
  }

  [SerializeField] bool mCanStampAnimation = default;
  public bool CanStampAnimation {
    get {
      return mCanStampAnimation;
    }
  }

  [SerializeField] bool mCanOpenLog = default;
  public bool CanOpenLog {
    get {
      return mCanOpenLog;
    }
  }

  [SerializeField] bool mCanReward = default;
  public bool CanReward {
    get {
      return mCanReward;
    }
  }

  /// <summary>
  /// Looks the master record up twice per read; a missing record yields -1, so callers can test for
  /// that value instead of null.
  /// </summary>
  public int NameId {
    get {
      return SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementData(mId) != null ? SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementData(mId).NameId : -1;
    }
  }

  public int LogTextId {
    get {
      return SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementData(mId) != null ? SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementData(mId).LogTextId : -1;
    }
  }

  public int RewardItemId {
    get {
      return SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementData(mId) != null ? SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementData(mId).RewardItemId : -1;
    }
  }

  public int RewardItemCount {
    get {
      return SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementData(mId).RewardItemCount;
    }
  }

  /// <summary>
  /// A new model starts uncleared with every one-shot flag set; nothing in this type turns them
  /// back on.
  /// </summary>
  public AchievementModel(AchievementMasterModel model) {
    mId = model.Id;
    mParentId = model.ParentId;
    mIsClear = false;
    mCanStampAnimation = true;
    mCanOpenLog = true;
    mCanReward = true;
  }

  public void SetClear() {
    mIsClear = true;
    SingletonMonoBehaviour<SteamAchivementManager>.Instance.UnlockAchivement(Id.ToString());
  }

  public void SetPlayStampAnimation() {
    mCanStampAnimation = false;
  }

  public void SetOpenLog() {
    mCanOpenLog = false;
  }

  public void SetReward() {
    mCanReward = false;
  }

  public void CleanupNullModel() {
  }

  public bool IsNull() {
    return false;
  }
}
