/*
 * Wraps one event-image part. Initialize creates, attaches and registers it, then hands it the
 * image id and completion callback from the Argument. The end callback is kept here and run when
 * the controller closes. The Show methods forward to the part and do nothing if it could not be
 * created.
 */
using System;
using UnityEngine;

public class EventImageUIController : UIController
{
    public class Argument : UIArgument
    {
        public int ImageId { get; private set; }

        public Action CompleteCallback { get; private set; }

        public Action EndCallback { get; private set; }

        public Argument(int image_id, Action complete_callback, Action end_callback)
        {
            ImageId = image_id;
            CompleteCallback = complete_callback;
            EndCallback = end_callback;
        }
    }

    private EventImageUIPartController mEventImageUIPartController;

    private Action mEndCallback;

    /// <summary>
    /// Runs the end callback stored by Initialize; nothing happens when Initialize got no Argument
    /// or the Argument held a null EndCallback.
    /// </summary>
    protected override void ClosedCallback()
    {
        if (mEndCallback != null)
        {
            mEndCallback();
        }
    }

    public override void Initialize(UIArgument arg)
    {
        mEventImageUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EventImage, base.transform) as EventImageUIPartController;
        AttachUIParts(mEventImageUIPartController);
        RegisterActionTargetUIPart(mEventImageUIPartController, true);

        // Defaults used when arg is not an Argument: image id -1 and no completion callback, with
        // mEndCallback left unset.
        Action complete_callback = null;
        int image_id = -1;

        EventImageUIController.Argument argument = arg as EventImageUIController.Argument;

        if (argument != null)
        {
            image_id = argument.ImageId;
            complete_callback = argument.CompleteCallback;
            mEndCallback = argument.EndCallback;
        }

        // The part is only initialized if the factory result could be cast to
        // EventImageUIPartController.
        if (mEventImageUIPartController != null)
        {
            mEventImageUIPartController.Initialize(image_id, complete_callback);
        }
    }

    public void ShowImage(int image_id)
    {
        if (mEventImageUIPartController != null)
        {
            mEventImageUIPartController.ShowImage(image_id);
        }
    }

    public void ShowTalk(string talker_name, string talk_text)
    {
        if (mEventImageUIPartController != null)
        {
            mEventImageUIPartController.ShowTalk(talker_name, talk_text);
        }
    }

    public void ShowText(string text)
    {
        if (mEventImageUIPartController != null)
        {
            mEventImageUIPartController.ShowText(text);
        }
    }

    public void ShowBlankImage()
    {
        if (mEventImageUIPartController != null)
        {
            mEventImageUIPartController.ShowBlankImage();
        }
    }
}
