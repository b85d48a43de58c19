/*
 * Handles a charged sickle swing that reaps a ripe, reapable crop into the inventory.
 * ExecuteAtCharging first adds the crop at its quality and updates the picture book, returning
 * false with no response if the inventory refuses it. It then builds the message, harvests the
 * ground, spends stamina and reports the charge unless executing at once, and calls the update
 * callback with true. Each charge level's action list already holds the swing, end, gather and bag
 * animations, and unlike the mow commands GetEndAction is not overridden here.
 */
using System;
using UnityEngine;


/// <summary>
/// 耕土の作物を収穫するコマンド。
/// </summary>
public class GroundReapCropCommand : AbstractChargeCommand
{
	// メンバ --------------------------------
	private GroundModel mGround;
	/// <summary>
	/// Called with true after each successful reap.
	/// </summary>
	private Action<bool> mUpdatedCallback;

	// プロパティ ----------------------------

	// メソッド ------------------------------
	public GroundReapCropCommand( GroundModel ground, Action<bool> updated_callback, Action<GroundModel, int, Type> executed_charge_command_callback )
	{
		mGround = ground;
		mUpdatedCallback = updated_callback;
		// Field declared in the base class; receives the tile, charge level and
		// typeof(GroundReapCropCommand) for charged swings.
		mExecutedChargeCommandCallback = executed_charge_command_callback;
	}

	protected override bool ExecuteAtCharging( int charge_num, bool is_executing_at_once, out ResponseModel response )
	{
		response = null;

		if ( IsValid() ) {
            // インベントリに空きがない場合
			if ( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem( mGround.Crop.Master.ItemId, mGround.Crop.Quality ) ) {
				SingletonMonoBehaviour<UserManager>.Instance.User.CropPicturebookModel.GetItemInfoUpdate( mGround.Crop.Master.ItemId, mGround.Crop.Quality );
			}
			else {
				return false;
			}

			// Message and item ID use the crop's data, read before HarvestCrop runs.
			response = new ResponseModel( String.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5009_0001 ),
														 mGround.Crop.Name ) ); // {0}を集めた！
            response.SetItemId(mGround.Crop.Master.ItemId);
			mGround.HarvestCrop();

			// スタミナを消費させる
			if ( !is_executing_at_once ) {
				// No stamina is spent when executing at once; otherwise the cost follows
				// charge_num.
				SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool( charge_num );
			}

			// Charge 0 is never reported; e.g. a normal charge-1 swing passes (mGround, 1,
			// typeof(GroundReapCropCommand)).
			if ( !is_executing_at_once && charge_num > 0 ) {
				mExecutedChargeCommandCallback( mGround, charge_num, typeof( GroundReapCropCommand ) );
			}

			if ( mUpdatedCallback != null ) {
				mUpdatedCallback( true );
			}

			return true;
		}

		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5009_0000 ); // 刈り取る
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		mChargedActions.Clear();
		// Each charge level plays its swing and end animations with the held tool, then Gather and
		// BagIn with the crop item on the bag node, so the whole reap sequence lives in one list.
		mChargedActions.Add( 0, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.SickleEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.Gather, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
			new ActionModel(Define.Action.Id.BagIn, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		});
		mChargedActions.Add( 1, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.SickleEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.Gather, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
			new ActionModel(Define.Action.Id.BagIn, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		});
		mChargedActions.Add( 2, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.SickleEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.Gather, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
			new ActionModel(Define.Action.Id.BagIn, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		});
		mChargedActions.Add( 3, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.SickleEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()),
			new ActionModel(Define.Action.Id.Gather, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
			new ActionModel(Define.Action.Id.BagIn, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		});

		return base.GetActions();
	}

	public override ActionModel GetChargingAction()
	{
		// Charging animations keyed 0 to 3, rebuilt on each call with the item currently in hand.
		mChargingActions.Clear();
		mChargingActions.Add( 0, new ActionModel(Define.Action.Id.SickleCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 1, new ActionModel(Define.Action.Id.SickleCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 2, new ActionModel(Define.Action.Id.SickleCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 3, new ActionModel(Define.Action.Id.SickleCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );

		return base.GetChargingAction();
	}
	
	public override string GetWarningMessage()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0000 ); // インベントリが満杯のため、作物を集められません。
	}

	public override bool IsValid()
	{
		// 土地オブジェクトがない場合
		if ( mGround == null ) {
			return false;
		}

		if ( !Define.Item.IsMowingItem( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() ) ) {
			return false;
		}

		// Only ripe crops whose master marks them reapable, with a mowing item in hand; ripe
		// non-reapable crops are picked by GroundHarvestCropCommand.
		return mGround.HasCrop && mGround.Crop.CanHarvest && mGround.Crop.Master.CanReap;
	}

	public override bool CanExecute()
	{
		// Requires a non-null ground and room for the crop's item at its quality before the swing
		// starts.
		return mGround != null && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem( mGround.Crop.Master.ItemId , mGround.Crop.Quality
);
	}
}
