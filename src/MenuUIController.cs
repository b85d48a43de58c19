/*
 * Runs the tabbed main menu. Initialize creates the menu window and a button guide, collects the
 * window's content parts into an array indexed by tab, hides them all, and registers per-content
 * setup on their InitializedCallback events. On every tab change, by tab click or the left and
 * right keys, AfterMoveTab plays the tab sound. UpdateContents then exits and hides the previous
 * content, initializes, shows and enters the new one, and refreshes the guide. The cancel, menu
 * and inventory keys exit the current content and pop the menu; the inventory key then opens the
 * inventory screen.
 */
using System;
using System.Collections.Generic;

public class MenuUIController : UIController {
    #region 定数

    /// <summary>
    /// タブ移動用ボタン A
    /// </summary>
    private static readonly int TAB_MOVE_LEFT_BUTTON = 3;

    /// <summary>
    /// タブ移動用ボタン B
    /// </summary>
    private static readonly int TAB_MOVE_RIGHT_BUTTON = 4;

    /// <summary>
    /// メニューボタンのInputButtonsでのインデックス
    /// </summary>
    private static readonly int MENU_BUTTON = 2;

    /// <summary>
    /// ANIMAL_LIST_1_ANIMAL_IDS
    /// </summary>
    private static readonly int[] ANIMAL_LIST_1_IDS = new int[] { 110, 111, 112, 113 };

    /// <summary>
    /// ANIMAL_LIST_2_ANIMAL_IDS
    /// </summary>
    private static readonly int[] ANIMAL_LIST_2_IDS = new int[] { 114, 115 };
    #endregion

    #region パブリック

    #region クラス

    /// <summary>
    /// メニューUIコントローラー引数
    /// </summary>
    public class Argument : UIArgument {

        #region プロパティ

        /// <summary>
        /// タブ情報
        /// </summary>
        public int InitialTabIndex {
            get;
            private set;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクター
        /// 指定したタブから開始。
        /// </summary>
        /// <param name="inittial_tab_index">開始タブ</param> 
        public Argument(int inittial_tab_index) {
            this.InitialTabIndex = inittial_tab_index;
        }

        #endregion

    }

    #endregion

    #endregion

    #region プライベート

    /// <summary>
    /// メニューウィンドウ
    /// </summary>
    private MenuUIPartController mMenuWindow = null;

    /// <summary>
    /// メニュー項目
    /// </summary>
    private MenuContentUIPartController[] mMenuContents = null;

    /// <summary>
    /// ボタングリッド
    /// </summary>
    private ButtonGridUIPartController mButtonGrid = null;

    /// <summary>
    /// 現在開いている項目
    /// </summary>
    private MenuContentUIPartController mCurrentMenuContent = null;

    #endregion

    #region パブリック

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="arg">引数</param> 
    public override void Initialize(UIArgument arg) {
        // Filled by GetNpcContentsList below and captured by the villager and quest lambdas, which
        // read them when those contents raise InitializedCallback.
        NpcModel[] villagers;
        NpcModel[] quest_npcs;

        // MenuUIPartの生成
        mMenuWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Menu, transform) as MenuUIPartController;
        AttachUIParts(mMenuWindow);

        // If the window part could not be created, nothing else is built, including the button
        // grid, and InputButtonDownCallback returns right after the base handling.
        if (mMenuWindow == null) {
            return;
        }

        // 引数があった場合は初期化タブを設定
        Argument args = arg as Argument;
        if (args != null) {
            // Without an Argument, the window picks its own default starting tab.
            mMenuWindow.Initialize(true, args.InitialTabIndex);
        } else {
            mMenuWindow.Initialize(true);
        }

        // タブ遷移時のコールバック登録
        mMenuWindow.SetOnClickTabCallback(AfterMoveTab);

