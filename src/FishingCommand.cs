/*
 * Fishing command offered by a FishingPointController, bound to the X button and to the Fishing
 * farm state. Execute only checks validity: it succeeds when the item in hand is a fishing item,
 * and it always sets the response to null. CanExecute separately requires free inventory space,
 * and GetWarningMessage supplies the narration text for that case.
 */
using System;

public class FishingCommand : AbstractCommand
{
	FishingPointController mFishingPointController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="fishing_point"></param>
	public FishingCommand( FishingPointController fishing_point )
	{
		mFishingPointController = fishing_point;
	}

	/// <summary>
	/// 釣り場の取得
	/// </summary>
	public FishingPointController FishingPoint
	{
		get { return mFishingPointController; }
	}

	/// <summary>
	/// 釣りを行います
	/// </summary>
	public override bool Execute( out ResponseModel response )
	{
		response = null;

		if ( IsValid() )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// コマンド名取得
	/// </summary>
	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5043_0000 );
	}

	/// <summary>
	/// ボタン取得
	/// </summary>
	public override int GetButton()
	{
		// Xボタン
		return ( int )Define.VirtualController.ButtonType.X;
	}

	/// <summary>
	/// Action取得
	/// </summary>
	public override ActionModel[] GetActions()
	{
		// A single action with Define.Action.Id.None carries the held item's id.
		return new ActionModel[] { new ActionModel( Define.Action.Id.None, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() ) };
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Fishing;
	}

	public override bool CanExecute()
	{
		// インベントリの空きがあるか？
		return !SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IsFull();
	}

	public override string GetWarningMessage()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0000 );
	}

	public override bool IsValid()
	{
		// Only the held item id is checked; the fishing point itself plays no part in validity.
		return Define.Item.IsFishingItem( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() );
	}
}
