/*
 * Frames the menu: it registers the open and close animations, then either shows a tab strip moved
 * to a remembered or given index, or hides the tabs and leaves room for a title. The serialized
 * content panels are exposed so other code can switch between them. When the menu closes in tabbed
 * mode, the current tab is written back to the user so the next opening starts on it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューUIパーツのクラス.
/// </summary>
public class MenuUIPartController : UIPartController
{
	//----- params -----
	private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Menu_01_01");
	private static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash("UI_Menu_01_02");

	//----- field -----
	[SerializeField]
	private ScrollableTabsController mScrollableTabsController = null;

    [SerializeField]
    private Transform mContentsRoot = null;

    [SerializeField]
    private Text mTitleText = null;

    [SerializeField]
    private MiniMapMenuUIPartController mMiniMapMenuUIPartController = null;

    [SerializeField]
    private MenuStatusUIPartController mMenuStatusUIPartController = null;

    [SerializeField]
    private AnimalListMenuUIPartController mAnimalListMenuUIPartController1 = null;

    [SerializeField]
    private AnimalListMenuUIPartController mAnimalListMenuUIPartController2 = null;
    
    [SerializeField]
    private VillagerListMenuUIPartController mVillagerListMenuUIPartController = null;

    [SerializeField]
    private HelperListMenuUIPartController mHelperListMenuUIPartController = null;
    
    [SerializeField]
    private ImportantListMenuUIPartController mImportantListMenuUIPartController = null;
    
    [SerializeField]
    private CalendarMenuUIPartController mCalendarMenuUIPartController = null;
    
    [SerializeField]
    private QuestListMenuUIPartController mQuestListMenuUIPartController = null;
    
    [SerializeField]
    private AchievementListMenuUIPartController mAchievementListMenuUIPartController = null;
    
    [SerializeField]
    private SystemMenuUIPartController mSystemMenuUIPartController = null;
	
	[SerializeField]
	private Define.Sound.SEEnum mChangeTabSE;

    /// <summary>
    /// Set by Initialize and read in ClosedCallback, so a title-only menu leaves the stored menu
    /// index untouched.
    /// </summary>
    private bool mIsShowTab;

	//----- property -----
	public MiniMapMenuUIPartController MiniMapMenuUIPartController {
		get { return mMiniMapMenuUIPartController; }
	}

	public MenuStatusUIPartController MenuStatusUIPartController {
		get { return mMenuStatusUIPartController; }
	}

	public AnimalListMenuUIPartController AnimalListMenuUIPartController1 {
		get { return mAnimalListMenuUIPartController1; }
	}

	public AnimalListMenuUIPartController AnimalListMenuUIPartController2 {
		get { return mAnimalListMenuUIPartController2; }
	}

	public VillagerListMenuUIPartController VillagerListMenuUIPartController {
		get { return mVillagerListMenuUIPartController; }
	}

	public HelperListMenuUIPartController HelperListMenuUIPartController {
		get { return mHelperListMenuUIPartController; }
	}

	public ImportantListMenuUIPartController ImportantListMenuUIPartController {
		get { return mImportantListMenuUIPartController; }
	}

	public CalendarMenuUIPartController CalendarMenuUIPartController {
		get { return mCalendarMenuUIPartController; }
	}

	public QuestListMenuUIPartController QuestListMenuUIPartController {
		get { return mQuestListMenuUIPartController; }
	}

	public AchievementListMenuUIPartController AchievementListMenuUIPartController {
		get { return mAchievementListMenuUIPartController; }
	}

	public SystemMenuUIPartController SystemMenuUIPartController {
		get { return mSystemMenuUIPartController; }
	}

	public Define.Sound.SEEnum ChangeTabSE {
		get { return mChangeTabSE; }
	}

	public Transform ContentsRoot {
		get { return mContentsRoot; }
	}

	/// <summary>
	/// Meaningful only once CreateTabs has initialized the tab controller.
	/// </summary>
	public int TabIndex {
		get { return mScrollableTabsController.CurrentIndex; }
	}

	//----- method -----
    public void Initialize(bool is_show_tabs, int initial_tab_index=-1) {
		// Registered before the branch, so tabbed and title-only menus use the same animations.
		SetOpenAnimationHash(ENTER_ANIMATION_HASH);
		SetCloseAnimationHash(EXIT_ANIMATION_HASH);


        mIsShowTab = is_show_tabs;

        // In tabbed mode the title stays hidden until SetTitle turns it on; otherwise the tab
        // strip is hidden and CreateTabs never runs.
        if(is_show_tabs) {
            SystemUtility.Deactivate(mTitleText);
            this.CreateTabs();
            // -1 means no index was given: Initialize(true) moves to the user's CurrentMenuIndex
            // and Initialize(true, 2) moves to tab 2. The move comes after CreateTabs so the tabs
            // already exist.
            mScrollableTabsController.MoveFast(initial_tab_index == -1 ? UserManager.Instance.User.CurrentMenuIndex : initial_tab_index);
        } else {
            SystemUtility.Deactivate(mScrollableTabsController);
        }
	}

    /// <summary>
    /// Activates the title even in tabbed mode, where Initialize had hidden it.
    /// </summary>
    public void SetTitle(string title) {
        SystemUtility.Activate(mTitleText);
        mTitleText.text = title;
    }

    public void SetOnClickTabCallback(System.Action callback) {
        mScrollableTabsController.OnClickTabCallback = callback;
    }

    /// <summary>
    /// Increment and Decrement differ only in the sign passed to Move.
    /// </summary>
    public void IncrementTabIndex() {
        mScrollableTabsController.Move(+1, true);
    }

    public void DecrementTabIndex() {
        mScrollableTabsController.Move(-1, true);
    }

    private void CreateTabs()
    {
        SystemUtility.Activate(mScrollableTabsController);
        string[] tab_names = Define.UI.Menu.GetTabNames();
        ScrollableTabsController.IconData[] tab_icon_datas = Define.UI.Menu.GetTabIconDatas();
        // Tab names and icon data both come from Define.UI.Menu; the remaining two arguments are
        // passed as null.
        mScrollableTabsController.Initialize(
            tab_names,
            tab_icon_datas,
            null,
            null
        );
    }

    //========================================
    /// <summary>
    /// 閉じるのコールバック.
    /// </summary>
    //----------------------------------------
    public override void ClosedCallback() {

        // The index is saved only when tabs were shown, because otherwise the tab controller was
        // never initialized.
        if(true == mIsShowTab) {
            UserManager.Instance.User.SetMenuIndex(mScrollableTabsController.CurrentIndex);
        }
    }

}
