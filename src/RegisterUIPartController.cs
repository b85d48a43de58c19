/*
 * Shows a ledger screen with five tabs, a scrolling table of item rows, and totals for income,
 * cost and assets, plus a character icon and message picked from the asset total. Initialize sets
 * the labels, hooks each tab's click to OnTabClickAction, gives the table its row callbacks, and
 * then loads tab 0. Every tab change goes through SetDataFunction. It rebuilds mListRegisterInfo
 * from the user's register list, reads the cost from a dictionary keyed by year and season,
 * updates the totals, and resets the table. The row callbacks then read mListRegisterInfo by row
 * index, so Initialize must run before any other method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RegisterUIPartController : UIPartController
{
    //---------------------------------------------
    // Defines.
    //---------------------------------------------
    // Dorame生成ID
    private static readonly int DORAEMON_SPRITE_ID_0 = 201100010;
    /// <summary>
    /// CheckTotalCharacterIcon picks one of these five IDs by asset band: 1 for -40000 or less, 2
    /// up to -20000, 0 for the middle band, 3 from 50000, and 4 from 100000.
    /// </summary>
    private static readonly int DORAEMON_SPRITE_ID_1 = 201100011;
    private static readonly int DORAEMON_SPRITE_ID_2 = 201100012;
    private static readonly int DORAEMON_SPRITE_ID_3 = 201100013;
    private static readonly int DORAEMON_SPRITE_ID_4 = 201100014;
    
    // タブ画像生成ID
    private static readonly int TAB_TOTAL_SPRITE_ID = 201110010;
    /// <summary>
    /// SetText passes these to SetIcon together with the shared Define.Sprite.TAB_ATLAS_ID.
    /// </summary>
    private static readonly int TAB_SPRING_SPRITE_ID = 201110020;
    private static readonly int TAB_SUMMUER_SPRITE_ID = 201110030;
    private static readonly int TAB_AUTUMN_SPRITE_ID = 201110040;
    private static readonly int TAB_WINTER_SPRITE_ID = 201110050;
    
    //---------------------------------------------
    // SerializeFields.
    //---------------------------------------------
    [SerializeField] private Define.Sound.SEEnum mChangeTabSE;
    /// <summary>
    /// Read-only access for the owner of this part; nothing in this class plays it.
    /// </summary>
    public Define.Sound.SEEnum ChangeTabSE { get { return mChangeTabSE; } }

    // コントローラ
    [SerializeField] private TabController[] mArrayController = new TabController[5];
    /// <summary>
    /// These named tabs only get their label and icon in SetText. Selection and clicks go through
    /// mArrayController, whose order must match the switch in SetDataFunction: 0 for all years,
    /// then 1 to 4 for spring, summer, autumn and winter.
    /// </summary>
    [SerializeField] private TabController mTabTotal;
    [SerializeField] private TabController mTabSpring;
    [SerializeField] private TabController mTabSummer;
    [SerializeField] private TabController mTabAutumn;
    [SerializeField] private TabController mTasWinter;

    // テキスト
    [SerializeField] private Text mTextHeaderItemName;
    [SerializeField] private Text mTextHeaderItemNum;
    [SerializeField] private Text mTextHeaderItemPrice;
    [SerializeField] private Text mTextIncomeName;
    [SerializeField] private Text mTextIncomeNum;
    [SerializeField] private Text mTextCostName;
    [SerializeField] private Text mTextCostNum;
    [SerializeField] private Text mTextTotalName;
    [SerializeField] private Text mTextTotalNum;
    
    // イメージ
    [SerializeField] private Image mImageCharacterIcon;

    // キャラクターメッセージ
    [SerializeField] private Text mTextCharacterTalk;
    
    // リスト
    [SerializeField] private UITableViewController mUITableViewController;
    /// <summary>
    /// Holds each panel built by CreateRegisterCallBack; panels refreshed through
    /// UpdateRegisterCallBack are not added again.
    /// </summary>
    private List<RegisterPanelUIPartController> mListRegisterPanel = new List<RegisterPanelUIPartController>();
    /// <summary>
    /// Rows for the open tab, replaced on each SetDataFunction call; the table callbacks index into
    /// it, and its Count is what the table is given.
    /// </summary>
    private List<RegisterModel.ValueInfoDesc> mListRegisterInfo = new List<RegisterModel.ValueInfoDesc>();
    /// <summary>
    /// Row cursor passed by ref to the table's scroll methods, which may write a different value
    /// back.
    /// </summary>
    private int mCurrentIndex = 0;

    // 今開いてるタブインデックス
    private int mCurrentTabIndex = 0;

    // 合計消費金額
    private int mTotalCostNum;

    //タブをクリックした時に行いたいCallback.
    public System.Action OnTabClickCallback = null;

    //---------------------------------------------
    // Functions.
    //---------------------------------------------
    // 初期化処理
    public void Initialize()
    {
        // All five inherited flags named for submit and cursor sounds are set to true; the table's
        // scroll sound is set separately from mCursorCommonSE below.
        mIsSubmitSeOff = true;
        mIsCursorDownSeOff = true;
        mIsCursorUpSeOff = true;
        mIsCursorLeftSeOff = true;
        mIsCursorRightSeOff = true;

        // 位置初期化
        mCurrentIndex = 0;

        // タブインデックス初期化
        mCurrentTabIndex = 0;

        // テキスト設定
        SetText();

        // タブ初期化処理
        SetupTabs();

        // リストセットアップ
        mUITableViewController.Initialize();
        // Labels and tab callbacks are in place first. SetDataFunction comes last because it calls
        // SetData on the table, which must already hold the create and update callbacks passed
        // here.
        mUITableViewController.ScrollSE = (int)mCursorCommonSE;
        mUITableViewController.Setup(CreateRegisterCallBack, UpdateRegisterCallBack);

        // 年間データ取得
        SetDataFunction(mCurrentTabIndex);
    }

    // 上ボタンを押した時のアクション.
    public override void MoveUpAction()
    {
        // 動作中は何もできないように.
        if (mUITableViewController.IsMoving())
        {
            // While the table is scrolling, input is ignored so mCurrentIndex does not move ahead
            // of the animation.
            return;
        }

        // The index is changed before the call because ScrollBack takes it by ref and may adjust
        // it, for example at the edge of the list.
        --mCurrentIndex;
        mUITableViewController.ScrollBack(ref mCurrentIndex, false);
    }

    // 下ボタンを押した時のアクション.
    public override void MoveDownAction()
    {
        // 動作中は何もできないように.
        if (mUITableViewController.IsMoving())
        {
            return;
        }

        // Same pattern as MoveUpAction, scrolling forward instead.
        ++mCurrentIndex;
        mUITableViewController.ScrollFront(ref mCurrentIndex, false);
    }

    // 右ボタンを押した時のアクション
    public void IncrementTabIndex()
    {
        // Wraps to the first tab: with five tabs, 4 + 1 = 5 becomes 0.
        int index = mCurrentTabIndex + 1;
        if (index >= mArrayController.Length)
        {
            index = 0;
        }

        // The old tab is turned off before mCurrentTabIndex moves. Unlike a click, this path does
        // not call OnTabClickCallback.
        mArrayController[mCurrentTabIndex].SetActivate(false);
        mArrayController[index].SetActivate(true);
        mCurrentTabIndex = index;

        SetDataFunction(index);
    }

    // 左ボタンを押した時のアクション
    public void DecrementTabIndex()
    {
        // Wraps to the last tab: from 0, -1 becomes Length - 1, which is 4 with five tabs.
        int index = mCurrentTabIndex - 1;
        if (index < 0)
        {
            index = mArrayController.Length - 1;
        }

        mArrayController[mCurrentTabIndex].SetActivate(false);
        mArrayController[index].SetActivate(true);
        mCurrentTabIndex = index;

        SetDataFunction(index);
    }

    // 登録パネルの生成時のCall back.
    private void CreateRegisterCallBack(int index, GameObject create_obj)
    {
        // 通常更新を流す.
        RegisterPanelUIPartController controller = create_obj.GetComponent<RegisterPanelUIPartController>();
        // The icon and name come from the item master through ItemModel; the count and price come
        // from the row itself.
        ItemModel item_model = new ItemModel(mListRegisterInfo[index].mItemId);
        controller.SetItemIcon(item_model.Master.Id, item_model.Master.AtlasId);
        controller.SetName(item_model.Name);
        controller.SetNum(mListRegisterInfo[index].mItemNum);
        controller.SetPrice(mListRegisterInfo[index].mValue);
        mListRegisterPanel.Add(controller);
    }

    // 登録パネルの更新時のCall back.
    private void UpdateRegisterCallBack(int index, GameObject update_obj)
    {
        // 登録パネルの取得.
        RegisterPanelUIPartController controller = update_obj.GetComponent<RegisterPanelUIPartController>();

        // 更新処理.
        ItemModel item_model = new ItemModel(mListRegisterInfo[index].mItemId);
        // Same filling as CreateRegisterCallBack, but the panel is not added to
        // mListRegisterPanel.
        controller.SetItemIcon(item_model.Master.Id, item_model.Master.AtlasId);
        controller.SetName(item_model.Name);
        controller.SetNum(mListRegisterInfo[index].mItemNum);
        controller.SetPrice(mListRegisterInfo[index].mValue);
    }

    // タブ処理丸々.
    private void SetupTabs()
    {
        for (int i = 0; i < mArrayController.Length; ++i)
        {
            // コントローラタブクリック時の処理
            int index = i;
            // The lambda captures the local copy rather than i. In C#, all lambdas would share the
            // loop variable and see its final value, 5, which is past the last tab.
            mArrayController[i].OnClickAction = () => {
                OnTabClickAction(index);
            };
        }
    }

    // タブのクリック時の動作.
    private void OnTabClickAction(int tab_index)
    {
        // 選択中のタブを非選択中へ.
        mArrayController[mCurrentTabIndex].SetActivate(false);

        // タブインデックス更新
        mCurrentTabIndex = tab_index;

        // 選択したタブを選択中に.
        mArrayController[mCurrentTabIndex].SetActivate(true);

        // 数値取得
        SetDataFunction(mCurrentTabIndex);

        // コールがあるときに流す.
        if( OnTabClickCallback != null ){
            // Runs only after a click and after the data has refreshed; IncrementTabIndex and
            // DecrementTabIndex do not run it.
            OnTabClickCallback();
        }
    }

    // 数値設定
    private void SetDataFunction(int index)
    {
        // リストの取得.
        List<RegisterModel.ValueInfoDesc> list_register = SingletonMonoBehaviour<UserManager>.Instance.User.Register.ListRegister;

        // リストを初期化.
        mListRegisterInfo.Clear();

        // 総関数リストを取得.
        Dictionary<RegisterModel.MultiKeyTotalExpendditure, int> dictionary_total_cost = SingletonMonoBehaviour<UserManager>.Instance.User.Register.DictionaryTotalExpendditure;

        // Tab 0 lists rows from every year with the cost summed up to the current year; tabs 1 to
        // 4 use only the current year's season. Any other index leaves the list empty and
        // mTotalCostNum unchanged.
        switch (index)
        {
            // 全年間データ取得
            case 0:
                // GetList returns a new list, so this assignment replaces mListRegisterInfo
                // instead of filling the cleared one.
                mListRegisterInfo = GetList(list_register);
                mTotalCostNum = GetCost(dictionary_total_cost, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year);
                break;
            // 春季データ取得
            case 1:
                // Season tabs filter both the rows and the cost by the current year, so earlier
                // years' seasons never appear here.
                mListRegisterInfo = GetList(list_register, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Spring);
                mTotalCostNum = GetCost(dictionary_total_cost, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Spring);
                break;
            // 夏季データ取得
            case 2:
                mListRegisterInfo = GetList(list_register, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Summer);
                mTotalCostNum = GetCost(dictionary_total_cost, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Summer);
                break;
            // 秋季データ取得
            case 3:
                mListRegisterInfo = GetList(list_register, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Autumn);
                mTotalCostNum = GetCost(dictionary_total_cost, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Autumn);
                break;
            // 冬季データ取得
            case 4:
                mListRegisterInfo = GetList(list_register, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Winter);
                mTotalCostNum = GetCost(dictionary_total_cost, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year, Define.Time.SeasonEnum.Winter);
                break;
        }

        // 数値の取得.
        SetTextNum();

        // テーブルビュー設定
        mUITableViewController.SetData(mListRegisterInfo.Count, 0);
    }

    // 各リストの取得.
    private List<RegisterModel.ValueInfoDesc> GetList(List<RegisterModel.ValueInfoDesc> list_register, int year = -1, Define.Time.SeasonEnum season = Define.Time.SeasonEnum.None)
    {
        // A row is kept only if it matches year, when year is not -1, and season, when season is
        // not None; with both defaults every row is kept.
        List<RegisterModel.ValueInfoDesc> out_list = new List<RegisterModel.ValueInfoDesc>();
        for (int i = 0; i < list_register.Count; ++i)
        {
            // -1で更に年で分類する場合
            if (year != -1)
            {
                if (year != list_register[i].mYears)
                {
                    continue;
                }
            }

            //  Seasonが指定されていたら.
            if (season != Define.Time.SeasonEnum.None)
            {
                // 一致しない時は常にスキップ.
                if (season != list_register[i].mSeason)
                {
                    continue;
                }
            }

            // データの入れ替え.
            RegisterModel.ValueInfoDesc value_info_desc = list_register[i];
            // 所持金がおかしい場合は修正する.
            value_info_desc.CorrectExcess();
            // CorrectExcess is applied to each kept row before it is added.
            out_list.Add(value_info_desc);
        }
        
        // 重複した場合の調整.
        if( season == Define.Time.SeasonEnum.None ){
            // Only the unfiltered-season list merges rows that share an item ID, so the same item
            // from several seasons or years becomes one row; season tabs keep rows as stored.
            out_list = DoubleCheck(out_list);
        }

        return out_list;
    }

    // 消費金額の取得.
    int GetCost(Dictionary<RegisterModel.MultiKeyTotalExpendditure, int> dictionary_total_cost, int year, Define.Time.SeasonEnum season = Define.Time.SeasonEnum.None)
    {
        int cost = 0;

        RegisterModel.MultiKeyTotalExpendditure multi_key_total_expenditure;
        multi_key_total_expenditure = new RegisterModel.MultiKeyTotalExpendditure();
        multi_key_total_expenditure.mYears = year;
        multi_key_total_expenditure.mSeason = season;

        // 年間の場合.
        if( season == Define.Time.SeasonEnum.None ){
            // Sums every year from 1 to year and the season values 0 to 3, with 0 passed as the
            // fallback for missing keys. For example, year 2 looks up eight keys. The loop stops
            // and returns MAX_MONEY_FOR_REGISTER as soon as the running total reaches it.
            for (int i = 1; i <= year; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    multi_key_total_expenditure.mYears = i;
                    multi_key_total_expenditure.mSeason = (Define.Time.SeasonEnum)j;
                    cost += SystemUtility.GetValue(dictionary_total_cost, multi_key_total_expenditure, 0);

                    if (cost >= Define.Character.Player.MAX_MONEY_FOR_REGISTER)
                    {
                        return Define.Character.Player.MAX_MONEY_FOR_REGISTER;
                    }
                }
            }
        }
        // 月間の場合.
        else{
            // キーが登録されている場合.
            if( dictionary_total_cost.ContainsKey( multi_key_total_expenditure ) ){
                // A single season returns the stored value as is, with no cap; a missing key falls
                // through to 0.
                return dictionary_total_cost[multi_key_total_expenditure];
            }
        }

        // For the yearly case this is the uncapped sum; a year below 1 gives 0.
        return cost;
    }

    // テキスト
    void SetText()
    {
        // The tab labels come from the text master; the field mTasWinter holds the winter tab.
        mTabTotal.SetText        (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1500_0000));
        mTabSpring.SetText       (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0005));
        mTabSummer.SetText       (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0006));
        mTabAutumn.SetText       (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0007));
        mTasWinter.SetText       (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0008));
        
        mTabTotal.SetIcon        (Define.Sprite.TAB_ATLAS_ID, TAB_TOTAL_SPRITE_ID);
        mTabSpring.SetIcon       (Define.Sprite.TAB_ATLAS_ID, TAB_SPRING_SPRITE_ID);
        mTabSummer.SetIcon       (Define.Sprite.TAB_ATLAS_ID, TAB_SUMMUER_SPRITE_ID);
        mTabAutumn.SetIcon       (Define.Sprite.TAB_ATLAS_ID, TAB_AUTUMN_SPRITE_ID);
        mTasWinter.SetIcon       (Define.Sprite.TAB_ATLAS_ID, TAB_WINTER_SPRITE_ID);
        
        mTextHeaderItemName.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1500_0001);
        mTextHeaderItemNum.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1500_0002);
        mTextHeaderItemPrice.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1500_0003);
        mTextIncomeName.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1500_0004);
        mTextCostName.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1500_0005);
        mTextTotalName.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1500_0006);
        // This starting message uses the same text ID as the lowest asset band; SetTextNum
        // overwrites it when data loads.
        mTextCharacterTalk.text =SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1501_0000);
    }

    // 数値の取得.
    void SetTextNum()
    {
        // 所持金の取得.
        int total_income = CheckTotalIncomeNum();
        // 消費金額.
        int total_cost = mTotalCostNum;
        // 資産.
        int total_asset = CheckTotalAsset(total_income, total_cost);

        // Income and the yearly cost are capped at MAX_MONEY_FOR_REGISTER; the asset total is
        // their plain difference and can be negative.
        mTextIncomeNum.text = total_income.ToString();
        mTextCostNum.text = total_cost.ToString();
        mTextTotalNum.text = total_asset.ToString();
        mTextCharacterTalk.text = CheckTotalCharacterTalk(total_asset);

        // キャラアイコンの設定.
        int icon_id = CheckTotalCharacterIcon(total_asset);
        // The sprite is set inside the callback, which may run after this method returns.
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, icon_id, sprite =>
        {
            mImageCharacterIcon.sprite = sprite;
        });
    }

    // 所持金数値の取得.
    int CheckTotalIncomeNum()
    {
        // 個数の取得.
        int total_income = 0;
        // Returns the cap as soon as the running sum reaches MAX_MONEY_FOR_REGISTER, so later rows
        // are not added.
        for (int i = 0; i < mListRegisterInfo.Count; ++i)
        {
            total_income += mListRegisterInfo[i].mValue;
            if (total_income >= Define.Character.Player.MAX_MONEY_FOR_REGISTER)
            {
                return Define.Character.Player.MAX_MONEY_FOR_REGISTER;
            }
        }

        return total_income;
    }

    // 資産の取得処理.
    int CheckTotalAsset(int total_income, int total_cost)
    {
        // 資産 = 所持金 - 消費金額
        int total_asset = total_income - total_cost;
        // There is no clamping: income 30000 and cost 50000 gives -20000, which falls in the
        // second talk and icon band.
        return total_asset;
    }
    
    // 資産数による記昨日メッセージの取得処理.
    string CheckTotalCharacterTalk(int total_asset)
    {
        // The five ranges cover every int: -40000 or less, up to -20000, below 50000, below
        // 100000, and from 100000. So the trailing return of null is not reached.
        if (total_asset <= -40000)
        {
            return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1501_0000);
        }
        else if (total_asset <= -20000 && total_asset > -40000)
        {
            return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1501_0001);
        }
        else if (total_asset < 50000 && total_asset > -20000)
        {
            return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1501_0002);
        }
        else if (total_asset < 100000 && total_asset >= 50000)
        {
            return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1501_0003);
        }
        else if (total_asset >= 100000)
        {
            return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1501_0004);
        }

        return null;
    }
    
    // 資産数によるキャラIcon
    int CheckTotalCharacterIcon(int total_asset)
    {
        // ギャグ漫画のリアクション.
        if (total_asset <= -40000)
        {
            // The thresholds match CheckTotalCharacterTalk exactly, so the icon and the message
            // always come from the same band.
            return DORAEMON_SPRITE_ID_1;
        }
        // 悩む.
        else if (total_asset <= -20000 && total_asset > -40000)
        {
            return DORAEMON_SPRITE_ID_2;
        }
        // 普通.
        else if (total_asset < 50000 && total_asset > -20000)
        {
            return DORAEMON_SPRITE_ID_0;
        }
        // 喜ぶ.
        else if (total_asset < 100000 && total_asset >= 50000)
        {
            return DORAEMON_SPRITE_ID_3;
        }
        // 凄く喜ぶ.
        else if (total_asset >= 100000)
        {
            return DORAEMON_SPRITE_ID_4;
        }

        return -1;
    }

    // ダブってバグが起きないように.
    private List<RegisterModel.ValueInfoDesc> DoubleCheck(List<RegisterModel.ValueInfoDesc> list)
    {
        // Both loops count down and re-read list.Count, so removals shrink the bounds as the loops
        // run.
        for( int i = list.Count - 1; i >= 0; --i ){
            for( int j = list.Count - 1; j >= 0; --j ){
                // 同じ位置の場合は無視.
                if( i == j ) { continue; }
                // アイテムIDが一致しない場合は無視.
                if( list[i].mItemId != list[j].mItemId ) { continue; }

                // 数値を増やす.
                RegisterModel.ValueInfoDesc tmp = list[i];
                // Rows with the same item ID merge: the count and value of list[j] are added into
                // list[i], and CorrectExcess is applied to the result.
                tmp.mItemNum += list[j].mItemNum;
                tmp.mValue += list[j].mValue;

                // 所持金がおかしい場合は修正する.
                tmp.CorrectExcess();

                // データを上書きしつつ削除しておく.
                list[i] = tmp;
                // After writing back the merged row, the absorbed row is removed.
                list.RemoveAt( j );

                // 位置を調整.
                --i;
            }
        }

        return list;
    }
    
}
