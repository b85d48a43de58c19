/*
 * Handles a charged sickle swing that cuts down a crop: crops that are not reapable at any stage,
 * and reapable ones that are not yet ripe. ExecuteAtCharging mows the crop and plays the grass
 * effect. It spends stamina and reports the charge to the owner only on a normal swing, then calls
 * the update callback with true. The charged, charging and end animation tables are rebuilt from
 * the held item on each request before the base class is asked for its result.
 */
using System;
using UnityEngine;

/// <summary>
/// 耕土の種を刈るコマンド。
/// </summary>
public class GroundMowCropCommand : AbstractChargeCommand
{
	// メンバ --------------------------------
	private GroundModel mGround;
	/// <summary>
	/// Called with true after every successful mow.
	/// </summary>
	private Action<bool> mUpdatedCallback;

	// プロパティ ----------------------------

	// メソッド ------------------------------
	public GroundMowCropCommand( GroundModel ground, Action<bool> updated_callback, Action<GroundModel, int, Type> executed_charge_command_callback )
	{
		mGround = ground;
		mUpdatedCallback = updated_callback;
		// Field declared in the base class; passes the tile, charge level and this command's type
		// back to the owner.
		mExecutedChargeCommandCallback = executed_charge_command_callback;
	}

	protected override bool ExecuteAtCharging( int charge_num, bool is_executing_at_once, out ResponseModel response )
	{
		response = null;

		if ( IsValid() ) {
			// Built ahead of MowCrop, so the name comes from the crop as it was before mowing.
			response = new ResponseModel( String.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5008_0001 ),
														 mGround.Crop.Name ) ); // {0}を刈りました
            // The item ID shown with the message is the held tool's, not the crop's.
            response.SetItemId(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand());
			mGround.MowCrop();
			PlayEffect();

			// スタミナを消費させる
			if ( !is_executing_at_once ) {
				// When is_executing_at_once is true no stamina is spent; a normal swing pays for
				// charge_num.
				SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool( charge_num );
			}

			// Charge level 0 is never reported, and neither is any swing executed at once; e.g. a
			// normal charge-2 swing passes (mGround, 2, typeof(GroundMowCropCommand)).
			if ( !is_executing_at_once && charge_num > 0 ) {
				mExecutedChargeCommandCallback( mGround, charge_num, typeof( GroundMowCropCommand ) );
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
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5008_0000 ); // 刈る
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		mChargedActions.Clear();
		// Swing animations keyed 0 to 3, one per charge level, rebuilt on each call so they use
		// the item currently in hand.
		mChargedActions.Add( 0, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand())
		});
		mChargedActions.Add( 1, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand())
		});
		mChargedActions.Add( 2, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand())
		});
		mChargedActions.Add( 3, new ActionModel[] {
			new ActionModel(Define.Action.Id.Sickle03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand())
		});

		return base.GetActions();
	}

	public override ActionModel GetChargingAction()
	{
		mChargingActions.Clear();
		mChargingActions.Add( 0, new ActionModel(Define.Action.Id.SickleCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 1, new ActionModel(Define.Action.Id.SickleCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 2, new ActionModel(Define.Action.Id.SickleCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 3, new ActionModel(Define.Action.Id.SickleCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );

		return base.GetChargingAction();
	}

	public override ActionModel GetEndAction()
	{
		// End animations per charge level, rebuilt on each call like the other two tables.
		mEndActions.Clear();
		mEndActions.Add( 0, new ActionModel(Define.Action.Id.SickleEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mEndActions.Add( 1, new ActionModel(Define.Action.Id.SickleEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mEndActions.Add( 2, new ActionModel(Define.Action.Id.SickleEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mEndActions.Add( 3, new ActionModel(Define.Action.Id.SickleEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );

		return base.GetEndAction();
	}

	public override bool IsValid()
	{
		// 土地オブジェクトがない場合
		if ( mGround == null ) {
			return false;
		}

		// Requires a mowing item in hand and then a crop on the tile.
		if ( !Define.Item.IsMowingItem( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() ) ) {
			return false;
		}

		// 作物がない場合
		if ( !mGround.HasCrop ) {
			return false;
		}

		// A reapable crop can be mowed only while not yet harvestable, because once ripe it
		// belongs to GroundReapCropCommand; non-reapable crops can be mowed at any stage.
		if ( mGround.Crop.Master.CanReap ) {
			return !mGround.Crop.CanHarvest;	// 収穫できる状態なら不可
		}

		return true;
	}

	// プライベートメソッド ------------------
	private void PlayEffect()
	{
		if ( mGround == null ) {
			return;
		}

		// The grass break effect is placed at the tile once the factory supplies it; a null effect
		// is skipped.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create( (int)Define.Effect.Id.GrassBroken,
												  (EffectController effect) =>
												  {
													  if ( effect == null ) {
														  return;
													  }

													  effect.SetPosition( mGround.Position );
													  effect.Play();
												  },
												  false );
	}
}
