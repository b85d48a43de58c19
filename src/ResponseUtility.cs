/*
 * Builds chains of ResponseModel steps for scripted presentations: showing a newly obtained item,
 * showing a gadget in use, and adding a tutorial choice menu under an existing response. Each
 * builder creates its steps, hooks side effects onto their FinishedCallback and links them with
 * AddNextResponse. The chain builders return the first step, so the caller runs the chain from its
 * head. An optional end_response is linked after the last step, and the item chain switches input
 * off and on through UIManager between steps.
 */
using System;
using UnityEngine;


public static class ResponseUtility
{
    //---------------------------------------------------------------------
    // 持っていないアイテムを取得する時の演出
    //---------------------------------------------------------------------
    public static ResponseModel CreateShowItemResponse(int item_id, string text,
        bool is_zoom, bool is_bagin, Define.Sound.ShowActionSETypeEnum se_type,
        ResponseModel end_response = null)
    {
        // The spawn offset points from the camera back toward the viewer, flattened onto the
        // horizontal plane. For example, a camera forward of (0, -0.5, 0.87) gives (0, 0, -0.87).
        Vector3 create_position = -Camera.main.transform.forward;
        (create_position.y) = (0f);

		int sound_id = Define.Sound.GetShowActionSoundId(se_type);

		ResponseModel response01 = new ResponseModel(String.Empty, UserManager.Instance.User.Player.Id);
		// GetShowActionSoundId returning -1 means no sound, so no SE callback is added.
		if (sound_id != -1) {
			response01.FinishedCallback += () => {
				// SE
				DelaySoundPlayer.PlayOneShotSE(sound_id, 0.45f, 1f);
			};
		}

		// Input is disabled after this step and enabled after the show start step. It is disabled
		// again after the text step and enabled once the final idle step ends, so input is only
		// let through while the item's text is showing.
		response01.FinishedCallback += UIManager.Instance.DisableInput;

		ResponseModel response02 = new ResponseModel(String.Empty, UserManager.Instance.User.Player.Id);
        response02.SetAction(new ActionModel(Define.Action.Id.ShowStart, item_id, true, create_position, UnitNodeHolder.TypeEnum.Bag_Item_loc));
        if (is_zoom)
        {
            response02.ZoomInCamera();
        }

		response02.FinishedCallback += () => {
			UIManager.Instance.EnableInput();
		};

		ResponseModel response03 = new ResponseModel(text, UserManager.Instance.User.Player.Id);
        response03.TalkWindowLocationType = Define.UI.Talk.WindowLocationTypeEnum.Center;
        response03.SetAction(new ActionModel(Define.Action.Id.ShowIdle, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), true);

		response03.FinishedCallback += () => {
			UIManager.Instance.DisableInput();
		};

		ResponseModel response04 = new ResponseModel(String.Empty, UserManager.Instance.User.Player.Id);
        // With is_bagin false and is_zoom false, response04 carries no action and acts as an empty
        // step in the chain.
        if (is_bagin)
        {
            response04.SetAction(new ActionModel(Define.Action.Id.BagIn, item_id));
        }
        if (is_zoom)
        {
            response04.ZoomOutCamera();
        }

		ResponseModel response05 = new ResponseModel(String.Empty, UserManager.Instance.User.Player.Id);
		response05.SetAction(new ActionModel(Define.Action.Id.Idle), true);

		response05.FinishedCallback += () => {
			UIManager.Instance.EnableInput();
		};

		// The links run 01→02→03→04→05, which makes response05 the tail, so end_response is linked
		// after it.
		response04.AddNextResponse(response05);

        response03.AddNextResponse(response04);
        response02.AddNextResponse(response03);
        response01.AddNextResponse(response02);

        if (end_response != null)
        {
            response05.AddNextResponse(end_response);
        }

        return response01;
    }



