/// <summary>
/// Gives every ICommand member a do-nothing default, so a subclass overrides only what it needs. By
/// default Execute fails with a null response, priority is 50, the button is 0, and the name and
/// warning are empty. All action getters return null and the state is None. The command counts as
/// valid and executable, but it cannot charge, does not run in range, and is not valid for
/// tutorials.
/// </summary>
public abstract class AbstractCommand : ICommand
{
	protected AbstractCommand()
	{
	}

	public virtual bool Execute(out ResponseModel response)
	{
		response = null;
		return false;
	}

	public virtual void ExecuteAtOnce(int charge_num)
	{
	}

	public virtual void Charge()
	{
	}

	public virtual void CancelCharging()
	{
	}

	public virtual int GetPriority()
	{
		return 50;
	}

	public virtual string GetCommandName()
	{
		return string.Empty;
	}

	public virtual int GetButton()
	{
		return 0;
	}

	public virtual ActionModel[] GetActions()
	{
		return null;
	}

	public virtual ActionModel GetChargingAction()
	{
		return null;
	}

	public virtual ActionModel[] GetAdditionalActions()
	{
		return null;
	}

	public virtual ActionModel GetEndAction()
	{
		return null;
	}

	public virtual Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.None;
	}

	public virtual string GetWarningMessage()
	{
		return string.Empty;
	}

	public virtual int GetChargeNum()
	{
		return 0;
	}

	public virtual bool IsValid()
	{
		return true;
	}

	public virtual bool IsValidForTutorial()
	{
		return false;
	}

	public virtual bool CanExecute()
	{
		return true;
	}

	public virtual bool CanCharge()
	{
		return false;
	}

	public virtual bool CanExecuteInRange()
	{
		return false;
	}
}
