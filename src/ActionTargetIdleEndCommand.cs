/*
 * Command whose name is given by its creator and whose Execute runs a supplied callback. It fails
 * only when no callback was given, since IsValid is always true. It is bound to button 18.
 */
using System;

public class ActionTargetIdleEndCommand : AbstractCommand
{
	private string mCommandName;

	private Action mExecuteCallback;

	public ActionTargetIdleEndCommand(string command_name, Action execute_callback)
		: base()
	{
		this.mCommandName = command_name;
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
		this.mExecuteCallback();
		return true;
	}

	public override string GetCommandName()
	{
		return this.mCommandName;
	}

	public override int GetButton()
	{
		return 18;
	}

	public override bool IsValid()
	{
		return true;
	}
}
