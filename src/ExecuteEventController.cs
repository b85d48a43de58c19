/*
 * Action point that offers an ExecuteEventCommand for the event set by mEventId.
 */
using UnityEngine;

public class ExecuteEventController : CustomActionPointController
{
	[SerializeField]
	private int mEventId;

	EventMasterModel mEventMasterModel;

	//========================================

	public ExecuteEventController ()
	{
	}
	//========================================

	private void Awake ()
	{
		mEventMasterModel = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetEvent(mEventId);
		// An id that is not in the event master leaves the point without commands.
		if (mEventMasterModel == null) {
			return;
		}

		mCommands=new ICommand[]
		{
			new ExecuteEventCommand(this),
		};
	}

	//========================================

	public bool CanExecuteEvent(){
		// Available only while the user has not finished the event and the EventManager reports
		// its conditions as met.
		return 
			!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(mEventId) 
			&& SingletonMonoBehaviour<EventManager>.Instance.IsSatisfyCondition(mEventMasterModel);
	}

	public void ExecuteEvent(){
		// The event is queued before the scene change, so it is waiting when the event scene
		// starts; no save slot is passed.
		SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(new EventModel(mEventMasterModel));
		SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
	}
}