        // 各項目を取得して、配列に追加・非表示化
        MiniMapMenuUIPartController mini_map_menu = mMenuWindow.MiniMapMenuUIPartController;
        MenuStatusUIPartController menu_status_menu = mMenuWindow.MenuStatusUIPartController;
        AnimalListMenuUIPartController animal_list_menu1 = mMenuWindow.AnimalListMenuUIPartController1;
        AnimalListMenuUIPartController animal_list_menu2 = mMenuWindow.AnimalListMenuUIPartController2;
        VillagerListMenuUIPartController village_list_menu = mMenuWindow.VillagerListMenuUIPartController;
        HelperListMenuUIPartController helper_list_menu = mMenuWindow.HelperListMenuUIPartController;
        ImportantListMenuUIPartController important_list_menu = mMenuWindow.ImportantListMenuUIPartController;
        CalendarMenuUIPartController calender_menu = mMenuWindow.CalendarMenuUIPartController;
        QuestListMenuUIPartController quest_list_menu = mMenuWindow.QuestListMenuUIPartController;
        AchievementListMenuUIPartController achievement_list_menu = mMenuWindow.AchievementListMenuUIPartController;
        SystemMenuUIPartController system_menu = mMenuWindow.SystemMenuUIPartController;

        // The array order is the tab order: UpdateContents uses mMenuWindow.TabIndex directly as
        // the index, so the window's tabs must follow this list, where quest comes before
        // important and calendar.
        mMenuContents = new MenuContentUIPartController[] {
            mini_map_menu,
            menu_status_menu,
            animal_list_menu1,
            animal_list_menu2,
            village_list_menu,
            helper_list_menu,
            quest_list_menu,
            important_list_menu,
            calender_menu,
            achievement_list_menu,
            system_menu
        };

        // Every part is attached, even a null one, but only non-null parts are hidden. All start
        // hidden, so only the current tab's content is shown.
        for (int i = 0; i < mMenuContents.Length; i++) {
            AttachUIParts(mMenuContents[i]);
            if (mMenuContents[i] != null) {
                SystemUtility.Deactivate(mMenuContents[i]);
            }
        }

        // 各コンテンツ内容の初期化
        GetNpcContentsList(out villagers, out quest_npcs);

        // 動物リスト1
        if (animal_list_menu1 != null) {
            // Setup is deferred until the content raises InitializedCallback. Each lambda captures
            // its local content and a fixed id array.
            animal_list_menu1.InitializedCallback += () => {
                animal_list_menu1.SetAnimals(ANIMAL_LIST_1_IDS);
            };
        }

        // 動物リスト2
        if (animal_list_menu2 != null) {
            animal_list_menu2.InitializedCallback += () => {
                animal_list_menu2.SetAnimals(ANIMAL_LIST_2_IDS);
            };
        }

        // 村人
        if (village_list_menu != null) {
            village_list_menu.InitializedCallback += () => {
                // villagers holds only NPCs outside Korobokkur.NPC_IDS; quest_npcs may include
                // those NPCs.
                village_list_menu.SetVillagers(villagers);
            };
        }

        // クエスト
        if (quest_list_menu != null) {
            quest_list_menu.InitializedCallback += () => {
                quest_list_menu.SetHasQuestNpcs(quest_npcs);
            };
        }

        // システム
        if (system_menu != null) {
            system_menu.InitializedCallback += () => {
                // The system content receives UpdateButtonGrid so it can refresh the button guide
                // itself.
                system_menu.SetUpdateButtonGridAction(UpdateButtonGrid);
            };
        }
        // ボタンガイド生成
        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);
        if (mButtonGrid != null) {
            mButtonGrid.Initialize();
        }

