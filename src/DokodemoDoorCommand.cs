/*
 * Wraps two callbacks as a command: Execute always runs the action callback and reports success
 * with no response. Validity comes from the second callback, but IsValid first refreshes the
 * active map event and rejects the command while any event is queued. CanExecute skips that event
 * check and asks the callback alone.
 */
using System;
using UnityEngine;

public class DokodemoDoorCommand : AbstractCommand
{
	private System.Action mExecuteCallback;

	private System.Func<bool> mIsValidCallback;

	//========================================

	public DokodemoDoorCommand (System.Action execute_callback, System.Func<bool> is_valid_callback)
	{
		mExecuteCallback=execute_callback;
		mIsValidCallback=is_valid_callback;
	}
	//========================================

	public override bool Execute (out ResponseModel response)
	{
		response = null;

		if(mExecuteCallback!=null)
		{
			mExecuteCallback();
		}
		return true;
	}
	//========================================

	public override string GetCommandName ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5051_0000);
	}
	//========================================
	
	public override int GetButton ()
	{
		return Define.UI.INPUT_B;
	}
	//========================================

	public override Define.Scene.Farm.StateEnum GetState ()
	{
		return Define.Scene.Farm.StateEnum.UI;
	}
	//========================================
	
	public override bool IsValid ()
	{
		if (mIsValidCallback == null){
			// Without a validity callback the command is never valid and never executable.
			return false;
		}

		//イベントが終了したか確認
		SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
		//待機中のイベントがある場合は無効
		if(SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing) {
			return false;
		}

		return mIsValidCallback();
	}
	//========================================

	public override bool CanExecute ()
	{
		if(mIsValidCallback==null)
		{
			return false;
		}

		return mIsValidCallback();
	}
}
