/*
 * Command whose Execute runs a supplied callback and whose actions are a fixed array. Its
 * displayed name depends on the first action: SitDown and Sleep each get their own text, and any
 * other first action, or an empty array, gets a general text.
 */
using System;

public class ActionTargetCommand : AbstractCommand
{
	private Action mExecuteCallback;

	private ActionModel[] mActions;

	public ActionTargetCommand(Action execute_callback, ActionModel[] actions)
		: base()
	{
		this.mExecuteCallback = execute_callback;
		this.mActions = actions;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		// With no callback, Execute fails. IsValid is always true here, so a callback is the only
		// condition.
		if (this.mExecuteCallback == null)
		{
			return false;
		}
		if (!this.IsValid())
		{
			return false;
		}
		this.mExecuteCallback();
		return true;
	}

	public override string GetCommandName()
	{
		string result;
		if (this.mActions.Length > 0 && this.mActions[0].Id == Define.Action.Id.SitDown)
		{
			result = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5068_0004);
		}
		else if (this.mActions.Length > 0 && this.mActions[0].Id == Define.Action.Id.Sleep)
		{
			result = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5068_0006);
		}
		else
		{
			result = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5034_0000);
		}
		return result;
	}

	public override int GetButton()
	{
		// Each command of this type uses button 12.
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		return this.mActions;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.ActionTarget;
	}

	public override bool IsValid()
	{
		return true;
	}
}
