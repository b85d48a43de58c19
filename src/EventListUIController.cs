/*
 * Shows recollection events split into tabs, one tab per recollection group id from the event
 * master. Initialize builds the event-list part and a button grid, then fills the list from the
 * first group. Each tab change, from the left/right buttons here or through the callback handed to
 * the part, plays the part's tab sound. It then rebuilds the list from the group at the part's
 * current tab index. Lists are always sorted by ascending event Id.
 */
using System;
using System.Collections.Generic;

public class EventListUIController : UIController
{
    public class Argument : UIArgument { }

    private static readonly int TAB_MOVE_LEFT_BUTTON = 3;

    private static readonly int TAB_MOVE_RIGHT_BUTTON = 4;

    /// <summary>
    /// Paired by position with the texts array in Initialize: the first text labels SUBMIT_BUTTON,
    /// the second labels CANCEL_BUTTON.
    /// </summary>
    private static readonly int[] EVENT_LIST_TOP_BUTTON = new int[2]
    {
        SUBMIT_BUTTON,
        CANCEL_BUTTON
    };

    private EventListUIPartController mEventListUIPartController;
    private ButtonGridUIPartController mButtonGrid;

    public override void Initialize(UIArgument arg)
    {
        mEventListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EventList, base.transform) as EventListUIPartController;
        AttachUIParts(mEventListUIPartController);
        RegisterActionTargetUIPart(mEventListUIPartController, true);
        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);

        string[] texts = new string[2]{
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
        };

        if (mButtonGrid != null)
        {
            mButtonGrid.Initialize();
            mButtonGrid.SetButtonInformations(texts, EVENT_LIST_TOP_BUTTON);
        }

        // Group ids[0] fills the first tab, so at least one recollection group must exist when
        // this screen opens.
        int[] ids = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetRecollectionGroupIds();
        List<EventMasterModel> eventMasterList = new List<EventMasterModel>();
        eventMasterList.AddRange(SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetGroupedRecollectionEvents(ids[0]));
        // Ascending by Id: events with Ids 7, 3, 5 come out as 3, 5, 7.
        eventMasterList.Sort(delegate (EventMasterModel a, EventMasterModel b) { return a.Id - b.Id; });

        // AfterSwitchTabAction is passed in so the part can trigger the same sound-and-rebuild
        // step when it changes tabs itself.
        mEventListUIPartController.Initialize(AfterSwitchTabAction);
        mEventListUIPartController.CreateEventList(eventMasterList.ToArray());
    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        base.InputButtonDownCallback(buttons);

        if (mEventListUIPartController == null)
        {
            return;
        }

        if (mEventListUIPartController.IsMoving())
        {
            return;
        }

        // Left is checked first, so if both tab buttons arrive in the same press only the left
        // move and one rebuild happen.
        if (buttons.Has(TAB_MOVE_LEFT_BUTTON))
        {
            mEventListUIPartController.DecrementTabIndex();
            AfterSwitchTabAction();
        }
        else if (buttons.Has(TAB_MOVE_RIGHT_BUTTON))
        {
            mEventListUIPartController.IncrementTabIndex();
            AfterSwitchTabAction();
        }
    }

    private void UpdateContents()
    {
        int[] ids = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetRecollectionGroupIds();
        List<EventMasterModel> eventMasterList = new List<EventMasterModel>();
        // TabIndex must be a valid index into ids; a fresh sorted array is built and handed to the
        // part on every call.
        eventMasterList.AddRange(SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetGroupedRecollectionEvents(ids[mEventListUIPartController.TabIndex]));
        eventMasterList.Sort(delegate (EventMasterModel a, EventMasterModel b) { return a.Id - b.Id; });

        mEventListUIPartController.CreateEventList(eventMasterList.ToArray());
    }

    private void AfterSwitchTabAction()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mEventListUIPartController.ChangeTabSE);

        UpdateContents();
    }
}
