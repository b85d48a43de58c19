/*
 * Owns the current save data: the title file of save-slot summaries, the option settings and the
 * user model of the slot being played. Awake loads title and options, falling back to fresh
 * objects when loading fails, then sets up the master data. Loading a slot rebuilds derived state
 * after deserialization, and a failed load generates a new user instead. Saving writes the user
 * file first and updates the title only if that succeeded.
 */
using System;
using UnityEngine;

public class UserManager : SingletonMonoBehaviour<UserManager>, IDontDestroy {

  //===================================================================================
  UserModel mUser;
  public UserModel User {
    get {
      return mUser;
    }
  }
  //===================================================================================
  SaveTitleModel mSaveTitle;
  public SaveTitleModel SaveTitle {
    get {
      return mSaveTitle;
    }
  }
  //===================================================================================
  OptionModel mOption = new OptionModel();
  public OptionModel Option {
    get {
      return mOption;
    }
  }
  //===================================================================================
  protected override void Awake() {
    base.Awake();

    // Any result other than Success, including a missing file, gives default objects rather than
    // an error.
    if (SingletonMonoBehaviour<SaveDataManager>.Instance.Load(out mSaveTitle, Define.System.Save.TITLE_FILE_NAME) != SaveDataManager.Result.Success) {
      mSaveTitle = new SaveTitleModel();
    }

    if (SingletonMonoBehaviour<SaveDataManager>.Instance.Load(out mOption, Define.System.Save.OPTION_FILE_NAME) != SaveDataManager.Result.Success) {
      mOption = new OptionModel();
    }

    // The language reported by Steam is stored on the options only when the Steam API is
    // initialized.
    if (SteamManager.Initialized) {
      mOption.SteamAPILanguage = Steamworks.SteamApps.GetCurrentGameLanguage();
    }
    SingletonMonoBehaviour<MasterManager>.Instance.SetupMasters();

  }

  //===================================================================================
  /// <summary>
  /// Loads user模型.
  /// </summary>
  /// <param name="slot"></param>
  /// <returns></returns>
  public bool TryLoadUserModel(Define.System.Save.SlotEnum slot) {
    string file_name = Define.System.Save.SlotToFileName(slot);
    if (string.IsNullOrEmpty(file_name)) {
      return false;
    }

    // On failure mUser is replaced by a freshly generated user and false is returned, so callers
    // still get a usable model.
    if (SingletonMonoBehaviour<SaveDataManager>.Instance.Load(out mUser, file_name) != SaveDataManager.Result.Success) {
      GenerateNewUserModel();
      return false;
    }

    // After a successful load these run in order: record the slot as latest, rebuild the
    // finished-event hash, drop null models, copy this slot's clear flag from the title,
    // reinitialize events, then restore register, item counts, carnival state and quick slots from
    // the loaded data.
    mSaveTitle.UpdateLatestSlot(slot);
    mUser.FinishedEvent.RebuildHash();
    mUser.CleanupNullModel();
    // The slot enum cast to int indexes the title's clear flags, so it must fall within that
    // array.
    mUser.IsGameCleared = mSaveTitle.IsGameCleareds[(int)slot];
    SingletonMonoBehaviour<EventManager>.Instance.Initialize();
    User.Register.MergePrevYearWithFirstYear(mUser.Time.Year);
    User.RestoreItemCount();
    User.Farm.RestoreCarnivalState(mUser.Time);
    User.Inventory.UpdateQuickSlots();

    return true;
  }

  /// <summary>
  /// Saves user模型.
  /// </summary>
  /// <returns></returns>
  public bool TrySaveUserModel(Define.System.Save.SlotEnum slot, bool is_game_clear) {
    string file_name = Define.System.Save.SlotToFileName(slot);
    if (string.IsNullOrEmpty(file_name)) {
      return false;
    }

    if (SingletonMonoBehaviour<SaveDataManager>.Instance.Save(mUser, file_name, false) != SaveDataManager.Result.Success) {
      return false;
    }
    mUser.CleanupNullModel();

    // update save-title
    mSaveTitle.SetIsAfterGameCleared(is_game_clear);
    // A cleared slot stays marked cleared: the flag passed in is ORed with the user's own.
    mSaveTitle.Overwrite(
      slot,
      User.Farm.Name,
      User.OriginalTime,
      DateTime.Now,
      User.PlayTime,
      is_game_clear || mUser.IsGameCleared      // is clear
    );
    // A failed title save is ignored; the return value reflects only the user file.
    if (SingletonMonoBehaviour<SaveDataManager>.Instance.Save(mSaveTitle, Define.System.Save.TITLE_FILE_NAME, false) != SaveDataManager.Result.Success) {
    }

    return true;
  }

  public bool TrySaveOptionModel() {
    if (SingletonMonoBehaviour<SaveDataManager>.Instance.Save(mOption, Define.System.Save.OPTION_FILE_NAME, false) != SaveDataManager.Result.Success) {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Generates user模型.
  /// </summary>
  public void GenerateNewUserModel() {
    // The new user gets NPCs, Korobokkurs, patrol animals, maps, anchors, achievements and
    // mini-game records before events are initialized.
    mUser = new UserModel();
    User.CreateNpcs();
    User.CreateKorobokkurs();
    User.CreatePatrolAnimals();
    User.Farm.SetName(User.Player.Name);
    User.Farm.CreateMaps();
    User.Farm.InitializeAnchors();
    User.CreateAchievements();
    User.MiniGameRecordModel.Initialize();
    // ゲーム開始直後にレースゲームを遊びそうなプレイヤーのためにレコードを登録しておく
    User.MiniGameRecordModel.TryHorseRaceRecord(0f);
    User.MiniGameRecordModel.TryBugRaceNewRecord(0f);
    User.AddPlayedBgm(-1);       // タイトルのBGMを再生したことにする
    User.AddPlayedBgm(1000000);  // デフォルト位置のBGM（農場BGM）を再生したことにする

    SingletonMonoBehaviour<EventManager>.Instance.Initialize();
  }

  public void ApplyGraphicOptions() {
    StartCoroutine(SystemUtility.ApplyGraphicOptions());
  }
  //===================================================================================
  // Scene-Event
  public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }

  public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
  }
  //===================================================================================
}
