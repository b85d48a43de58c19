/*
 * Handles a charged pickaxe strike on a deposit tile. Stamina is spent for the charge level, and
 * the held tool's power, or its upgraded version's while the grade-up liquid gadget is active,
 * decides whether the deposit can break and how much damage it takes. A break either turns the
 * map's hole tile into a hole or adds the deposit's ore to the inventory. The animation tables for
 * each charge level are refilled on every GetActions and GetChargingAction call.
 * GetAdditionalActions returns the BagIn action set by the last ExecuteAtCharging, which clears it
 * at its start.
 */
using System;
using UnityEngine;

/// <summary>
/// 土地を掘るコマンド。
/// </summary>
public class GroundMineCommand : AbstractChargeCommand
{
	// メンバ --------------------------------
	private GroundModel mGround;
	private Action mUpdatedCallback;
	/// <summary>
	/// Set only when ore is collected; reset to null at the start of each execution so a strike
	/// that yields no ore returns no extra actions.
	/// </summary>
	private ActionModel[] mAdditionalActions;

	// プロパティ ----------------------------

	// メソッド ------------------------------
	public GroundMineCommand( GroundModel ground, Action updated_callback )
	{
		mGround = ground;
		mUpdatedCallback = updated_callback;

	}

	protected override bool ExecuteAtCharging( int charge_num, bool is_executing_at_once, out ResponseModel response )
	{
		response = null;
		mAdditionalActions = null;

		if ( IsValid() ) {
			// Stamina is spent before the break check, so striking a deposit the tool is too weak
			// for still costs stamina for charge_num.
			SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool( charge_num );

			if ( !CanBreak() ) {
				response = new ResponseModel( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5007_0001 ) ); // 叩いてもびくともしない・・・
				return false;
			}

            // ダメージ量計算
			int damage = (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand().Tool.Power >= Define.Mine.MAX_POWER) ? Define.Mine.MAX_DAMAGE : charge_num * 2;
            // The damage just computed is MAX_DAMAGE for a tool at or above MAX_POWER, otherwise
            // twice the charge level, e.g. charge 3 gives 6; with the grade-up gadget active and
            // an upgraded ID found, the same rule is recomputed from the upgraded tool's power.
            if( SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_GRADEUP_LIQUID) != null ) {
                int grade_up_liquor_item = Define.Item.GetUsingGradeupLiquidItemID(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand().Id);
                if ( grade_up_liquor_item != -1 ) {
                    ItemModel item = new ItemModel(grade_up_liquor_item);
        			damage = (item.Tool.Power >= Define.Mine.MAX_POWER) ? Define.Mine.MAX_DAMAGE : charge_num * 2;
                }
            }

            // Charge level 0 gives 0 damage, so every strike deals at least 1.
            if( damage == 0 ) {
                damage = 1;
            }

            // ダメージを与える
			if ( !mGround.TryMine( damage ) ) {
				return true;
			}
			
			// While the good-luck gadget is active, any deposit other than the hole tile redraws
			// its ore from a fixed mine floor before OreItemId is read below.
			UsingGadgetModel usingGadget = SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_GOODLUCK_MOON); // グッドラックMOON掴み道具使用中
			if( mGround.Id != SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.HoleIndex && usingGadget != null ) {
				MineFloorMasterModel mineFloor = SingletonMonoBehaviour<MasterManager>.Instance.MineMaster.GetMineFloor(Define.Mine.GOOD_LUCK_MOON_MINE_FLOOR);
				mGround.ReLotteryOreItem( mineFloor );
			}
			PlayEffect( Define.Effect.Id.DepositBroken );

			// 破壊した鉱脈が穴の場合
			if ( mGround.Id == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.HoleIndex ) {
				mGround.MakeHole();
			}
			else if ( mGround.OreItemId != -1 ) {	// 鉱脈から鉱石を獲得した場合
				mAdditionalActions = new ActionModel[]{
					new ActionModel(Define.Action.Id.BagIn, mGround.OreItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
				};
				SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem( mGround.OreItemId, 1 );
				ItemMasterModel item_master = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem( mGround.OreItemId );
				// The message is built only when the item master has an entry for the ore;
				// otherwise response stays null even though the ore was added.
				if ( item_master != null ) {
                    string item_name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( item_master.NameId );
					response = new ResponseModel( string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5030_0001 ), item_name ) );
                    response.SetItemId(mGround.OreItemId);
                }
			}

			if ( mUpdatedCallback != null ) {
				mUpdatedCallback();
			}

			return true;
		}

		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5007_0000 ); // 叩く
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		// A tool too weak for this deposit gets only the single bounce animation, and the
		// charge-level table is left untouched.
		if ( !CanBreak() ) {
			return new ActionModel[]{
				new ActionModel(Define.Action.Id.PickelBound, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand())
			};
		}

		// Rebuilt on every call so each entry carries the item currently in hand; keys 0 to 3 hold
		// one swing per charge level, played on the right-hand node.
		mChargedActions.Clear();
		mChargedActions.Add( 0, new ActionModel[] {
			new ActionModel(Define.Action.Id.Pickel00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc)
		});
		mChargedActions.Add( 1, new ActionModel[] {
			new ActionModel(Define.Action.Id.Pickel01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc)
		});
		mChargedActions.Add( 2, new ActionModel[] {
			new ActionModel(Define.Action.Id.Pickel02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc)
		});
		mChargedActions.Add( 3, new ActionModel[] {
			new ActionModel(Define.Action.Id.Pickel03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc)
		});

		return base.GetActions();
	}

	public override ActionModel GetChargingAction()
	{
		// Charging animations get the same per-call rebuild, keyed 0 to 3.
		mChargingActions.Clear();
		mChargingActions.Add( 0, new ActionModel(Define.Action.Id.PickelCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc) );
		mChargingActions.Add( 1, new ActionModel(Define.Action.Id.PickelCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc) );
		mChargingActions.Add( 2, new ActionModel(Define.Action.Id.PickelCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc) );
		mChargingActions.Add( 3, new ActionModel(Define.Action.Id.PickelCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.R_Item_loc) );

		return base.GetChargingAction();
	}

	public override ActionModel[] GetAdditionalActions()
	{
		return mAdditionalActions;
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

		if ( !Define.Item.IsMiningItem( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() ) ) {
			return false;
		}

		// Valid only on deposit tiles and only with a mining item in hand.
		return mGround.IsDeposit;
	}

	public override bool CanExecute()
	{
		// Blocks the strike when the inventory is full, since a break may add ore.
		return !SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IsFull();
	}

	// プライベートメソッド ------------------
	private bool CanBreak()
	{
        // With the grade-up liquid gadget active and an upgraded ID for the held item, the
        // upgraded tool's power is compared with the deposit type's limit instead of the held
        // tool's power.
        if ( SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget( Define.Item.ID_GRADEUP_LIQUID ) != null ) {
            int grade_up_liquor_item = Define.Item.GetUsingGradeupLiquidItemID(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand().Id);
            if ( grade_up_liquor_item != -1 ) {
                ItemModel item = new ItemModel(grade_up_liquor_item);
                return (item.Tool.Power >= Define.Ground.GetDepositPowerLimit(mGround.Type));
            }
		}
		return (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand().Tool.Power >= Define.Ground.GetDepositPowerLimit(mGround.Type));
	}

	private void PlayEffect( Define.Effect.Id effect_id )
	{
		if ( mGround == null ) {
			return;
		}

		// The factory hands the created effect to the callback, which places it at the tile and
		// plays it; a null effect is ignored.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create( (int)effect_id,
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
