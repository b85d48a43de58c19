/// <summary>
/// Ground bait command on a FishingPointController, bound to the X button and the CustomAction farm
/// state. Execute acts only when the held item is ground bait. It reads the held item id first,
/// then spends one item from the hand. Only if that succeeds does it pass the id to GroundBait,
/// which sets the spot's bait level from the user's time and sends it to the farm data. The
/// response is always null.
/// </summary>
public class GroundBaitCommand : AbstractCommand
{
	FishingPointController mFishingPointController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="fishing_point"></param>
	public GroundBaitCommand( FishingPointController fishing_point )
	{
		mFishingPointController = fishing_point;
	}

	/// <summary>
	/// 集魚剤を使用する
	/// </summary>
	public override bool Execute( out ResponseModel response )
	{
		response = null;

		if ( IsValid() )
		{
			// 集魚剤使用
			int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();

			// 手に持っているアイテムを減らしてから使用する
			if ( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand( 1 ) )
			{
				mFishingPointController.GroundBait( item_id );
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// コマンド名取得
	/// </summary>
	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5044_0000 );
	}

	/// <summary>
	/// ボタン取得
	/// </summary>
	public override int GetButton()
	{
		// Xボタン
		return ( int )Define.VirtualController.ButtonType.X;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}

	public override bool IsValid()
	{
		return Define.Item.IsGroundBait( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() );
	}
}
