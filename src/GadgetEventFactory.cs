/// <summary>
/// ガジェットのイベントを作るファクトリー
/// </summary>
public class GadgetEventFactory
{
	/// <summary>
	/// ガジェットを使い始めたときのイベントを作る
	/// </summary>
	/// <param name="item_id">アイテム（ガジェット）のID</param>
	/// <returns>イベント</returns>
	public IScheduledEvent CreateBeginUsingGadgetEvent(int item_id)
	{
		// Ids are compared in order and the first match wins. Any id not listed here returns null.
		if (item_id == Define.Item.ID_KERONPAS) return new DisableStaminaConsumptionEvent();
		if (item_id == Define.Item.ID_INVERT_OIL) return new EnableInvertOilEvent();
		if (item_id == Define.Item.ID_SEARCH_STICK) return new EnableSearchStickEvent();
		if (item_id == Define.Item.ID_SL_CHIMNEY) return new EnableSLChimneyEvent();
		if (item_id == Define.Item.ID_BODY_PUMP) return new HugeHeadEvent();
		if (item_id == Define.Item.ID_STONE_HAT) return new EnableStoneHatEvent();
		if (item_id == Define.Item.ID_GRADEUP_LIQUID) return new EnableToolGradeupEvent();
		// ID_CHEER_UP_BOMB only has a begin event, because CreateEndUsingGadgetEvent has no case
		// for it.
		if (item_id == Define.Item.ID_CHEER_UP_BOMB) return new RecoveryStaminaEvent();
		if (item_id == Define.Item.ID_GOODLUCK_MOON) return new GoodLuckEvent();
		return null;
	}

	/// <summary>
	/// ガジェットを使い終わったときのイベントを作る
	/// </summary>
	/// <param name="item_id">アイテム（ガジェット）のID</param>
	/// <returns>イベント</returns>
	public IScheduledEvent CreateEndUsingGadgetEvent(int item_id)
	{
		// Each case pairs with the begin event for the same id. For example, ID_KERONPAS gives
		// DisableStaminaConsumptionEvent on begin and EnableStaminaConsumptionEvent here.
		if (item_id == Define.Item.ID_KERONPAS) return new EnableStaminaConsumptionEvent();
		if (item_id == Define.Item.ID_INVERT_OIL) return new DisableInvertOilEvent();
		if (item_id == Define.Item.ID_SEARCH_STICK) return new DisableSearchStickEvent();
		if (item_id == Define.Item.ID_SL_CHIMNEY) return new DisableSLChimneyEvent();
		if (item_id == Define.Item.ID_BODY_PUMP) return new ReductionHeadEvent();
		if (item_id == Define.Item.ID_STONE_HAT) return new DisableStoneHatEvent();
		if (item_id == Define.Item.ID_GRADEUP_LIQUID) return new DisableToolGradeupEvent();
		if (item_id == Define.Item.ID_GOODLUCK_MOON) return new ReturnLuckEvent();
		// Unknown ids and ID_CHEER_UP_BOMB return null, so callers must be ready for a missing end
		// event.
		return null;
	}
}
