/// <summary>
/// Picks up the item buried at one dig point. CanExecute finds the point by id in the current map
/// and caches it in mDig only if it holds an item the inventory can take. Execute and GetActions
/// read that cache, so CanExecute must succeed first. Execute adds the item, returns a chained
/// presentation of it, and has the DigController destroy its effect and deactivate.
/// </summary>
public class DigPickUpItemCommand : AbstractCommand
{
	private DigPointModel mDig;
    private DigController mDigController;
	private int mId = -1;

    public DigPickUpItemCommand(DigController controller, int point_id)
    {
        mDigController = controller;
        mId = point_id;
    }

    public override bool Execute(out ResponseModel response)
	{
        response = null;
        if (IsValid())
        {
            int itemId = mDig.ItemId;
            // A failed add returns false with no response, leaving the effect and the spot in
            // place.
            if (!SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(itemId))
            {
                return false;
            }
            var item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(itemId);

            response = ShowingItemResponse(itemId);

            response.SetItemId(item.Id);
            mDigController.DestroyEffect();
            return true;
        }

        return false;
    }

	public override string GetCommandName()
	{
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5030_0000);
	}

	public override int GetButton()
	{
        return 13;
	}

	public override ActionModel[] GetActions()
	{
        ActionModel action = new ActionModel(Define.Action.Id.BagIn, mDig.ItemId, should_show_item_sprite: false, node_type: UnitNodeHolder.TypeEnum.Bag_Item_loc);
        return new ActionModel[] { action };
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
        return Define.Scene.Farm.StateEnum.CustomAction;
	}

	public override string GetWarningMessage()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0000);
	}

	public override bool IsValid()
	{
        // Validity follows whether the spot's own GameObject is active, ignoring the state of its
        // parents.
        return mDigController.gameObject.activeSelf;
    }

	public override bool CanExecute()
	{
        var digs = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Digs;
        // Points with ItemId -1 hold nothing and are skipped. A matching point the inventory
        // cannot take does not end the search, so false means no matching point has an item the
        // inventory can take.
        for (int i = 0; i < digs.Length; ++i )
        {
            if (mId != digs[i].Id)
            {
                continue;
            }
            if (digs[i].ItemId == -1)
            {
                continue;
            }
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem(digs[i].ItemId))
            {
                mDig = digs[i];
                return true;
            }
        }
        return false;
	}

    /// <summary>
    /// Builds a linked chain of five responses: an empty lead-in; a show-start action facing the
    /// camera with zoom-in; a talk window naming the item, whose completion pops the UI; a bag-in
    /// action with zoom-out; and a return to idle.
    /// </summary>
    private ResponseModel ShowingItemResponse(int item_id)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(2004100);

        ResponseModel res_1 = new ResponseModel(null, 100);

        var res_2 = new ResponseModel(null, 100);
        // Horizontal direction toward the camera, passed to each show action and not normalized.
        // For example, a forward of (0, -0.6, 0.8) is negated to (0, 0.6, -0.8), and zeroing y
        // gives (0, 0, -0.8).
        var look_dir = -UnityEngine.Camera.main.transform.forward;
        look_dir.y = 0f;
        res_2.SetAction(new ActionModel(Define.Action.Id.ShowStart, item_id, should_show_item_sprite: true, dir: look_dir, node_type: UnitNodeHolder.TypeEnum.Bag_Item_loc), false);
        res_2.ZoomInCamera();

        ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);
        string item_name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(item.NameId);
        string text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5063_0001), item_name);

        var talk_arg = new TalkWindowUIController.Argument(
        talker_name: null,
        talk_text: text,
        talker_likability_degree_rate: 0,
        window_type: Define.UI.Talk.WindowTypeEnum.Normal,
        location_type: Define.UI.Talk.WindowLocationTypeEnum.Center,
        node: null,
        completed_callback: () =>
        {
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
        },
        time: 0f,
        is_auto_destroy: false,
        is_bg_mask: false,
        bg_mask_fade_start: 0f,
        bg_mask_fade_end: 0f,
        is_show_choice_immidiately: false,
        window_scale: 1);

        var res_3 = new ResponseModel(100, Define.UI.TypeEnum.TalkWindow, talk_arg);
        res_3.SetAction(new ActionModel(Define.Action.Id.ShowIdle, item_id, true, look_dir, UnitNodeHolder.TypeEnum.Bag_Item_loc), true);

        var res_4 = new ResponseModel(null, 100);
        res_4.SetAction(new ActionModel(Define.Action.Id.BagIn, item_id, true, look_dir, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);
        res_4.ZoomOutCamera();


        var res_5 = new ResponseModel(null, 100);
        res_5.SetAction(new ActionModel(Define.Action.Id.Idle), true);

        // Only res_1 is returned; the other responses are reached through each response's next
        // links.
        res_1.AddNextResponse(res_2);
        res_2.AddNextResponse(res_3);
        res_3.AddNextResponse(res_4);
        res_4.AddNextResponse(res_5);

        return res_1;
    }
}
