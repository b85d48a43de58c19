/*
 * Harvests a ripe crop that is not reapable by picking it into the inventory in one step,
 * recording it in the crop picture book, clearing it from the ground and notifying the owner.
 * CanExecute checks inventory room up front, and Execute checks again through TryAddItem,
 * returning false with no response when the crop does not fit.
 */
using System;
using UnityEngine;


/// <summary>
/// 耕土作物を収穫するコマンド。
/// </summary>
public class GroundHarvestCropCommand : AbstractCommand
{
	// メンバ --------------------------------
	private GroundModel mGround;
	private Action mHarvestedCallback;

	// プロパティ ----------------------------

	// メソッド ------------------------------
	public GroundHarvestCropCommand( GroundModel ground, Action harvested_callback )
	{
		mGround = ground;
		mHarvestedCallback = harvested_callback;
	}

	public override bool Execute( out ResponseModel response )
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

			// Message and item ID come from the crop's data, read before HarvestCrop runs.
			response = new ResponseModel( String.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5006_0001 ),
														 mGround.Crop.Name ) ); // {0}を集めた！
            response.SetItemId(mGround.Crop.Master.ItemId);
			mGround.HarvestCrop();

			if ( mHarvestedCallback != null ) {
				mHarvestedCallback();
			}

			return true;
		}

		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5006_0000 );
	}

	public override int GetButton()
	{
		return 13;
	}

	public override ActionModel[] GetActions()
	{
		// Gather then BagIn, both carrying the crop's item on the bag node.
		return new ActionModel[]{
			new ActionModel(Define.Action.Id.Gather, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
			new ActionModel(Define.Action.Id.BagIn, mGround.Crop.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
		};
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Action;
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

		// Only ripe crops whose master has CanReap false; ripe reapable crops go through
		// GroundReapCropCommand instead.
		return mGround.HasCrop && mGround.Crop.CanHarvest && !mGround.Crop.Master.CanReap;
	}

	public override bool CanExecute()
	{
		// 土地オブジェクトがない場合
		if ( mGround == null ) {
			return false;
		}
		
		// Checks room for the crop's item at its quality before Execute tries the add.
		return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem( mGround.Crop.Master.ItemId , mGround.Crop.Quality);
	}
}
