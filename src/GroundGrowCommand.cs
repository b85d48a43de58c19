/*
 * Spends one of the held grow item on a crop that is neither ripe nor withered and advances it one
 * growth step, shown as a chain of camera, animation and gadget-UI responses. Execute checks
 * IsValid, builds the chain, then takes the item from the hand. The crop only grows later, when
 * the charge step of the chain finishes: GrowCrop then runs and calls the owner back with false.
 */
using System;
using UnityEngine;


/// <summary>
/// 耕土作物を成長させるコマンド。
/// </summary>
public class GroundGrowCommand : AbstractCommand
{
	// メンバ --------------------------------
	private GroundModel mGround;
	private Action<bool> mUpdatedCallback;

	// プロパティ ----------------------------

	// メソッド ------------------------------
	public GroundGrowCommand( GroundModel ground, Action<bool> updated_callback )
	{
		mGround = ground;
		mUpdatedCallback = updated_callback;
	}

	/// <summary>
	/// The chain is built before the item is reduced, so when the reduction fails Execute returns
	/// false while the out parameter still holds the chain.
	/// </summary>
	public override bool Execute( out ResponseModel response )
	{
		response = null;
		if ( IsValid() ) {
			response = CreateShowingGadgetResponse();

			if ( !SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand( 1 ) ) {
				return false;
			}

			return true;
		}

		return false;
	}

	public override string GetCommandName()
	{
		return String.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5041_0000 ),
							  SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand() ); // 育てる

	}

	public override int GetButton()
	{
		return 12;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}

	public override bool IsValid()
	{
		// 土地オブジェクトがない場合
		if ( mGround == null ) {
			return false;
		}

		int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();
		// The held item must be exactly ID_AFTER_GUN_GUN; any other item makes the command invalid
		// even when the crop could still grow.
		return mGround.HasCrop && !mGround.Crop.CanHarvest && 
			   ( item_id == Define.Item.ID_AFTER_GUN_GUN ) &&
			   !mGround.Crop.IsWithered;
	}
	// プライベートメソッド ------------------
	private ResponseModel CreateShowingGadgetResponse()
	{
		ResponseModel root = new ResponseModel(null, 100);
		root.FinishedCallback += () =>
		{
			DelaySoundPlayer.PlayOneShotSE( 7100802, 0.45f );
		};

		ResponseModel start = new ResponseModel(null, 100);
		// Opposite of the camera's view with y zeroed, so the shown item faces the camera along
		// the horizontal plane without tilting.
		Vector3 dir		= -Camera.main.transform.forward;
		dir.y			= 0f;
		start.SetAction( new ActionModel( Define.Action.Id.ShowStart, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), true, dir, UnitNodeHolder.TypeEnum.Bag_Item_loc ) );
		start.ZoomInCamera();

		GadgetGetUIController.Argument gadget_arg = new GadgetGetUIController.Argument( new int[]{ SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() },
																						SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand() );
		ResponseModel get_ui	= new ResponseModel( 100, Define.UI.TypeEnum.GadgetGet, gadget_arg );
		get_ui.SetAction( new ActionModel( Define.Action.Id.ShowIdle, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), true, dir, UnitNodeHolder.TypeEnum.Bag_Item_loc ), true );

		ResponseModel charge	= new ResponseModel(null, 100);
		charge.SetAction( new ActionModel( Define.Action.Id.Seed00 ) );

		ResponseModel end		= new ResponseModel(null, 100);
		end.SetAction( new ActionModel( Define.Action.Id.Idle ), true );
		end.ZoomOutCamera();

		// 作物を成長させる
		charge.FinishedCallback += GrowCrop;

		// リストアイテム登録
		root.AddNextResponse( start );
		// Order is root, start, get_ui, charge, end; GrowCrop hangs off charge, so growth lands
		// after the gadget UI and before the idle pose and zoom-out.
		start.AddNextResponse( get_ui );
		get_ui.AddNextResponse( charge );
		charge.AddNextResponse( end );

		return root;
	}

	private void GrowCrop()
	{
		// Relies on a crop still being present, as IsValid required when Execute ran.
		mGround.Crop.GrowStep();

		if ( mUpdatedCallback != null ) {
			mUpdatedCallback( false );
		}
	}
}
