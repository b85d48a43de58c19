/*
 * Builds the chain of responses shown when the player talks to a farm animal. Execute calls the
 * animal model's Talk and fires the executed callback only on the first talk. It then stops the
 * controller's automatic movement and clears its running event. The talk response is wrapped in a
 * sequence joined with AddNextResponse, whose FinishedCallback hooks drive the animal's animations
 * between lines and finally turn automatic movement back on. Animals flagged by
 * IsTalkToStrokeAction get a crouch, stroke and stand-up sequence, and the others get a single
 * empty lead-in that starts the talk animation.
 */
using UnityEngine;
using System;

public class AnimalTalkCommand : AbstractCommand
{
    // Const.

    // Public.

    // Private.
    private AnimalModel mAnimal = null;
    private AnimalController mAnimalController = null;
    /// <summary>
    /// May be null. Execute invokes it only while the animal's IsTalked flag is still false.
    /// </summary>
    private Action mExecutedCallback = null;

    // Property.

    // Function.
    public AnimalTalkCommand(AnimalModel animal, AnimalController controller, Action executed_callback)
    {
        mAnimal = animal;
        mAnimalController = controller;
        mExecutedCallback = executed_callback;
    }

    /// <summary>
    /// Always returns true. The response handed out is the head of the chain, not the animal's own
    /// talk response, so the lead-in entries play first.
    /// </summary>
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        // 動物の会話
        ResponseModel animal_talk_response = mAnimal.Talk();
        // 会話コールバック実行
        if (mExecutedCallback != null && !mAnimal.IsTalked)
        {
            // The check runs before IsTalked is set on the next lines. Moving that assignment
            // above this block would stop the callback from ever firing.
            mExecutedCallback();
        }
        // 会話済みフラグ
        mAnimal.IsTalked = true;

        // アクションのせいぎょ
        mAnimalController.IsAutoMoveAction = false;
        // 実行中のアクションを破棄
        mAnimalController.UnitController.ClearEvent();

        // 会話後なでなでアクションを設定
        if (Define.Animal.IsTalkToStrokeAction(mAnimal.AnimalId))
        {
            // 話しに喜ぶ動物はなでなでアクションに移行

            // 直立アクションに変更
            mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

            // しゃがみ
            ResponseModel stroke_in_response1 = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
            // Each lead-in carries no text and is attributed to the player's id. Its
            // FinishedCallback starts the next animation, and the following response's SetAction
            // names that same animation.
            stroke_in_response1.FinishedCallback += () =>
            {
                mAnimalController.UnitController.PlayAction(Define.Action.Id.StrokeIn, Define.Action.TRANSITION_DURATION);
            };
            // なでなでセリフ
            ResponseModel stroke_in_response2 = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
            stroke_in_response2.SetAction(new ActionModel(Define.Action.Id.StrokeIn), false);
            stroke_in_response2.FinishedCallback += () =>
            {
                mAnimalController.UnitController.PlayAction(Define.Action.Id.Stroke, Define.Action.TRANSITION_DURATION);
            };
            // なでなで
            animal_talk_response.SetAction(new ActionModel(Define.Action.Id.Stroke), true);
            animal_talk_response.FinishedCallback += () =>
            {
                mAnimalController.UnitController.PlayAction(Define.Action.Id.StrokeOut, Define.Action.TRANSITION_DURATION);
            };
            // たちあがり
            ResponseModel stroke_out_response1 = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
            stroke_out_response1.SetAction(new ActionModel(Define.Action.Id.StrokeOut), false);
            stroke_out_response1.FinishedCallback += () =>
            {
                mAnimalController.IsAutoMoveAction = true;
            };

            // 繋げる
            stroke_in_response1.AddNextResponse(stroke_in_response2);
            // The resulting order is the empty crouch lead-in, the StrokeIn entry, the animal's
            // talk with Stroke, then StrokeOut. Only the last entry restores IsAutoMoveAction, so
            // cutting the chain short leaves automatic movement off.
            stroke_in_response2.AddNextResponse(animal_talk_response);
            animal_talk_response.AddNextResponse(stroke_out_response1);

            // 返却するものはstroke_in
            response = stroke_in_response1;
        }
        else
        {
            // 直立アクションに変更
            // セリフが始まったら再生
            response = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
            // Here the Talk animation starts when this empty lead-in finishes, just before the
            // animal's own line is shown.
            response.FinishedCallback += () =>
            {
                mAnimalController.UnitController.PlayAction(Define.Action.Id.Talk, Define.Action.TRANSITION_DURATION);
            };
            // 会話が終わったら自動アクションに復帰
            animal_talk_response.FinishedCallback += () =>
            {
                // Without this hook, IsAutoMoveAction would stay false after the conversation,
                // because Execute cleared it above.
                mAnimalController.IsAutoMoveAction = true;
            };

            // 会話の設定
            response.AddNextResponse(animal_talk_response);
        }

        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5021_0000);
    }

    public override int GetButton()
    {
        return 26;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Talk;
    }

    public override bool IsValid()
    {
        // Only a missing model disables the command; sickness and talk state are not checked.
        return mAnimal != null;
    }
}
