/*
 * Handles a charged sickle swing that clears a weedy tile by flattening it, reusing the sickle
 * animation tables and message template of the crop mowing command. ExecuteAtCharging flattens the
 * ground and spends stamina unless executing at once. It plays the grass effect and names the weed
 * from the item master. It reports charged normal swings to the owner and then calls the
 * change-type callback, which takes no arguments.
 */
using System;
using UnityEngine;


/// <summary>
/// 耕土の雑草を刈るコマンド。
/// </summary>
public class GroundMowWeedCommand : AbstractChargeCommand
{
	// メンバ --------------------------------
	private GroundModel mGround;
	/// <summary>
	/// Invoked after each successful clear, after the charged-command report.
	/// </summary>
	private Action mChangeTypeCallback;

	// プロパティ ----------------------------

	// メソッド ------------------------------
	public GroundMowWeedCommand( GroundModel ground, Action change_type_callback, Action<GroundModel, int, Type> executed_charge_command_callback )
	{
		mGround = ground;
		mChangeTypeCallback = change_type_callback;
		// Field declared in the base class; receives the tile, charge level and
		// typeof(GroundMowWeedCommand) for charged swings.
		mExecutedChargeCommandCallback = executed_charge_command_callback;
	}

	protected override bool ExecuteAtCharging( int charge_num, bool is_executing_at_once, out ResponseModel response )
	{
		response = null;

		if ( IsValid() ) {
			// Flattening runs first; nothing below reads the tile's weed state, since the message
			// comes from the weed item master.
			mGround.Flatten();

			// スタミナを消費させる
			if ( !is_executing_at_once ) {
				// Skipped when executing at once, so only a normal swing costs stamina for
				// charge_num.
				SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool( charge_num );
			}

			PlayEffect();

			// The weed's display name comes from the ID_WEED item entry and fills the same
			// cut-message template the crop mowing command uses.
			ItemMasterModel weed = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem( Define.Item.ID_WEED );
			response = new ResponseModel( String.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5008_0001 ),
										  				 SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( weed.NameId ) ) ); // {0}を刈りました
            // The item ID shown with the message is the held tool's.
            response.SetItemId(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand());


			// Charge level 0 is never reported; a normal charge-3 swing passes (mGround, 3,
			// typeof(GroundMowWeedCommand)).
			if ( !is_executing_at_once  && charge_num > 0) {
				mExecutedChargeCommandCallback( mGround, charge_num, typeof( GroundMowWeedCommand ) );
			}

			if ( mChangeTypeCallback != null ) {
				mChangeTypeCallback();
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
		// Swing animations keyed 0 to 3, one per charge level, rebuilt on each call so they use
		// the item currently in hand.
		mChargedActions.Clear();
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
		// Charging animations, rebuilt per call with the same four keys.
		mChargingActions.Clear();
		mChargingActions.Add( 0, new ActionModel(Define.Action.Id.SickleCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 1, new ActionModel(Define.Action.Id.SickleCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 2, new ActionModel(Define.Action.Id.SickleCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );
		mChargingActions.Add( 3, new ActionModel(Define.Action.Id.SickleCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) );

		return base.GetChargingAction();
	}

	public override ActionModel GetEndAction()
	{
		// End animations per charge level, also rebuilt on each call.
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

		if ( !Define.Item.IsMowingItem( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() ) ) {
			return false;
		}

		// Valid only on Weedy tiles with a mowing item in hand; there is no CanExecute override
		// because nothing is added to the inventory.
		return mGround.Type == Define.Ground.TypeEnum.Weedy;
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
