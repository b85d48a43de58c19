/// <summary>
/// Reports how much feed is stocked in the storage with the given id. The constructor builds an
/// ItemModel for that storage's feed item so its name can fill the message. Execute reads the stock
/// count from the user's farm data and picks either the empty-store text or a text that includes
/// the count. The command is always valid and Execute always returns true.
/// </summary>
public class CheckFeedStorageCommand : AbstractCommand
{
    // Const.

    // Public.

    // Private.
    private ItemModel mFeedItem = null;
    private int mId = -1;

    // Property.

    // Function.
    public CheckFeedStorageCommand(int id)
    {
        mId = id;
        mFeedItem = new ItemModel(Define.Animal.GetFeedItemId(id));
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;

        // レスポンスを設定
        string message = null;
        int count = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetFeedStockCount(mId);
        // Only exactly zero selects the empty text; every other count, negative included, uses the
        // text with the number.
        if (count == 0)
        {
            message = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5023_0001), mFeedItem.Name);
        }
        else
        {
            message = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5023_0002), mFeedItem.Name, count);
        }
        response = new ResponseModel(message, 100);

        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5023_0000);
    }

    public override int GetButton()
    {
        return 33;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Talk;
    }

    public override bool IsValid()
    {
        // いつでも出来る
        return true;
    }
}
