/*
 * Uses the sustained-effect gadget currently in hand. IsValid gates on item kind, category, one
 * excluded id, and no active use of the same item. Execute builds the response, consumes one unit,
 * runs the begin event from GadgetEventFactory and registers the end event with the schedule
 * registerer. The response's FinishedCallback later calls EndEvent with the captured item id,
 * which ends the effect for that id. The scheduler and player controller are used only by the
 * grade-up liquid end event.
 */
using System;

/// <summary>
/// 持続型アイテムを使用するコマンドクラス
/// </summary>
public class ConsumableGadgetUseCommand : AbstractCommand
{
	//============================================================
	// 変数
	//============================================================
	private FarmScheduleRegisterer mScheduleRegisterer;
	private DailyScheduler mScheduler;
	private FarmPlayerController mPlayerController;

	private GadgetEventFactory mGadgetEventFactory = new GadgetEventFactory();

	//============================================================
	// メソッド
	//============================================================

	/// <summary> コンストラクタ </summary>
	public ConsumableGadgetUseCommand(FarmScheduleRegisterer schedule_registerer, DailyScheduler scheduler, FarmPlayerController player)
	{
		mScheduleRegisterer = schedule_registerer;
		mScheduler = scheduler;
		mPlayerController = player;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;

		if (IsValid())
		{
			// Captured up front so the begin event and the usage lookup below refer to the item
			// that was in hand when the command started.
			int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();

			// もう一つアイテムを出す設定にしているので消す前に設定
			response = CreateShowingGadgetResponse();

			if (!SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1))
			{
				return false;
			}

			// システム内部での処理
			IScheduledEvent usegadget_event = mGadgetEventFactory.CreateBeginUsingGadgetEvent(item_id);
			if (usegadget_event == null)
			{
				return false;
			}
			// The begin event runs immediately. The usage record looked up after it is handed to
			// the registerer with false.
			usegadget_event.Execute();

			// スケジューラにイベントを登録する
			UsingGadgetModel using_gadget_model = SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(item_id);
			mScheduleRegisterer.RegisterEndUsingGadgetEvent(using_gadget_model, false);
			return true;
		}
		return false;
	}

	public override int GetPriority()
	{
		return 40;
	}

	public override string GetCommandName()
	{
		// The command text is a format template filled with the in-hand item's name.
		return string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5041_0000), SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand());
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
		// 持っているものがゲージ型のアイテムか
		if (!Define.Item.IsAnytimeUsableGadget(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()))
		{
			return false;
		}
		// カテゴリが持続型アイテムか
		if (Define.Item.GetCategoryId(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) != (int)Define.Item.CategoryEnum.EnableSustainInProgressItem)
		{
			return false;
		}
		// IsValid reads the in-hand id afresh for each check. This id is rejected even when the
		// gadget and category checks pass, and the final check requires that no usage record
		// exists for the id.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_CHEER_UP_BOMB)
		{
			return false;
		}

		// 既に使用中ではない
		return SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) == null;
	}

	/// <summary> アイテム利用中のレスポンス生成 </summary>
	private ResponseModel CreateShowingGadgetResponse()
	{
		// 持っているアイテムなので事前に調べる
		int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();
		// Id and name are read before Execute reduces the stack, since the response text and the
		// end callback both need them.
		string item_name = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand();

		// The three branches differ only in the inner held response: the good-luck moon adds an
		// Eat action, the grade-up liquid uses a constructor taking a single number, and the rest
		// get a plain one. Each branch wires FinishedCallback to EndEvent with the same id.
		if (item_id == Define.Item.ID_GOODLUCK_MOON)
		{
			ResponseModel response_hold = new ResponseModel(null, 100);
			response_hold.SetAction(new ActionModel(Define.Action.Id.Eat), true);
			response_hold.FinishedCallback += delegate ()
			{
				this.EndEvent(item_id);
			};

			return ResponseUtility.CreateUsingGadgetResponse(item_id, item_name, response_hold);
		}
		else if (item_id == Define.Item.ID_GRADEUP_LIQUID)
		{
			ResponseModel response_hold = new ResponseModel(8000700);
			response_hold.FinishedCallback += delegate ()
			{
				this.EndEvent(item_id);
			};
			return ResponseUtility.CreateUsingGadgetResponse(item_id, item_name, response_hold);
		}
		else
		{
			ResponseModel response_hold = new ResponseModel(null, 100);
			response_hold.FinishedCallback += delegate ()
			{
				this.EndEvent(item_id);
			};

			return ResponseUtility.CreateUsingGadgetResponse(item_id, item_name, response_hold);
		}
	}

	/// <summary> ゲージ型アイテム終了処理 </summary>
	private void EndEvent(int item_id)
	{
		// Ids without a case do nothing. Each case builds a fresh event object and calls its
		// EndEvent. Only the grade-up liquid case needs the player controller and scheduler from
		// the constructor.
		switch (item_id)
		{
			case Define.Item.ID_KERONPAS:
				DisableStaminaConsumptionEvent nyameyame = new DisableStaminaConsumptionEvent();
				if (nyameyame == null)
				{
					return;
				}
				nyameyame.EndEvent();
				break;

			case Define.Item.ID_BODY_PUMP:
				HugeHeadEvent hugehead = new HugeHeadEvent();
				if (hugehead == null)
				{
					return;
				}
				hugehead.EndEvent();
				break;

			case Define.Item.ID_GOODLUCK_MOON:
				GoodLuckEvent goodluck = new GoodLuckEvent();
				if (goodluck == null)
				{
					return;
				}
				goodluck.EndEvent();
				break;

			case Define.Item.ID_INVERT_OIL:
				EnableInvertOilEvent invertoil = new EnableInvertOilEvent();
				if (invertoil == null)
				{
					return;
				}
				invertoil.EndEvent();
				break;

			case Define.Item.ID_GRADEUP_LIQUID:
				EnableGradeupLiquidEvent gradeuplicuid = new EnableGradeupLiquidEvent(mPlayerController, mScheduler);
				if (gradeuplicuid == null)
				{
					return;
				}
				gradeuplicuid.EndEvent();
				break;
		}
	}
}
