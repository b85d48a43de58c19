/*
 * Toggles a gate by running an action supplied by the caller. The command is always valid, and its
 * label switches between two texts depending on whether the furniture model's gimmick is active.
 */
using System;

public class FurnitureGateCommand : AbstractCommand
{
	private FurnitureModel mFurnitureModel;

	private Action mExecuteCallback;

	public FurnitureGateCommand(FurnitureModel furniture_model, Action execute_callback)
	{
		this.mFurnitureModel = furniture_model;
		this.mExecuteCallback = execute_callback;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		if (this.mExecuteCallback == null)
		{
			return false;
		}
		if (!this.IsValid())
		{
			return false;
		}
		// The callback carries the whole effect; Execute returns true once it has run and leaves
		// the response null.
		this.mExecuteCallback();
		return true;
	}

	public override string GetCommandName()
	{
		string result;
		if (this.mFurnitureModel.IsActiveGimmick)
		{
			result = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5068_0009);
		}
		else
		{
			result = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5068_0008);
		}
		return result;
	}

	public override int GetButton()
	{
		return 12;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Action;
	}

	public override bool IsValid()
	{
		return true;
	}
}
