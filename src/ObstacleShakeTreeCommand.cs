/*
 * Shakes a tree-like obstacle to drop what it holds. Execute calls TryBreak with zero power and,
 * on a break, reports the name of the gathering the obstacle spawns before calling the breaking
 * callback. IsValid asks only for an obstacle, while CanExecute also requires it to be breakable
 * this season, with a warning message supplied for the other case.
 */
using UnityEngine;

public class ObstacleShakeTreeCommand : AbstractCommand
{
	//================================================================================
	// private
	//================================================================================
	private ObstacleModel mObstacle;

	private System.Action mBreakingCallback;


	//================================================================================
	// オーバーライド
	//================================================================================
	public ObstacleShakeTreeCommand(ObstacleModel obstacle, System.Action breaking_callback)
	{
		mObstacle = obstacle;
		mBreakingCallback = breaking_callback;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		if (IsValid())
		{
			// Zero power is passed, so whether this breaks rests on TryBreak's own rule for the
			// season.
			bool is_break = mObstacle.TryBreak(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, 0);
			if (is_break)
			{
				GatheringMasterModel model = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetGathering(mObstacle.Master.SpawnGatheringId);
				// Without a gathering master entry no message is built, but the callback still
				// runs.
				if (model != null)
				{
					response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5033_0001), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(model.NameId)));
				}
				if (mBreakingCallback != null)
				{
					mBreakingCallback();
				}
			}
			// Returns true for any valid obstacle, broken or not.
			return true;
		}
		return false;
	}


	//================================================================================
	// 継承
	//================================================================================
	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5033_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		return new ActionModel[]{ new ActionModel(Define.Action.Id.Shake) };
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Action;
	}

	public override string GetWarningMessage()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0051);
	}

	public override bool IsValid()
	{
		return mObstacle != null;
	}

	/// <summary>
	/// Unlike IsValid, this also requires the obstacle to be breakable in the current season.
	/// </summary>
	public override bool CanExecute()
	{
		// 落果メッセージを出す役割ですので、カウントがない場合は、実行できないようにしています。
		return ((mObstacle != null) && mObstacle.CanBreak(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season));
	}
}