        // タブ変更に伴ったコンテンツ表示更新処理
        UpdateContents();
    }

    /// <summary>
    /// 入力ボタンが押された際のコールバック
    /// </summary>
    /// <param name="buttons">押されたボタン情報</param>
    public override void InputButtonDownCallback(InputButtonModel buttons) {

        // Base handling runs first, before the null check and the menu keys.
        base.InputButtonDownCallback(buttons);

        // mMenuWindowが取得できていない時は何もしない
        if (mMenuWindow == null) {
            return;
        }

        // タブ移動のA
        if (buttons.Has(TAB_MOVE_LEFT_BUTTON)) {
            // The tab keys move the window's index and then run the same path as a tab click. The
            // checks are exclusive, so only the first matching key in this order is handled.
            mMenuWindow.DecrementTabIndex();
            AfterMoveTab();
        // タブ移動のB
        } else if (buttons.Has(TAB_MOVE_RIGHT_BUTTON)) {
            mMenuWindow.IncrementTabIndex();
            AfterMoveTab();
        // MenuのXまたはmenuボタン
        } else if (buttons.Has(UIController.CANCEL_BUTTON) || buttons.Has(MENU_BUTTON)) {
            // View終了時の処理を実行
            mCurrentMenuContent.ExitContents();
            // メニュー項目共通終了処理
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
        // インベントリーボタンが押されたのでインベントリーを表示する
        } else if (buttons.Has((int)Define.InputButtons.Inventry)) {
            // Pop comes before Open, so the menu is closed first and the inventory screen opened
            // after it.
            mCurrentMenuContent.ExitContents();
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Inventory);
        }
    }
    #endregion

    #region プライベート

    /// <summary>
    /// メニュー項目更新処理
    /// </summary>
    private void UpdateContents() {

        // 現在開いているメニュー項目があれば閉じる
        if (mCurrentMenuContent != null) {
            // View終了時の処理を実行
            mCurrentMenuContent.ExitContents();

            // 非表示
            SystemUtility.Deactivate(mCurrentMenuContent);
        }

        // 更新されたタブにあったコンテンツを表示
        mCurrentMenuContent = mMenuContents[mMenuWindow.TabIndex];

        // Initialize runs on every switch to this content, before Activate and EntryContents. If
        // the tab index did not change, the same content goes through exit, hide, initialize, show
        // and entry again.
        if (mCurrentMenuContent != null) {
            // 各コンテンツの初期化処理
            mCurrentMenuContent.Initialize();

            // 表示
            SystemUtility.Activate(mCurrentMenuContent);

            // View開始時の処理を実行
            mCurrentMenuContent.EntryContents();

            // InputAssistが存在するかによって入力を受け付けるかを決定する
            RegisterActionTargetUIPart(mCurrentMenuContent, mCurrentMenuContent.UseInputAssist);

            // ボタンガイド更新
            UpdateButtonGrid();
        }
    }

    /// <summary>
    /// NPCが存在するコンテンツを抜き取る処理
    /// </summary>
    /// <param name="villagers">村人のリスト</param>
    /// <param name="quest_npcs">クエストを有している村人のリスト</param>
    private void GetNpcContentsList(out NpcModel[] villagers, out NpcModel[] quest_npcs) {
        // One pass builds both lists. villagers gets every NPC whose id is not in
        // Korobokkur.NPC_IDS, and quest NPCs gets every NPC with HasQuest, from either group.
        NpcModel[] npcs = SingletonMonoBehaviour<UserManager>.Instance.User.Npcs;
        List<NpcModel> villagersList = new List<NpcModel>();
        List<NpcModel> questNpcList = new List<NpcModel>();
        for (int i = 0; i < npcs.Length; i++) {
            // Korobockurが含まれているかのフラグ
            if (Array.IndexOf(Define.Character.Korobokkur.NPC_IDS, npcs[i].Id) == -1) {
                villagersList.Add(npcs[i]);
            }

            if (npcs[i].HasQuest) {
                questNpcList.Add(npcs[i]);
            }
        }

        // クエスト期限でソート
        questNpcList.Sort((x, y) =>
            // 期限の短い方を先に返して欲しいので、y->xの順で呼び出して[新しい日時->古い日時]の期待をしています
            y.Quest.DueDate.GetDiffDateTimeMinutes(x.Quest.DueDate)
        );

        // 戻り値の配列を作る
        villagers = villagersList.ToArray();
        quest_npcs = questNpcList.ToArray();
    }

    /// <summary>
    /// タブ遷移後の処理
    /// </summary>
    private void AfterMoveTab() {
        // Shared by tab clicks, through the window's callback, and by the tab keys.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)(mMenuWindow.ChangeTabSE));
        UpdateContents();
    }

    /// <summary>
    /// ボタングリッド更新
    /// </summary>
    private void UpdateButtonGrid() {
        if (mButtonGrid != null) {
            // Texts and buttons come from whichever content is current, so this must run after
            // mCurrentMenuContent is set.
            mButtonGrid.SetButtonInformations(mCurrentMenuContent.ButtonInfoTexts, mCurrentMenuContent.ButtonInfoButtons);
        }
    }

    #endregion
}
