/*
 * A door that uses the build_door animations and, instead of opening on contact, offers a command
 * that opens a destination-selection UI. Entering the trigger only claims the door for that unit.
 * When the UI submits a map id, the id goes to SubmitCallback and the door is opened. CanOpen is a
 * stored flag and does not check a map restriction.
 */
using System;
using UnityEngine;

public class DokodemoDoorObjectController : AbstractDoorObjectController
{
	protected override int OPEN_DOOR_LEFT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("build_door_open_00");
		}
	}

	protected override int CLOSE_DOOR_LEFT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("build_door_close_00");
		}
	}

	protected override int OPEN_DOOR_RIGHT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("build_door_open_01");
		}
	}
	protected override int CLOSE_DOOR_RIGHT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("build_door_close_01");
		}
	}

	//========================================

	private FarmPlayerController mPlayerController;

	/// <summary>
	/// Written by both OnEnterExecute and ExecuteCallback; the last one to run decides CanOpen.
	/// </summary>
	private bool mCanOpen=false;

	private System.Action<int> mSubmitCallback;


	public override bool CanOpen
	{
		get
		{
			return mCanOpen;
		}
	}

	public System.Action<int> SubmitCallback
	{
		set
		{
			mSubmitCallback = value;
		}
	}

	//========================================

	public override void OnEnterExecute (Transform executor_tran, IUnitController executor_unit)
	{
		// The door is claimed only when no target is set or the same unit returns; a different
		// unit leaves the flag false.
		mCanOpen=false;
		//対象が未設定か同じ対象の場合
		if(mTargetTran==null || mTargetTran.GetHashCode()==executor_tran.GetHashCode()){
			mTargetTran=executor_tran;
			mCanOpen=true;
		}
	}
	//========================================

	public void CloseDoorAnimationForced(){
		// Every leaf plays its close state from the start, regardless of the open count or the
		// enabled flag, and the close sound follows.
		for(var i=0; i<mAnimators.Length; ++i)
		{
			var anim_hash=(mIsRightSideFlags[i]?CLOSE_DOOR_RIGHT_SIDE_ANIMATION_HASH:CLOSE_DOOR_LEFT_SIDE_ANIMATION_HASH);
			mAnimators[i].CrossFade
			(
				anim_hash,
				0.0f,
				0,
				0.0f
			);
			
		}
		PlayCloseDoorSE();
	}
	
	public void ExecuteCallback(){
		// This replaces any value set on entry: the flag is true only if a FarmPlayerController
		// was found in Awake.
		mCanOpen=false;
		if(mPlayerController != null){
			mCanOpen=true;
		}
	}

	//========================================

	private void Awake ()
	{
		// The validity callback refreshes mCanOpen before it reads CanOpen, so each validity check
		// recomputes it.
		mCommands = new ICommand[]
		{
			new DokodemoDoorCommand(
				() => ExecuteCommand(),
				() => {
					ExecuteCallback();
					return CanOpen;
				}),
		};
		mPlayerController = FindObjectOfType<FarmPlayerController>();
	}

	private void ExecuteCommand(){

		var argument = new DokodemoDoorUIController.Argument
		(
			Submit,
			() => { }
			);

		SingletonMonoBehaviour<UIManager>.Instance.Open
		(
			Define.UI.TypeEnum.DokodemoDoor,
			argument
		);
	}

	//========================================

	private void Submit(int map_id)
	{
		// With no callback set, a submit neither passes on the map id nor opens the door.
		if(mSubmitCallback==null)
		{
			return;
		}
		mSubmitCallback(map_id);
		// OpenDoor still checks CanOpen, so it opens only while mCanOpen is true.
		OpenDoor();
	}
}
