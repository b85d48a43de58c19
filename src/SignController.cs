/*
 * Fixed sign: GetSignIds returns the inspector-set array unchanged every time, and Awake gives the
 * point one LookSignCommand that reads it and the window location.
 */
using UnityEngine;

public class SignController : CustomActionPointController, ISignController
{
	[SerializeField]
	private int[] mSignIds;

	[SerializeField]
	private Define.UI.Talk.WindowLocationTypeEnum mWindowLocationType;

	public Define.UI.Talk.WindowLocationTypeEnum WindowLocationType
	{
		get { return mWindowLocationType; }
	}

	public SignController()
	{
	}

	public int[] GetSignIds()
	{
		return mSignIds;
	}

	private void Awake()
	{
		mCommands = new ICommand[]
		{
			new LookSignCommand(this),
		};
	}
}
