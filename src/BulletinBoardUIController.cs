/*
 * Builds the bulletin board screen listing the carnival events for the user's current season.
 * Initialize filters the carnival master data and sizes the board to the number of matches. It
 * then creates one event card per match inside the board's card slot of the same index. It
 * finishes by placing a cancel-button hint in the board's info slot. The board is registered as
 * the action target, while the cards and the hint are only attached. Button input is left to the
 * base class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Define;

public class BulletinBoardUIController : UIController
{
    public class Argument : UIArgument
    {
        public Argument() { }
    }

    private BulletinBoardBoardUIPartController mBoardUIPartController = null;

    private BulletinBoardEventCardUIPartController[] mEventCardUIPartController = null;

    private ButtonInfoUIPartController mButtonInfo = null;

    public override void Initialize(UIArgument arg)
    {

        CarnivalMasterModel[] record_master = SingletonMonoBehaviour<MasterManager>.Instance.CarnivalMaster.GetAllCarnivalData();
        List<CarnivalMasterModel> data = new List<CarnivalMasterModel>();

        Define.Time.SeasonEnum season = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season;

        // Keeps entries whose type is not None and whose season equals the current one, in master
        // order, so card i later shows data[i].
        for (int i = 0;i < record_master.Length;i++)
        {
           
            if(record_master[i].Type == Carnival.TypeEnum.None)
            {
                continue;
            }

            if(season == record_master[i].Season)
            {
                data.Add(record_master[i]);
            }
            
        }


        // With no matching events the board is initialized for zero cards and the card loop below
        // does not run.
        int card_length = data.Count;
        // 掲示板作成
        mBoardUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BulletinBoardBoard, transform) as BulletinBoardBoardUIPartController;
        mBoardUIPartController.Initialize(card_length);
        RegisterActionTargetUIPart(mBoardUIPartController, true);


        // Array index i matches board slot i, since each card is created under
        // GetCardTransform(i).
        mEventCardUIPartController = new BulletinBoardEventCardUIPartController[card_length];

        for (int i = 0; i < mEventCardUIPartController.Length;i++)
        {
            Transform parent_tra = mBoardUIPartController.GetCardTransform(i);

            //カード作成
            mEventCardUIPartController[i] = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BulletinBoardEventCard, parent_tra) as BulletinBoardEventCardUIPartController;
            mEventCardUIPartController[i].Initialize(data[i]);
                AttachUIParts(mEventCardUIPartController[i]);
        }

        //　説明文作成
        mButtonInfo = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.ButtonInfo, mBoardUIPartController.GetButtonInfoTransform()) as ButtonInfoUIPartController;
        // The hint pairs the common text entry with the cancel button id.
        string info_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004);
        int button_id = CANCEL_BUTTON;
        mButtonInfo.Initialize();
        mButtonInfo.SetInfo(info_text, button_id);
        AttachUIParts(mButtonInfo);
    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        base.InputButtonDownCallback(buttons);
    }
}
