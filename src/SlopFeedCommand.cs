/// <summary>
/// 餌寄せのコマンド.
/// </summary>
public class SlopFeedCommand : AbstractCommand
{
    /// <summary>エサ箱の種類.</summary>
    private int mId = -1;

    /// <summary>設備内のどのエサ箱か.</summary>
    private int mIndex = -1;

    /// <summary>エサ箱の種類ごとのエサのアイテムID.</summary>
    private int mFeedItemId = -1;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="feed_trough_id">エサ箱の種類</param>
    /// <param name="index">設備内のどのエサ箱か</param>
    public SlopFeedCommand(int feed_trough_id, int index)
    {
        mId = feed_trough_id;
        mIndex = index;
        // The feed item is fixed at construction from the trough kind, so IsValid and GetActions
        // compare against the same ID.
        mFeedItemId = Define.Animal.GetFeedItemId(mId);
    }

    /// <summary>
    /// 実行.
    /// </summary>
    /// <param name="response">レスポンス</param>
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        // One item is taken from the hand first, and the trough is filled only if that removal
        // succeeds. The response stays null on both paths.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1))
        {
            // The trough kind and the index together pick out one trough within the facility.
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SlopFeed(mId, mIndex);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 名称取得.
    /// </summary>
    /// <returns>名称</returns>
    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5025_0000);
    }

    /// <summary>
    /// ボタン取得.
    /// </summary>
    /// <returns>ボタン</returns>
    public override int GetButton()
    {
        return 31;
    }

    /// <summary>
    /// アクションモデルの配列取得.
    /// </summary>
    /// <returns>アクションモデルの配列</returns>
    public override ActionModel[] GetActions()
    {
        // Shows the trough's feed item at the bag item node with no animation (Action.Id.None).
        return new ActionModel[] { 
            new ActionModel(Define.Action.Id.None, mFeedItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc) 
        };
    }

    /// <summary>
    /// 状態遷移取得.
    /// </summary>
    /// <returns>状態遷移</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    /// <summary>
    /// 有効性の確認.
    /// </summary>
    /// <returns>有効な場合はtrue、それ以外はfalse</returns>
    public override bool IsValid()
    {
        // Valid only while the hand holds this trough's feed and the trough is not already filled.
        return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == mFeedItemId &&
            !SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetIsFeedTroughFilled(mId, mIndex);
    }
}
