/*
 * Lets the player collect a lithography by using the matching kind of tool at its point. Execute
 * first adds the item to the inventory and records the id. It then returns a chain of responses:
 * the tool's start action, an optional end action, and a show-item response.
 */
using UnityEngine;

public class GetLithographyCommand : AbstractCommand
{
	private int mId;

	/// <summary>
	/// Chooses both the tool check and the actions played; None accepts no tool.
	/// </summary>
	private GetLithographyController.ToolTypeEnum mToolType=GetLithographyController.ToolTypeEnum.None;

	//========================================

	public GetLithographyCommand (int id, GetLithographyController.ToolTypeEnum tool_type)
	{
		mId=id;
		mToolType=tool_type;
	}
	//========================================

	public override bool Execute (out ResponseModel response)
	{
		response = null;

		var item=new ItemModel(Define.Item.ID_LITHOGRAPHY);
		// The message is formatted from the item's name before the inventory changes.
		var text=string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5063_0001),item.Name);

		// If the inventory refuses the item, the command fails without recording the lithography
		// id.
		if
		(
			!SingletonMonoBehaviour<UserManager>.Instance.User.TryAddItemToInventory(item.Id,0,1)
		)
		{
			return false;
		}
		SingletonMonoBehaviour<UserManager>.Instance.User.AddGotLithographyId(mId);

		ResponseModel end_action_response = null;

		// 開始アクションのレスポンスを作成する
		var start_action_response=new ResponseModel(string.Empty,SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		start_action_response.SetAction
		(
			new ActionModel
			(
				GetStartActionId(),
				SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()
			),
			false
		);

		// 終了アクションを持たない場合
		var end_action_id=GetEndActionId();
		// Mining and Brushing have no end action, so the show-item response is attached directly
		// to the start action.
		if(end_action_id==Define.Action.Id.None)
		{
			end_action_response=start_action_response;
		}
		// 終了アクションを持つ場合
		else
		{
			end_action_response=new ResponseModel(string.Empty,SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
			end_action_response.SetAction
			(
				new ActionModel
				(
					end_action_id,
					SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()
				),
				false
			);
			// With an end action the chain is start, then end, then show item; for example Cutting
			// gives AxeDown00, AxeDownEnd00, then the item.
			start_action_response.AddNextResponse(end_action_response);
		}

		end_action_response.AddNextResponse
		(
			ResponseUtility.CreateShowItemResponse
			(
				item.Id,
				text,
				true,
				true,
				Define.Sound.ShowActionSETypeEnum.GetLithography,
				null
			)
		);

		response=start_action_response;
		return true;
	}
	//========================================

	public override int GetPriority ()
	{
		// Returns a fixed priority of 200.
		return 200;
	}
	//========================================

	public override string GetCommandName ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5063_0000);
	}
	//========================================

	public override int GetButton ()
	{
		return Define.UI.INPUT_B;
	}
	//========================================

	public override Define.Scene.Farm.StateEnum GetState ()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}
	//========================================

	public override bool IsValid ()
	{
		// Valid only until this lithography is collected, and only when the held item matches the
		// tool type.
		return
		(
			!SingletonMonoBehaviour<UserManager>.Instance.User.IsGotLithography(mId)
			&& IsValidToolType(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand())
		);
	}

	//========================================

	private bool IsValidToolType (int item_id)
	{
		switch(mToolType)
		{
		case GetLithographyController.ToolTypeEnum.Cultivating:
			{
				return Define.Item.IsCultivatingItem(item_id);
			}
		case GetLithographyController.ToolTypeEnum.Breaking:
			{
				return Define.Item.IsBreakingItem(item_id);
			}
		case GetLithographyController.ToolTypeEnum.Cutting:
			{
				return Define.Item.IsCuttingItem(item_id);
			}
		case GetLithographyController.ToolTypeEnum.Mining:
			{
				return Define.Item.IsMiningItem(item_id);
			}
		case GetLithographyController.ToolTypeEnum.Brushing:
			{
				// Brushing requires exactly the brush item, while the other types accept any item
				// of their category.
				return (item_id==Define.Item.ID_BRUSH);
			}
		}
		return false;
	}
	//========================================

	private Define.Action.Id GetStartActionId ()
	{
		switch(mToolType)
		{
		case GetLithographyController.ToolTypeEnum.Cultivating:
			{
				return Define.Action.Id.Hoe00;
			}
		case GetLithographyController.ToolTypeEnum.Breaking:
			{
				return Define.Action.Id.Hammer00;
			}
		case GetLithographyController.ToolTypeEnum.Cutting:
			{
				return Define.Action.Id.AxeDown00;
			}
		case GetLithographyController.ToolTypeEnum.Mining:
			{
				return Define.Action.Id.Pickel00;
			}
		case GetLithographyController.ToolTypeEnum.Brushing:
			{
				return Define.Action.Id.Brush;
			}
		}
		return Define.Action.Id.None;
	}
	//========================================

	private Define.Action.Id GetEndActionId ()
	{
		// Only Cultivating, Breaking and Cutting have an end action; every other type returns
		// None.
		switch(mToolType)
		{
		case GetLithographyController.ToolTypeEnum.Cultivating:
			{
				return Define.Action.Id.HoeEnd00;
			}
		case GetLithographyController.ToolTypeEnum.Breaking:
			{
				return Define.Action.Id.HammerEnd00;
			}
		case GetLithographyController.ToolTypeEnum.Cutting:
			{
				return Define.Action.Id.AxeDownEnd00;
			}
		}
		return Define.Action.Id.None;
	}
}
