/*
 * Keeps a separate table (type to controller) and stack of open menus for each scene, indexed by
 * the current scene's enum value, with ten slots. Open creates a menu through the factory, pushes
 * it and hides it; Update shows it on the second Update after Open and starts its open animation.
 * Pop, PopExceptForBottom and Close remove menus from the stack, run their close animation and
 * destroy them. A counter gates input: opens and closes raise it and their completions lower it,
 * and input events reach only the top menu while it is zero. Scene events either destroy or just
 * hide the scene's menus, per a per-scene flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIManager : SingletonMonoBehaviour<UIManager>, IDontDestroy {

  //===================================================================================
  //【UI Parameter】
  [SerializeField] Transform mCanvas = default;
  [SerializeField] Camera mUICamera = default;
  //===================================================================================
  //【UI Table】
  Dictionary<Define.UI.TypeEnum, UIController>[] mUITables = new Dictionary<Define.UI.TypeEnum, UIController>[10];
  Stack<UIController>[] mUIStacks = new Stack<UIController>[10];
  /// <summary>
  /// True for every scene by default, meaning the scene's menus are destroyed when it is left
  /// rather than kept hidden for its return.
  /// </summary>
  bool[] mIsUIDestroy = new bool[10] {
    true, true, true, true, true, true,
    true, true, true, true,
  };
  Dictionary<Define.UI.TypeEnum, UIController> ActiveUITable {
    get {
      int index = (int)SingletonMonoBehaviour<SceneManager>.Instance.Scene;
      if (mUITables[index] == null) {
        mUITables[index] = new Dictionary<Define.UI.TypeEnum, UIController>();
      }
      return mUITables[index];
    }
  }
  Stack<UIController> ActiveUIStack {
    get {
      int index = (int)SingletonMonoBehaviour<SceneManager>.Instance.Scene;
      if (mUIStacks[index] == null) {
        mUIStacks[index] = new Stack<UIController>();
      }
      return mUIStacks[index];
    }
  }
  public bool IsActiveUIDestroy {
    get {
      return mIsUIDestroy[(int)SingletonMonoBehaviour<SceneManager>.Instance.Scene];
    }
    set {
      mIsUIDestroy[(int)SingletonMonoBehaviour<SceneManager>.Instance.Scene] = value;
    }
  }
  /// <summary>
  /// Input gate counter: DisableInput adds one, EnableInput removes one and clamps at zero, and
  /// input is accepted only at zero. Open, Pop and Close each add a hold that is removed when the
  /// matching animation finishes.
  /// </summary>
  int mEnabledInputCount = 0;
  /// <summary>
  /// Open clears this and the next Update sets it, so the waiting menu is activated no earlier than
  /// the second Update after Open.
  /// </summary>
  bool mIsOpenReady = false;
  /// <summary>
  /// Menu created by Open that is not yet activated; cleared by Update or by a close path, which
  /// then releases its input hold.
  /// </summary>
  UIController mWaitOpenUI = null;
  //===================================================================================
  //【Button Info Icons】
  List<ButtonInfoUIPartController> mActiveButtonInfoUIPartControllerList = new List<ButtonInfoUIPartController>();
  List<BugRaceButtonUIPartController> mActiveBugRaceButtonUIPartControllerList = new List<BugRaceButtonUIPartController>();
  //===================================================================================

  //===================================================================================
  //【UI Method】
  /// <summary>
  /// opens new ui.
  /// ui added on the top of ui stack.
  /// </summary>
  /// <param name="type"></param>
  /// <param name="arg"></param>
  /// <returns></returns>
  public UIController Open(Define.UI.TypeEnum type, UIArgument arg = null) {
    // An already open menu of the same type is returned as is, without reinitializing it or
    // changing the stack; arg is then ignored.
    UIController ui = SystemUtility.GetValue(ActiveUITable, type);
    if (ui != null) {
      return ui;
    }

    ui = SingletonMonoBehaviour<UIFactory>.Instance.Create(type, mCanvas);
    if (ui != null) {
      // Raised here and lowered by the open-animation callback started in Update, or by
      // Pop/PopExceptForBottom/Close if the menu is removed first.
      DisableInput();
      ui.Initialize(arg);
      ui.Type = type;
      ActiveUITable.Add(type, ui);
      ActiveUIStack.Push(ui);
      mIsOpenReady = false;
      mWaitOpenUI = ui;
      // Kept inactive for now; Update activates it and plays Open once mIsOpenReady has been set
      // on an earlier frame.
      SystemUtility.Deactivate(mWaitOpenUI);
    }

    return ui;
  }

  /// <summary>
  /// closes top ui and remove ui from ui stack.
  /// </summary>
  public void Pop(Action destroyed_callback = null) {
    if (ActiveUIStack.Count > 0) {
      //--------------------
      // ui close.
      UIController ui = ActiveUIStack.Pop();
      // A menu popped before Update opened it would never run its open callback, so its input hold
      // from Open is released here.
      if (mWaitOpenUI != null && mWaitOpenUI.Type == ui.Type) {
        EnableInput();
        mWaitOpenUI = null;
      }
      // A hold is added only when the menu is not mid-open; DestroyUI, run from the close
      // callback, calls EnableInput once either way.
      if (!ui.IsOpening) {
        DisableInput();
      }
      ui.Close((type) => {
        DestroyUI(type);
        if (destroyed_callback != null) {
          destroyed_callback();
        }
      });
    }
  }

  /// <summary>
  /// closes all ui exept for bottom of ui stack.
  /// ui removed from ui stack.
  /// </summary>
  public void PopExceptForBottom(Action destroyed_callback = null) {
    // ignore this method if top is only in ui-stack.
    if (ActiveUIStack.Count <= 1) {
      // The callback still runs immediately, so callers can rely on it when zero or one menu is
      // open.
      if (destroyed_callback != null) {
        destroyed_callback();
      }
      return;
    }

    //--------------------
    // close uis until at the bottom of ui-stack.
    var destroying_ui_table = new Dictionary<Define.UI.TypeEnum, UIController>();
    // cnt is captured once, so exactly Count - 1 menus are popped; e.g. with 4 open menus, 3 pops
    // leave only the bottom one.
    for (int i = 0, cnt = ActiveUIStack.Count - 1; i < cnt; i++) {
      UIController ui = ActiveUIStack.Pop();
      if (mWaitOpenUI != null && mWaitOpenUI.Type == ui.Type) {
        EnableInput();
        mWaitOpenUI = null;
      }
      destroying_ui_table.Add(ui.Type, ui);
    }

    // app closes all uis.
    var destroying_uis = SystemUtility.ValueToArray(destroying_ui_table);
    for (int i = 0; i < destroying_uis.Length; i++) {
      if (!destroying_uis[i].IsOpening) {
        DisableInput();
      }
      destroying_uis[i].Close((type) => {
        DestroyUI(type);
        // Each finished close removes its entry; the callback fires only after the last one, so
        // with three closing menus it runs once, after the third.
        destroying_ui_table.Remove(type);
        // if all destroying uis are destroyed, close-callback invoked.
        if (destroying_ui_table.Count == 0 && destroyed_callback != null) {
          destroyed_callback();
        }
      });
    }
  }

  /// <summary>
  /// closes ui with type.
  /// ui with type removed from ui stack.
  /// </summary>
  /// <param name="type"></param>
  public void Close(Define.UI.TypeEnum type, Action destroyed_callback = null) {
    int index = (int)SingletonMonoBehaviour<SceneManager>.Instance.Scene;
    // Only the current scene's slot is used; nothing happens if its stack is empty or the type is
    // not open.
    if (mUIStacks[index].Count <= 0 || !mUITables[index].ContainsKey(type)) {
      return;
    }

    //--------------------
    // close uis until ui with type.
    DisableInput();
    var ui_list = new List<UIController>();
    for (int i = 0; i < mUIStacks[index].Count; i++) {
      if (mUIStacks[index].Peek() == mUITables[index][type]) {
        break;
      }
      // Undoing the increment keeps i at zero while Count shrinks with each pop, so the loop runs
      // until the target menu is on top or the stack is empty.
      i--;
      var ui = mUIStacks[index].Pop();
      ui_list.Add(ui);
    }

    //--------------------
    UIController closing_ui = mUIStacks[index].Pop();
    // A menu that never reached Update's Open releases the DisableInput from Open here.
    if (mWaitOpenUI == closing_ui) {
      EnableInput();
      mWaitOpenUI = null;
    }
    closing_ui.Close((t) => {
      // The table entry is removed below, so the closed menu is destroyed directly.
      closing_ui.Destroy();
      Destroy(closing_ui.gameObject);
      EnableInput();
      if (destroyed_callback != null) {
        destroyed_callback();
      }
    });
    // Removed at once, so GetUIController and a new Open of this type see it gone before its close
    // animation finishes.
    mUITables[index].Remove(type);
    // ui_list holds the popped menus from the top down; reversing and pushing puts them back above
    // the removed menu's old position in their original order.
    ui_list.Reverse();

    for (int i = 0; i < ui_list.Count; i++) {
      mUIStacks[index].Push(ui_list[i]);
    }
  }

  public UIController GetUIController(Define.UI.TypeEnum type) {
    return SystemUtility.GetValue(ActiveUITable, type);
  }

  public Camera GetUICamera() {
    return mUICamera;
  }

  public void EnableInput() {
    // Clamped at zero, so surplus releases do not bank credit against later holds.
    mEnabledInputCount--;
    if (mEnabledInputCount < 0) {
      mEnabledInputCount = 0;
    }
  }

  public void DisableInput() {
    mEnabledInputCount++;
  }

  public bool CanInput() {
    return mEnabledInputCount == 0;
  }

  public int GetUIStackCount() {
    return ActiveUIStack.Count;
  }

  public void UpdateActiveUIFont() {
    // Walks every scene's table, not just the active one, so hidden kept menus also get the font
    // update.
    for (int i = 0; i < mUITables.Length; i++) {
      if (mUITables[i] == null) {
        continue;
      }
      foreach (var ui in mUITables[i]) {
        ui.Value.UpdateUIPartsFont();
      }
    }
  }

  public void RegisterButtonInfo(ButtonInfoUIPartController button_info) {
    mActiveButtonInfoUIPartControllerList.Add(button_info);
  }

  public void UnregisterButtonInfo(ButtonInfoUIPartController button_info) {
    mActiveButtonInfoUIPartControllerList.Remove(button_info);
  }

  public void RegisterBugRaceButton(BugRaceButtonUIPartController controller) {
    mActiveBugRaceButtonUIPartControllerList.Add(controller);
  }

  public void UnregisterBugRaceButton(BugRaceButtonUIPartController controller) {
    mActiveBugRaceButtonUIPartControllerList.Remove(controller);
  }

  public void UpdateButtonInfo() {
    for (int i = 0; i < mActiveButtonInfoUIPartControllerList.Count; i++) {
      mActiveButtonInfoUIPartControllerList[i].UpdateButtonIcon();
    }

    for (int i = 0; i < mActiveBugRaceButtonUIPartControllerList.Count; i++) {
      mActiveBugRaceButtonUIPartControllerList[i].UpdateButton();
    }

    // Also refreshes the farm top menu's item-select sprites when that menu is open in the current
    // scene.
    FarmTopUIController idc = GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
    if (idc != null) {
      idc.UpdateItemSelectButtonSprites();
    }
  }

  /// <summary>
  /// Destroys ui with ui-type.
  /// </summary>
  /// <param name="type"></param>
  void DestroyUI(Define.UI.TypeEnum type) {
    // Looks up the current scene's table, so a close that completes after a scene change finds
    // nothing to remove; EnableInput still runs in either case.
    UIController ui = SystemUtility.GetValue(ActiveUITable, type);
    if (ui != null) {
      ActiveUITable.Remove(type);
      ui.Destroy();
      Destroy(ui.gameObject);
    }
    EnableInput();
  }

  void DestroyAllUI() {
    //--------------------
    // app destroys all uis.
    UIController[] uis = SystemUtility.ValueToArray(ActiveUITable);
    if (uis == null) {
      return;
    }
    for (int i = 0; i < uis.Length; i++) {
      if (uis[i] != null) {
        uis[i].Destroy();
        Destroy(uis[i].gameObject);
        uis[i] = null;
      }
    }
    ActiveUITable.Clear();
    ActiveUIStack.Clear();
  }

  void DeactivateAllUI() {
    UIController[] uis = SystemUtility.ValueToArray(ActiveUITable);
    if (uis == null) {
      return;
    }
    for (int i = 0; i < uis.Length; i++) {
      if (uis[i] != null) {
        SystemUtility.Deactivate(uis[i]);
      }
    }
  }

  void ActivateAllUI() {
    UIController[] uis = SystemUtility.ValueToArray(ActiveUITable);
    if (uis == null) {
      return;
    }
    for (int i = 0; i < uis.Length; i++) {
      if (uis[i] != null) {
        SystemUtility.Activate(uis[i]);
      }
    }
  }

  //--------------------
  void RegisterInputEvent() {
    SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback += InputButtonDownCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputButtonUpCallback += InputButtonUpCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputButtonCallback += InputButtonCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLCallback += InputAnalogStickLCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLReleaseCallback += InputAnalogStickLReleaseCallback;
  }

  void UnregisterInputEvent() {
    SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback -= InputButtonDownCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputButtonUpCallback -= InputButtonUpCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputButtonCallback -= InputButtonCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLCallback -= InputAnalogStickLCallback;
    SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLReleaseCallback -= InputAnalogStickLReleaseCallback;
  }

  /// <summary>
  /// Each input handler drops the event while any hold is active and otherwise passes it to the top
  /// menu only.
  /// </summary>
  void InputButtonDownCallback(InputButtonModel buttons) {
    if (!CanInput()) {
      return;
    }

    if (ActiveUIStack.Count > 0) {
      ActiveUIStack.Peek().InputButtonDownCallback(buttons);
    }
  }

  void InputButtonUpCallback(InputButtonModel buttons) {
    if (!CanInput()) {
      return;
    }

    if (ActiveUIStack.Count > 0) {
      ActiveUIStack.Peek().InputButtonUpCallback(buttons);
    }
  }

  void InputButtonCallback(InputButtonModel buttons) {
    if (!CanInput()) {
      return;
    }

    if (ActiveUIStack.Count > 0) {
      ActiveUIStack.Peek().InputButtonCallback(buttons);
    }
  }

  void InputAnalogStickLCallback(Vector2 state) {
    if (!CanInput()) {
      return;
    }

    if (ActiveUIStack.Count > 0) {
      ActiveUIStack.Peek().InputAnalogStickLCallback(state);
    }
  }

  void InputAnalogStickLReleaseCallback() {
    if (!CanInput()) {
      return;
    }

    if (ActiveUIStack.Count > 0) {
      ActiveUIStack.Peek().InputAnalogStickLReleaseCallback();
    }
  }

  //===================================================================================
  void Update() {
    // A two-step handshake: the first Update after Open only sets mIsOpenReady, the next activates
    // the menu and starts its open animation, whose completion releases Open's input hold.
    if (mWaitOpenUI != null) {
      if (mIsOpenReady) {
        SystemUtility.Activate(mWaitOpenUI);
        mWaitOpenUI.Open(
          () => {
            EnableInput();
          }
        );
        mWaitOpenUI = null;
      }
      else {
        mIsOpenReady = true;
      }
    }
  }
  //===================================================================================
  // Scene-Event
  public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
    RegisterInputEvent();
    // Any holds left from the previous scene, including the one DisposeAtScene adds, are discarded
    // here.
    mEnabledInputCount = 0;
    // Menus kept hidden when this scene was last left are shown again.
    if (!IsActiveUIDestroy) {
      ActivateAllUI();
    }
  }

  public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
    UnregisterInputEvent();

    // destroys only not destroyed ui.
    if (IsActiveUIDestroy) {
      DestroyAllUI();
    }
    else {
      // Kept menus are hidden rather than destroyed, after the farm top menu removes its status
      // UI, and CreateAtScene on a later visit to this scene reactivates them.
      FarmTopUIController idc = GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
      if (idc != null) {
        idc.RemoveStatusUI();
      }
      DeactivateAllUI();
    }
    // Blocks input until the next CreateAtScene resets the counter.
    DisableInput();
  }
  //===================================================================================
}