    //---------------------------------------------------------------------
    // ガジェット使用時の演出
    //---------------------------------------------------------------------
    public static ResponseModel CreateUsingGadgetResponse(int item_id, string item_name,
        ResponseModel end_response = null)
    {
        Vector3 create_position = -Camera.main.transform.forward;
        (create_position.y) = (0f);

        // The second argument is a fixed 100 here, where the item chain passes the player's Id.
        // The sound id and the camera zoom are also fixed instead of coming from parameters.
        ResponseModel response01 = new ResponseModel(null, 100);

		response01.FinishedCallback += () => {
			// SE
			DelaySoundPlayer.PlayOneShotSE(7100802, 0.45f, 1f);
		};

		ResponseModel response02 = new ResponseModel(null, 100);
        response02.SetAction(new ActionModel(Define.Action.Id.ShowStart, item_id, true, create_position, UnitNodeHolder.TypeEnum.Bag_Item_loc));
        response02.ZoomInCamera();

        GadgetGetUIController.Argument gadgetget_arg =
            new GadgetGetUIController.Argument(new int[] { item_id }, item_name);

        // This step opens the GadgetGet UI with a one-element id array and the item name, while
        // the item holds its idle show pose at the same create_position.
        ResponseModel response03 = new ResponseModel(100, Define.UI.TypeEnum.GadgetGet, gadgetget_arg);
        response03.SetAction(new ActionModel(Define.Action.Id.ShowIdle, item_id, true, create_position, UnitNodeHolder.TypeEnum.Bag_Item_loc), true);

        ResponseModel response04 = new ResponseModel(null, 100);
        response04.SetAction(new ActionModel(Define.Action.Id.Idle), true);
        response04.ZoomOutCamera();

        response01.AddNextResponse(response02);
        response02.AddNextResponse(response03);
        response03.AddNextResponse(response04);

        if (end_response != null)
        {
            response04.AddNextResponse(end_response);
        }

		return response01;
    }

	//ミニゲームチュートリアル選択肢
	public static void SetMiniGameTutorialChoiceResponse(ResponseModel response, Define.Scene.NameEnum minigame_scene, Define.Carnival.TypeEnum carnival_type, int event_id, int npc_id){

		//テキスト
		string yes_luke = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0002);
		string no_luke = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0003);
		string yes_lyica = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0004);
		string choice_none = MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027);


		//ミニゲームチュートリアルへ
		ResponseModel response01 = new ResponseModel(Define.UI.TypeEnum.MiniGameTutorial, new MiniGameTutorialUIController.Argument(carnival_type), yes_luke);
		//チュートリアル中、もしくは初見であることを登録
		response01.FinishedCallback += () => {
			UserManager.Instance.User.IsMiniGameTutorialChoice = true;
			UserManager.Instance.User.IsMiniGamePracticeMode = false;
		};
		// Each choice is added directly to the given response, so the four choices are siblings
		// under one parent rather than links in a chain.
		response.AddNextResponse(response01);

		//ミニゲームチュートリアルでないこと（ミニゲークリア済み）を登録し、ミニゲームへ
		ResponseModel response02 = new ResponseModel(String.Empty, npc_id, no_luke);
		// Both minigame choices queue the scene and force-queue event_id unless it is -1, then
		// switch scenes. They differ only in IsMiniGamePracticeMode, which is true here and false
		// in the next choice.
		response02.FinishedCallback += () => {
					UserManager.Instance.User.IsMiniGameTutorialChoice = false;
					UserManager.Instance.User.IsMiniGamePracticeMode = true;
			SceneManager.Instance.SetQueueingScene(minigame_scene);
			if (event_id != -1) {
				EventManager.Instance.ForceQueuingEvent (event_id);
			}

			// IsEventQueuing is checked after the optional force-queue, so an event queued
			// elsewhere also leads to GoToEvent even when event_id is -1.
			if (EventManager.Instance.IsEventQueuing) {
				SceneManager.Instance.GoToEvent ();
			} else {
				SceneManager.Instance.GoToQueueingScene ();
			}
			UserManager.Instance.User.Farm.SetCarnivalState(Define.Carnival.StateEnum.AfterEndEvent);
		};
		response.AddNextResponse(response02);

		//ミニゲームでないこと（ミニゲーム初見）を登録し、ミニゲームへ
		ResponseModel response03 = new ResponseModel(String.Empty, npc_id, yes_lyica);
		response03.FinishedCallback += () => {
			UserManager.Instance.User.IsMiniGameTutorialChoice = false;
			UserManager.Instance.User.IsMiniGamePracticeMode = false;
			SceneManager.Instance.SetQueueingScene(minigame_scene);
			if (event_id != -1) {
				EventManager.Instance.ForceQueuingEvent (event_id);
			}

			if (EventManager.Instance.IsEventQueuing) {
				SceneManager.Instance.GoToEvent ();
			} else {
				SceneManager.Instance.GoToQueueingScene ();
			}
			UserManager.Instance.User.Farm.SetCarnivalState(Define.Carnival.StateEnum.AfterEndEvent);
		};
		response.AddNextResponse(response03);

		//ミニゲームでないことを登録して終了
		ResponseModel response04 = new ResponseModel(String.Empty, npc_id, choice_none);
		// Declining clears both flags and requests no scene change.
		response04.FinishedCallback += () => {
			UserManager.Instance.User.IsMiniGameTutorialChoice = false;
			UserManager.Instance.User.IsMiniGamePracticeMode = false;
		};
		response.AddNextResponse(response04);
	}
}
