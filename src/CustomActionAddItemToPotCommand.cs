/*
 * Puts the in-hand ingredient into the harvest festival pot. When the farm accepts it and one unit
 * is removed, Execute chains a bag-out response and an idle response whose finish callback may
 * close the carnival. Closing happens when the added item's ingredient point is -1 or the farm's
 * ingredient count equals 2. It then sums the points, registers the exhibit, queues the end event,
 * moves to the event scene and sets the after-end state.
 */
using UnityEngine;

public class CustomActionAddItemToPotCommand : AbstractCommand
{
	public CustomActionAddItemToPotCommand()
	{
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;

		var item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		// The pot is updated before the inventory. Execute returns true with a null response when
		// the pot refuses the item or the reduction fails.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.AddHarvestFestivalIngredientsItem(item))
		{
			if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1))
			{
				response = new ResponseModel(null, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
				response.SetAction(new ActionModel(Define.Action.Id.BagOut, item.Id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);

				ResponseModel response2 = new ResponseModel(null, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
				response2.SetAction(new ActionModel(Define.Action.Id.Idle), true);
				response2.FinishedCallback += () =>
				{
					// An item with a point value of -1 becomes the exhibit id; otherwise
					// apoint_item stays -1.
					int apoint_item = -1;
					if (item.Master.IngredientsPoint == -1)
					{
						apoint_item = item.Id;
					}
					if(apoint_item != -1 || SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HarvestFestivalIngredientsCount == 2)
					{
						// Example: two items worth 3 and 5 with a count of 2 give apoint 8 and
						// apoint_item -1. A -1-point item is summed too, adding -1 to the total.
						int apoint = 0;
						var items = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HarvestFestivalIngredientsItems;
						if(items != null)
						{
							for(int i=0; i< items.Length; i++)
							{
								apoint += items[i].Master.IngredientsPoint;
							}
						}

						SingletonMonoBehaviour<UserManager>.Instance.User.Farm.RegisterCarnivalExhibit(apoint_item, apoint, null);

						SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId);
						SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
						SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetCarnivalState(Define.Carnival.StateEnum.AfterEndEvent);
					}
				};
				response.AddNextResponse(response2);
				return true;
			}
		}
		return true;
	}

	public override int GetPriority()
	{
		return 200;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5066_0000);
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
		if(!SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsHeldCarnival)
		{
			return false;
		}

		ItemModel item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		// Valid only during a held carnival, with a non-null in-hand item whose master marks it as
		// an ingredient.
		return ((item != null) && item.Master.IsIngredients);
	}
}
