/*
 * Runs the farm's work interaction with an NPC. When a collision with a command-holding object
 * begins, it pauses the daily scheduler, turns the player and the NPC toward each other, and feeds
 * a chain of ResponseModel nodes to a ResponseReader. A command that executes supplies its own
 * response. Otherwise CreateWorkResponse builds a talk tree and, chosen by NPC id, hangs one of
 * several shop menus under it. Shop leave nodes set mIsReturnChoice, so when the reader completes,
 * the state asks for Work again with the same object and command, and the menu is rebuilt with the
 * cursor restored from mChoiceNo. Purchase delegates run later, from the UI controllers, and
 * rewire the nodes' next responses at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IFarmState, but Update, LateUpdate and every input callback are empty. All progress
/// comes from the ResponseReader callbacks and the UI purchase delegates.
/// </summary>
public class FarmWorkState : IFarmState {

	/// <summary>
	/// Paused in BeginCallback and resumed in EndCallback; either step is skipped when this is
	/// null.
	/// </summary>
	private DailyScheduler mScheduler;
	/// <summary>
	/// BeginCallback needs this, and falls straight back to Free when it is null. It is also used
	/// to refresh the bag after a bag is shown, and as the parent for items displayed by the tool
	/// shop.
	/// </summary>
	private FarmPlayerController mPlayerController;
	/// <summary>
	/// Receives the animals bought in the animal shops, through AddAnimal.
	/// </summary>
	private AnimalGroupController mAnimalGroupController;
	/// <summary>
	/// Requests a state change: Free with two nulls to leave, or Work with the stored object and
	/// command to reopen the shop menu.
	/// </summary>
	private Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> mChangeStateCallback;
	/// <summary>
	/// Object whose command started this interaction. Its Id selects the NPC in CreateWorkResponse,
	/// so it must be set before that method runs.
	/// </summary>
	private ICommandHolderObject mCollidedObject;
	/// <summary>
	/// Plays the response chains. Its completion and choice callbacks, wired in the constructor,
	/// drive mIsReturnChoice and mChoiceNo.
	/// </summary>
	private ResponseReader mResponseReader;
	/// <summary>
	/// Command handed back with the Work request, so the next BeginCallback can run it again.
	/// </summary>
	private ICommand mStackedCommand;
	/// <summary>
	/// Set by a shop's leave node (end_shop) when that node finishes. The reader's completion
	/// callback and CreateWorkResponse both read it, and CreateWorkResponse clears it after
	/// building the tree.
	/// </summary>
	private bool mIsReturnChoice;
	/// <summary>
	/// Cursor index of the last choice made. It is restored as the initial choice when the menu is
	/// rebuilt, then reset to 0.
	/// </summary>
	private int mChoiceNo;
	/// <summary>
	/// Set by successful purchases. While it is true, the shop builders pick WorkEndTextId1 over
	/// WorkEndTextId2 for the closing line. It is cleared only when a conversation ends without
	/// returning to the menu.
	/// </summary>
	private bool mIsBought;

	#region IState

	// Constructor.
	public FarmWorkState(DailyScheduler scheduler, FarmPlayerController player, FarmCameraController camera, NpcGroupController npc,
                         AnimalGroupController animal, Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> callback) {
		this.mScheduler = scheduler;
		this.mPlayerController = player;
		this.mAnimalGroupController = animal;
		this.mChangeStateCallback = callback;
		// The camera and NPC controllers are only handed to the reader; the state keeps no
		// reference to them.
		this.mResponseReader = new ResponseReader(player, camera, npc);
		// Runs when the reader finishes a chain. If a leave node set mIsReturnChoice, the state
		// asks for Work again with the same object and command. Otherwise the purchase flag is
		// cleared and the state returns to Free.
		this.mResponseReader.CompletedCallback += delegate () {
			if(this.mIsReturnChoice) {
				this.mChangeStateCallback(Define.Scene.Farm.StateEnum.Work, this.mCollidedObject, this.mStackedCommand);
			} else {
				this.mIsBought = false;
				this.mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
			}
		};
		// On each choice, the choices window's current cursor is copied into mChoiceNo. If that
		// window controller is not found, the previous index is kept.
		this.mResponseReader.SelectChoiceCallback += delegate () {
			ChoicesWindowUIController ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.ChoicesWindow) as ChoicesWindowUIController;
			if(null != ui) {
				this.mChoiceNo = ui.GetCursorIndex();
			}
		};
	}

	// CollisionEvent開始時に呼ばれるコールバック.
	// 引　数: 接触したコライダー
	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
		// The pause comes first, so the scheduler is held even on the early exit below;
		// EndCallback resumes it.
		if(null != this.mScheduler) {
			this.mScheduler.Pause();
		}

		// Without an object, a command or the player there is nothing to face or run, so the state
		// goes back to Free at once.
		if(null == collided_obj || null == stacked_command || null == this.mPlayerController) {
			this.mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
			return;
		}
		this.mCollidedObject = collided_obj;
		this.mStackedCommand = stacked_command;

		// NPCをユーザーの方向へ向かせる.
		NpcModel npc = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(collided_obj.Id);
		// The NPC turns toward the player only when it has an NpcModel, its status lacks the Stop
		// bit and its unit is not playing the Work action. A stopped or working NPC keeps its
		// pose.
		if(null != npc && !BitUtility.Has(npc.Status, Define.Character.Npc.AI.StatusEnum.Stop) && !collided_obj.UnitController.IsPlaying(Define.Action.Id.Work)) {
			collided_obj.NavMeshAgentController.LookAt(this.mPlayerController.LocalPosition);
		}

		// Playerをコマンドを持つキャラクターの方に向かせる.
		this.mPlayerController.LookAt(this.mCollidedObject.LocalPosition);

		ResponseModel response = null;
		// A command that executes yields its own response. If executing it also queued an event,
		// the scene jumps to the event and the response is not read.
		if(stacked_command.Execute(out response)) {
            if(SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing) {
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
            } else {
                this.mResponseReader.Read(response);
            }
        } else {
			// When the command does not execute, the work tree is built from the stored object and
			// the current return flags.
			this.mResponseReader.Read(this.CreateWorkResponse());
		}
	}

	// Update呼び出し時に呼ばれるコールバック.
	public void Update() {
	}

	// LateUpdate呼び出し時に呼ばれるコールバック.
	public void LateUpdate() {
	}

	// CollisionEvent終了時に呼ばれるコールバック.
	public void EndCallback() {
		// Undoes BeginCallback in reverse order: the player's look-at is stopped, then the
		// scheduler is resumed. Each step has its own null check.
		if(null != this.mPlayerController) {
			this.mPlayerController.FinishLookAt();
		}

		if(null != this.mScheduler) {
			this.mScheduler.Resume();
		}
	}

	// ボタン入力イベント（Down）.
	// 引　数: 入力状態
	public void InputButtonDownCallback(InputButtonModel buttons) {
	}

	// ボタン入力イベント（Button）.
	// 引　数: 入力状態
	public void InputButtonCallback(InputButtonModel buttons) {
	}

	// ボタン入力イベント（Up）.
	// 引　数: 入力状態
	public void InputButtonUpCallback(InputButtonModel buttons) {
	}

	// アナログスティック左の入力イベント.
	// 引　数: 入力状態
	public void InputAnalogStickLCallback(Vector2 state) {
	}

	// アナログスティック左の入力リリースイベント.
	public void InputAnalogStickLReleaseCallback() {
	}

	// アナログスティック右の入力イベント.
	// 引　数: 入力状態
	public void InputAnalogStickRCallback(Vector2 state) {
	}

	// アナログスティック右の入力リリースイベント.
	public void InputAnalogStickRReleaseCallback() {
	}
	#endregion

	// NPCが話しかけられた時のレスポンスを生成します.
	private ResponseModel CreateWorkResponse() {
		// Builds the conversation tree for the NPC of mCollidedObject, or returns null when the
		// user has no such NPC. On a first visit, start_response leads to work_response and
		// end_response; the shop options hang under work_response, and end_response goes on to the
		// ordinary talk. When mIsReturnChoice is set, the options hang directly under
		// start_response instead.
		NpcModel npc = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(this.mCollidedObject.Id);
		if(null == npc) {
			return null;
		}

        TextMasterCollection npc_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster;

		// 会話処理
		ResponseModel start_response = new ResponseModel(npc_text.GetText(npc.Master.WorkStartTextId), npc.Id);
        start_response.SetVoiceId(npc_text.GetVoiceId(npc.Master.WorkStartTextId));

		// 作業開始
		ResponseModel work_response = new ResponseModel(string.Empty, npc.Id, npc_text.GetText(Define.Text.Common.ID_0000_0000));

		// 作業終了
		ResponseModel end_response = new ResponseModel(string.Empty, npc.Id, npc_text.GetText(Define.Text.Common.ID_0000_0001));

		// 今の会話
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		// The ordinary talk line is computed from quest count, weather, season and clock. It is
		// the tail of the first-visit chain, and it is returned on its own for a Korobokkur that
		// is missing or already assisting.
		ResponseModel talk_response = npc.Talk(
			SingletonMonoBehaviour<UserManager>.Instance.User.GetQuestNum(), user.GetCurrentWeather(),
			user.Time.Season, user.Time.Hour, user.Time.Minute,
			false
		);

		// 特殊応答
		switch(npc.Id) {
			//--------------------------
			// IDマスターを使わない場合
			//--------------------------
			case 108: // 鶏小屋
				// The NPC id picks a shop builder. Most builders receive start_response as their
				// root when returning to the menu, and work_response otherwise. The two animal
				// shops also get the collided unit's Top_Fix node, which is later passed to the
				// naming keyboard.
				this.AddChickenShopResponse((this.mIsReturnChoice) ? start_response : work_response, npc, this.mCollidedObject.UnitController.GetNode(UnitNodeHolder.TypeEnum.Top_Fix));
				break;
			case 112: // 家畜小屋
				this.AddCattleAndSheepShopResponse((this.mIsReturnChoice) ? start_response : work_response, npc, this.mCollidedObject.UnitController.GetNode(UnitNodeHolder.TypeEnum.Top_Fix));
				break;
			case 114: // ガービル
				this.AddCraftShopResponse((this.mIsReturnChoice) ? start_response : work_response, npc);
				break;
			case 115: // のんき
				this.AddBlackSmithResponse((this.mIsReturnChoice) ? start_response : work_response, npc);
				break;
			case 117: // ルクル
				// The builders for ids 117, 121 and 125 always receive work_response. They add no
				// leave node that sets mIsReturnChoice, so their visits end after one purchase or
				// a leave rather than returning to the menu.
				this.AddVarietyShopResponse(work_response, npc);
				break;
			case 121: // 慈悲戦士
				this.AddHospitalShopResponse(work_response, npc);
				break;
			case 123: // メタ
				this.AddCookingShopResponse((this.mIsReturnChoice) ? start_response : work_response, npc);
				break;
			case 125: // 日與
				this.AddFishingTackleShopResponse(work_response, npc);
				break;
			default: // コロポックル
				// Any other id is looked up in the Korobokkur id list. An id found in neither list
				// only gets the ordinary talk appended under work_response.
				if(-1 != System.Array.IndexOf(Define.Character.Korobokkur.NPC_IDS, npc.Id)) {
					KorobokkurModel korobokkur = SingletonMonoBehaviour<UserManager>.Instance.User.GetKorobokkur(npc.Id);
					// A Korobokkur with no model, or one already assisting, gets no shop. The
					// plain talk response is returned, and the nodes built above are dropped.
					if(null == korobokkur || korobokkur.IsAssisting) {
						return talk_response;
					}
					this.AddKorobokkurShopResponse((this.mIsReturnChoice) ? start_response : work_response, npc, korobokkur.AssistTypeTextId);
				} else { // ありえないけれど
					work_response.AddNextResponse(talk_response);
				}
				break;
		}

		// Linking happens after the shop builders have filled work_response. On a first visit
		// start_response gets its two branches, and end_response leads on to the talk.
		if(!this.mIsReturnChoice) {
			start_response.AddNextResponse(work_response);
			start_response.AddNextResponse(end_response);
			end_response.AddNextResponse(talk_response);
		} else {
			// Shows the choices at once, with the cursor on mChoiceNo. For example, if the player
			// last picked index 1, the rebuilt menu opens with index 1 selected.
			start_response.IsShowChoiceImmidiately = true;
			start_response.InitialChoiceIndex = this.mChoiceNo;
		}
		// Both values are consumed here. A later tree is built in first-visit mode unless a leave
		// node sets the flag again.
		this.mIsReturnChoice = false;
		this.mChoiceNo = 0;

		return start_response;
	}

	// アイテムを持つレスポンスを生成します.
	private ResponseModel CreateShowBagResponse(int item_id, ResponseModel end_response = null) {
		// Builds the chain pc, item, talk, idle, then the optional end_response, for the player
		// showing a newly bought bag. The direction toward the camera, flattened onto the ground
		// by zeroing y, is passed to the ShowStart action.
		Vector3 dir = -Camera.main.transform.forward;
		dir.y = 0f;
		//-----------------------------------------------------------------------------
		// プレイヤーの設定
		//-----------------------------------------------------------------------------
		ResponseModel pc = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		// 実行完了時呼ばれるコールバックを指定（最初の会話ではしたい処理）
		pc.FinishedCallback += delegate () {
			// Input is toggled node by node: it goes off after pc, back on after item, off after
			// talk and on again after idle.
			DelaySoundPlayer.PlayOneShotSE(Define.Sound.GetShowActionSoundId(Define.Sound.ShowActionSETypeEnum.GetBag), 0.45f, 1f);
		};
		pc.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.DisableInput;

		//-----------------------------------------------------------------------------
		// 手に持つ動き
		//-----------------------------------------------------------------------------
		ResponseModel item = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		// プレイヤーのアクション設定
		item.SetAction(new ActionModel(Define.Action.Id.ShowStart, item_id, true, dir, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);

		// カメラの外部カメラ変更有効
		item.ZoomInCamera();

		// アクション終了時のコールバック指定
		item.FinishedCallback += delegate () {
			SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
		};

		//-----------------------------------------------------------------------------
		// カバン紹介
		//-----------------------------------------------------------------------------
		ResponseModel talk = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Item.GetBagNarrationTextId(item_id)), SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		// 会話ウィンドウの位置指定
		talk.TalkWindowLocationType = Define.UI.Talk.WindowLocationTypeEnum.Center;

		// 話てる間アイテムを持った状態にしておく
		talk.SetAction(new ActionModel(Define.Action.Id.ShowIdle, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), true);

        // アクション終了時のコールバック指定
        talk.FinishedCallback += delegate () {
			SingletonMonoBehaviour<UIManager>.Instance.DisableInput();
		};

		//-----------------------------------------------------------------------------
		// アイテム片付け
		//-----------------------------------------------------------------------------
		ResponseModel idle = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		// プレイヤーのアクション設定
		idle.SetAction(new ActionModel(Define.Action.Id.Idle, -1, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), true);

		// カメラの外部カメラ変更無効
		idle.ZoomOutCamera();

		// アクション終了時のコールバック指定
		idle.FinishedCallback += delegate () {
			SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
		};
		// UpdateBag runs after the final put-away step. By then the purchase callback has already
		// put the bag into the inventory.
		idle.FinishedCallback += delegate () {
            this.mPlayerController.UpdateBag();
		};

		// 終了時レスポンス
		if(null != end_response) {
			// end_response, when given, follows the put-away step. CreateVarietyShopResponse
			// passes none, so its chain ends there.
			idle.AddNextResponse(end_response);
		}

		//-----------------------------------------------------------------------------
		// 各種接続
		//-----------------------------------------------------------------------------
		talk.AddNextResponse(idle);
		// Links are made back to front, and pc, the head, is returned.
		item.AddNextResponse(talk);
		pc.AddNextResponse(item);
		return pc;
	}

	// アイテムを食べるレスポンスを生成する.
	private ResponseModel CreateEatItemResponse(int item_id, ResponseModel end_response = null) {
		// Has the same shape as CreateShowBagResponse, but for eating. pc plays the cooking sound,
		// item lifts the item toward the camera, talk plays Eat with no text, and idle returns to
		// Idle and zooms out before end_response. Unlike the bag chain, it toggles no input and
		// refreshes no bag.
		Vector3 dir = -Camera.main.transform.forward;
		dir.y = 0f;
		//-----------------------------------------------------------------------------
		// プレイヤーの設定
		//-----------------------------------------------------------------------------
		ResponseModel pc = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		// 実行完了時呼ばれるコールバックを指定（最初の会話ではしたい処理）
		pc.FinishedCallback += delegate () {
			DelaySoundPlayer.PlayOneShotSE(Define.Sound.GetShowActionSoundId(Define.Sound.ShowActionSETypeEnum.Cooking), 0.45f, 1f);
		};

		//-----------------------------------------------------------------------------
		// 手に持つ動き
		//-----------------------------------------------------------------------------
		ResponseModel item = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		// プレイヤーのアクション設定
		item.SetAction(new ActionModel(Define.Action.Id.ShowStart, item_id, true, dir, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);

		// カメラの外部カメラ変更有効
		item.ZoomInCamera();

		//-----------------------------------------------------------------------------
		// 食べる
		//-----------------------------------------------------------------------------
		ResponseModel talk = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

		// アクションを設定する
		talk.SetAction(new ActionModel(Define.Action.Id.Eat, item_id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);

		//-----------------------------------------------------------------------------
		// アイテム片付け
		//-----------------------------------------------------------------------------
		ResponseModel idle = new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
		// This Idle action carries no item or node, unlike the put-away action in the bag chain.
		idle.SetAction(new ActionModel(Define.Action.Id.Idle), true);

		// カメラの外部カメラ変更無効
		idle.ZoomOutCamera();

		// 終了時レスポンス
		if(null != end_response) {
			idle.AddNextResponse(end_response);
		}

		//-----------------------------------------------------------------------------
		// 各種接続
		//-----------------------------------------------------------------------------
		talk.AddNextResponse(idle);
		item.AddNextResponse(talk);
		pc.AddNextResponse(item);
		return pc;
	}

	// 動物のショップ一覧を取得する.
	private ShopItemDataModel[] ConvertAnimalShopItemDatas(ShopMasterModel[] animal_shop_datas) {
		// Builds rows for an animal shop. Bells that CanSaleBell rejects are skipped, and so are
		// tools the user already owns. Every row shows price and count; OK and cancel appear only
		// for tools.
		List<ShopItemDataModel> shopitem_datas = new List<ShopItemDataModel>(animal_shop_datas.Length);
		for(int i = 0; i < animal_shop_datas.Length; i++) {
			if(Define.Item.IsBell(animal_shop_datas[i].ItemId) && !Define.Item.CanSaleBell(animal_shop_datas[i].ItemId)) {
				continue;
			}
			ItemModel item = new ItemModel(animal_shop_datas[i].ItemId);
			if(item.IsTool && SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(item.Id)) { // アイテムを保持していたら表示しない
				continue;
			}
			shopitem_datas.Add(new ShopItemDataModel(
				animal_shop_datas[i].Id, animal_shop_datas[i].ItemId, item.Name, item.Description,
				animal_shop_datas[i].Price, item.Master.AtlasId, item.Id,
				true, item.IsTool, item.IsTool, true
			));
		}
		return shopitem_datas.ToArray();
	}

	// 動物を追加する.
	private void AddAnimal(int animal_id, string name) {
		// An id of -1 means no animal, and nothing is added. A new animal is warped to its hook
		// position, told to wander from where it lands, and then the buy-animal achievement is
		// checked with its id.
		if(-1 != animal_id) {
			AnimalController animal = this.mAnimalGroupController.AddAnimal(animal_id, name);
			animal.WarpHookPosition();
			animal.NavMeshAgentController.Wander(animal.LocalPosition);
			// 実績開放処理
			SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckBuyAnimal(animal_id);
		}
	}

	//---------------------------- ショップ.

	// ルクルのショップレスポンスを追加する.
	private void AddVarietyShopResponse(ResponseModel root, NpcModel npc) {
        // back_response is the NPC's WorkEndTextId2 line, with its voice. The same node is shared
        // as the next node of every seasonal shop entry.
        ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.WorkEndTextId2), npc.Id);
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(npc.Master.WorkEndTextId2));

		// With building 123 above level 0, the user can browse all four seasons. Otherwise only
		// the current season is offered, as a single entry with no choice text.
		BuildingModel building = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(123); // レシピ本.
		if(null != building && 0 < building.Level) { // レシピをもっていたら.
			string text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1202_0001);
			// i runs from 0 to 3 and is cast to SeasonEnum. It both filters the stock and builds
			// each entry's label, by formatting the season name into text ID_1202_0001.
			for(int i = 0; i < 4; i++) {
				ResponseModel variety = this.CreateVarietyShopResponse(npc, i, string.Format(text, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(TextUtility.SeasonToTextId((Define.Time.SeasonEnum)i))));
				variety.AddNextResponse(back_response);
				root.AddNextResponse(variety);
			}

			// 選択肢なしだと戻れないので.
            ResponseModel back_res = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.WorkEndTextId2), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027));
            back_res.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(npc.Master.WorkEndTextId2));
			// back_res, which has choice text, is the extra option for leaving the seasonal list.
			root.AddNextResponse(back_res);
		} else { // レシピ本をもっていなかったら.
			// The current season is cast to int, for the same filter the seasonal entries use.
			ResponseModel variety = this.CreateVarietyShopResponse(npc, (int)SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, null);
			variety.AddNextResponse(back_response);
			root.AddNextResponse(variety);
		}
	}

	// ルクルの道具ショップアイテム一覧データを取得する.
	private ShopItemDataModel[] GetVarietyShopItemDatas(int season) {
		// Year 1 uses the first-year variety list, later years the full list. A row is skipped
		// when its Season is neither -1, which matches any season, nor the requested one.
		ShopMasterModel[] shop_datas = (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year == 1) ? SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetFirstYearVarietyShopDatas() : SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllVarietyShopDatas();
		List<ShopItemDataModel> shopitem_datas = new List<ShopItemDataModel>();
		int noseason = -1;
		// Only the bag one level above the current inventory is offered. With inventory level 2,
		// bag_level is 3 and every other bag is skipped.
		int bag_level = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.Level + 1;
		for(int i = 0; i < shop_datas.Length; i++) {
			ShopMasterModel data = shop_datas[i];
			if(data.Season != noseason && data.Season != season) {
				continue;
			}
			ItemModel item = new ItemModel(data.ItemId);
			if(Define.Item.IsBag(item.Id)) { // バッグ
				if(Define.Item.GetBagLevel(item.Id) != bag_level) {
					continue;
				}
				shopitem_datas.Add(new ShopItemDataModel(
					data.Id, data.ItemId, item.Name, item.Description,
					data.Price, item.Master.AtlasId, item.Id,
					false, true, true, false
				));
			} else {
				// Owned tools are hidden, and so are DLC items whose delivery event has already
				// finished.
				if(item.IsTool && SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(item.Id)) { // アイテムを保持していたら表示しない
					continue;
				}
				// DLCアイテムかつ配放済みの場合表示しない
				int delivery_event_id = Define.Event.DLCItemIdToEventId(data.ItemId);
				if(-1 != delivery_event_id && SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(delivery_event_id)) {
					continue;
				}
				// 通常アイテム
				bool is_show_price = !Define.Item.IsDLCItem(data.ItemId);
				bool is_show_ok_button = item.IsTool || Define.Item.IsDLCItem(data.ItemId);
				bool is_show_cancel_button = item.IsTool || Define.Item.IsDLCItem(data.ItemId);
				bool is_show_num = !Define.Item.IsDLCItem(data.ItemId);
				shopitem_datas.Add(new ShopItemDataModel(
					data.Id, data.ItemId, item.Name, item.Description,
					data.Price, item.Master.AtlasId, item.Id,
					is_show_price, is_show_ok_button, is_show_cancel_button, is_show_num
				));
			}
		}
		return shopitem_datas.ToArray();
	}

	// ルクルのショップレスポンスを作成する.
	private ResponseModel CreateVarietyShopResponse(NpcModel npc, int season, string choice_text) {
		ResponseModel response = null;
		// The delegate captures response, which is assigned by this statement before any purchase
		// can call the delegate. Each purchase builds a WorkEndTextId1 line, with voice, as its
		// reply.
		response = new ResponseModel(
			Define.UI.TypeEnum.ShopList,
			new ShopListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1202_0000),
				this.GetVarietyShopItemDatas(season),
				-1,
                delegate (ShopItemDataModel shop_item_data, int num) {
					ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.WorkEndTextId1), npc.Id);
                    back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(npc.Master.WorkEndTextId1));
                    // Item-model rows add num copies through Inventory.TryAddItem and check the
                    // shopping achievement. They then fall through to replace the next node with
                    // the bought line.
                    if (shop_item_data.IsItemModel) {
						ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
						SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
						SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc); // 実績開放処理
					} else {
						// バッグならば、開くようにする
						if(Define.Item.IsBag(shop_item_data.ItemId) && SingletonMonoBehaviour<UserManager>.Instance.User.TryAddItemToInventory(shop_item_data.ItemId, 0, 1)) {
							response.ClearNextResponses();
							response.AddNextResponse(this.CreateShowBagResponse(shop_item_data.ItemId));
							SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
							// 実績開放処理
							SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
							return;
						} else if(SingletonMonoBehaviour<UserManager>.Instance.User.TryAddItemToInventory(shop_item_data.ItemId, 0, 1)) { // 通常アイテムならば、開かずにそのまま終わる
							response.ClearNextResponses();
							response.AddNextResponse(back_response);
							SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
							// 実績開放処理
							SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
							return;
						}
					}
					// Reached by item-model purchases and by rows that did not fit. The default
					// next node is swapped for the bought line, and the UI is not popped.
					response.ClearNextResponses();
					response.AddNextResponse(back_response);
				}
			),
			choice_text
		);
		return response;
	}

	// ニワトリ小屋のショップに関するレスポンスを追加する.
	private void AddChickenShopResponse(ResponseModel root, NpcModel npc, Transform talker_node) {

		// テキストマスター
		TextMasterCollection text_master = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster;

		//-------------- 終了Response.
		ResponseModel end_shop = new ResponseModel(null, npc.Id);
		// AddChickenShopResponse adds, in order, a buy entry for each animal not shown in the
		// list, the list shop for displayed items, and a closing line. end_shop has null text;
		// when it finishes it sets mIsReturnChoice, so the reader's completion requests Work
		// again.
		end_shop.FinishedCallback += delegate () {
			this.mIsReturnChoice = true;
		};
		// 販売しない動物で購入するResponseを追加する.
		ShopMasterModel[] not_display_animal_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllNotDisplayChickenShopDatas();
		// Each hidden animal becomes its own entry, labelled by formatting the animal's name into
		// ID_1203_0002. Cancelling leads to end_shop, which is the default next node.
		if(null != not_display_animal_datas) {
			for(int i = 0; i < not_display_animal_datas.Length; i++) {

				ResponseModel buy_animal = null;

				// 動物マスター取得
				AnimalMasterModel animal_master = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal(not_display_animal_datas[i].ItemId);
				string name = text_master.GetText(animal_master.NameId);

				// 購入ウィンドウResponse
				BuyAnimalUIController.Argument buy_animal_arg = new BuyAnimalUIController.Argument(
					animal_master.Id, name, not_display_animal_datas[i].Price,
					delegate (bool is_success, int animal_id) {

						// OKならば.
						if(is_success) {

							// On a confirmed buy the default leave node is dropped. A naming
							// sequence is attached in its place: a start line, the software
							// keyboard, then an end line.
							buy_animal.ClearNextResponses();

							// 購入後チュートリアルイベントチェック.
							int tutorial_event_id = Define.Animal.GetBuyTutorialEventId(animal_id);
							// A purchase tutorial is pending when Define.Animal gives an id other
							// than -1 and that event has not finished.
							bool is_tutorial_event_exist = (-1 != tutorial_event_id && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(tutorial_event_id));

							// The keyboard starts from the species name and shows the NPC's name,
							// likability rate and talker node. Its submit delegate does the actual
							// adding.
							SoftwareKeyboardUIController.Argument naming_arg = new SoftwareKeyboardUIController.Argument(
                                1, 8,
                                text_master.GetText(animal_master.NameId), text_master.GetText(Define.Text.Narration.ID_6000_0010), text_master.GetText(Define.Work.ChickenShop.CONFIRM_ANIMAL_NAME_TEXT_ID), false, text_master.GetText(Define.Work.ChickenShop.EMPTY_ANIMAL_NAME_WARNING_TEXT_ID),
                                npc.Name, npc.LikabilityDegreeRate, talker_node,
                                delegate (string input_name) {
                                    // The animal is created only when a name is submitted. At that
                                    // point the shopping achievement is checked, any pending
                                    // tutorial is forced into the event queue, and the UI is
                                    // popped.
                                    this.AddAnimal(animal_id, input_name);
                                    // 実績開放処理
                                    SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
                                    if (is_tutorial_event_exist) {
                                        SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(tutorial_event_id);
                                    }
                                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                                }
                            );

							ResponseModel naming_res = new ResponseModel(string.Format(text_master.GetText(Define.Work.ChickenShop.NAMING_ANIMAL_START_TEXT_ID), name), npc.Id);
							ResponseModel naming_ui_res = new ResponseModel(Define.UI.TypeEnum.SoftwareKeyboard, naming_arg);
							ResponseModel naming_end_res = new ResponseModel(string.Format(text_master.GetText(Define.Work.ChickenShop.NAMING_ANIMAL_END_TEXT_ID), name), npc.Id);
							buy_animal.AddNextResponse(naming_res);
							naming_res.AddNextResponse(naming_ui_res);
							naming_ui_res.AddNextResponse(naming_end_res);
							// チュートリアルイベントが無かったら
							if(!is_tutorial_event_exist) {
								// Without a pending tutorial, the sequence returns to the menu
								// through end_shop and mIsBought is set. With one, the naming end
								// line has no next node, so the chain stops there and mIsBought is
								// left as it was.
								naming_end_res.AddNextResponse(end_shop);
								this.mIsBought = true;
							}
						}

                        // 購入ウィンドウを閉じる
                        SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                    }
				);
				// Created after its argument, because the delegate refers to buy_animal. The
				// window's delegate pops the UI whether or not the buy succeeded.
				buy_animal = new ResponseModel(
					Define.UI.TypeEnum.BuyAnimal, buy_animal_arg,
					string.Format(text_master.GetText(Define.Text.UI.ID_1203_0002), name)
				);
				buy_animal.AddNextResponse(end_shop); // キャンセル用

				root.AddNextResponse(buy_animal);
			}
		}

		ResponseModel shop = null;

		// Displayed items come through ConvertAnimalShopItemDatas. A purchase adds num items,
		// checks the achievement, points shop at end_shop and sets mIsBought.
		ShopListUIController.Argument arg = new ShopListUIController.Argument(
            text_master.GetText(Define.Text.UI.ID_1718_0006),
			this.ConvertAnimalShopItemDatas(SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllDisplayChickenShopDatas()), 
			-1,
            delegate (ShopItemDataModel shop_item_data, int num) {
				ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
				SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
				// 実績開放処理
				SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
				shop.ClearNextResponses();
				shop.AddNextResponse(end_shop);
				this.mIsBought = true;
			}
		);
		shop = new ResponseModel(
			Define.UI.TypeEnum.ShopList, arg,
			string.Format(text_master.GetText(Define.Text.UI.ID_1203_0002), text_master.GetText(Define.Text.UI.ID_1203_0001))
		);
		shop.AddNextResponse(end_shop);
		root.AddNextResponse(shop);

		//-------------- 最後のレスポンス.
		int response_id = (this.mIsBought) ? npc.Master.WorkEndTextId1 : npc.Master.WorkEndTextId2;
		// The closing text is chosen from mIsBought when the tree is built, not when it is shown.
		// After a purchase and a return to the menu, the rebuilt tree therefore uses
		// WorkEndTextId1.
		ResponseModel back_response = new ResponseModel(text_master.GetText(response_id), npc.Id, text_master.GetText(Define.Text.Common.ID_0000_0027));
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(response_id));
		root.AddNextResponse(back_response);
	}

	// 家畜小屋のショップに関するレスポンスを追加する.
	private void AddCattleAndSheepShopResponse(ResponseModel root, NpcModel npc, Transform talker_node) {

		// テキストマスター
		TextMasterCollection text_master = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster;

		//-------------- 終了Response.
		ResponseModel end_shop = new ResponseModel(null, npc.Id);
		// Follows the same structure as AddChickenShopResponse, with cattle-and-sheep shop data,
		// texts and list title.
		end_shop.FinishedCallback += delegate () {
			this.mIsReturnChoice = true;
		};
		// 販売しない動物で購入するResponseを追加する.
		ShopMasterModel[] not_display_animal_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllNotDisplayCattleAndSheepShopDatas();
		if(null != not_display_animal_datas) {
			for(int i = 0; i < not_display_animal_datas.Length; i++) {

				ResponseModel buy_animal = null;

				// 動物マスター取得
				AnimalMasterModel animal_master = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal(not_display_animal_datas[i].ItemId);
				string name = text_master.GetText(animal_master.NameId);

				// 購入ウィンドウResponse
				BuyAnimalUIController.Argument buy_animal_arg = new BuyAnimalUIController.Argument(
					animal_master.Id, name, not_display_animal_datas[i].Price,
					delegate (bool is_success, int animal_id) {

						// OKならば.
						if(is_success) {

							buy_animal.ClearNextResponses();

							// 購入後チュートリアルイベントチェック.
							int tutorial_event_id = Define.Animal.GetBuyTutorialEventId(animal_id);
							bool is_tutorial_event_exist = (-1 != tutorial_event_id && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(tutorial_event_id));

							SoftwareKeyboardUIController.Argument naming_arg = new SoftwareKeyboardUIController.Argument(
                                1, 8,
                                text_master.GetText(animal_master.NameId), text_master.GetText(Define.Text.Narration.ID_6000_0010), text_master.GetText(Define.Work.CattleAndSheepShop.CONFIRM_ANIMAL_NAME_TEXT_ID), false, text_master.GetText(Define.Work.CattleAndSheepShop.EMPTY_ANIMAL_NAME_WARNING_TEXT_ID),
                                npc.Name, npc.LikabilityDegreeRate, talker_node,
                                delegate (string input_name) {
                                    this.AddAnimal(animal_id, input_name);
                                    // 実績開放処理
                                    SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
                                    if (is_tutorial_event_exist) {
                                        SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(tutorial_event_id);
                                    }
                                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                                }
                            );

							ResponseModel naming_res = new ResponseModel(string.Format(text_master.GetText(Define.Work.CattleAndSheepShop.NAMING_ANIMAL_START_TEXT_ID), name), npc.Id);
							ResponseModel naming_ui_res = new ResponseModel(Define.UI.TypeEnum.SoftwareKeyboard, naming_arg);
							ResponseModel naming_end_res = new ResponseModel(string.Format(text_master.GetText(Define.Work.CattleAndSheepShop.NAMING_ANIMAL_END_TEXT_ID), name), npc.Id);
							buy_animal.AddNextResponse(naming_res);
							naming_res.AddNextResponse(naming_ui_res);
							naming_ui_res.AddNextResponse(naming_end_res);
							// チュートリアルイベントが無かったら
							if(!is_tutorial_event_exist) {
								naming_end_res.AddNextResponse(end_shop);
								this.mIsBought = true;
							}
						}

                        // 購入ウィンドウを閉じる
                        SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                    }
				);
				buy_animal = new ResponseModel(
					Define.UI.TypeEnum.BuyAnimal, buy_animal_arg,
					string.Format(text_master.GetText(Define.Text.UI.ID_1203_0002), name)
				);
				buy_animal.AddNextResponse(end_shop);

				root.AddNextResponse(buy_animal);
			}
		}

		ResponseModel shop = null;

		ShopListUIController.Argument arg = new ShopListUIController.Argument(
            text_master.GetText(Define.Text.UI.ID_1203_0000),
			this.ConvertAnimalShopItemDatas(SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllDisplayCattleAndSheepShopDatas()), 
			-1,
            delegate (ShopItemDataModel shop_item_data, int num) {
				ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
				SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
				// 実績開放処理
				SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
				shop.ClearNextResponses();
				shop.AddNextResponse(end_shop);
				this.mIsBought = true;
			}
		);
		shop = new ResponseModel(
			Define.UI.TypeEnum.ShopList, arg,
			string.Format(text_master.GetText(Define.Text.UI.ID_1203_0002), text_master.GetText(Define.Text.UI.ID_1203_0001))
		);
		shop.AddNextResponse(end_shop);
		root.AddNextResponse(shop);

		//-------------- 最後のレスポンス.
		int response_id = (this.mIsBought) ? npc.Master.WorkEndTextId1 : npc.Master.WorkEndTextId2;
		ResponseModel back_response = new ResponseModel(text_master.GetText(response_id), npc.Id, text_master.GetText(Define.Text.Common.ID_0000_0027));
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(response_id));
        root.AddNextResponse(back_response);
	}

	// ガービルのショップレスポンスを追加する.
	private void AddCraftShopResponse(ResponseModel root, NpcModel npc) {
		// end_shop sets mIsReturnChoice when it finishes. The builder adds, in order: a building
		// entry (only while nothing is under construction), the indoor and outdoor furniture
		// shops, a material shop and the closing line.
		ResponseModel end_shop = new ResponseModel(null, npc.Id);
		end_shop.FinishedCallback += delegate () {
			this.mIsReturnChoice = true;
		};

		// 建築の途中(工事が行われていないか).
		if(null == SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetUnderConstructionBuildingModel()) {
			// 建築ショップのResponseを追加する.
			ResponseModel build_shop = null;
			// When no building qualifies, the entry becomes a text line that leads back through
			// end_shop.
			CraftShopItemDataModel[] craft_shop_item_datas = this.GetBuildingShopItemDatas();
			if(0 == craft_shop_item_datas.Length) { // 配列の数が0個なら
                build_shop = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.CarpenterShop.NOTHING_BUILD_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1204_0001));
				build_shop.AddNextResponse(end_shop);
			} else {
				// 配列の数が1個以上なら
                CraftListUIController.Argument build_arg = new CraftListUIController.Argument(
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1204_0000),
					craft_shop_item_datas, 
					delegate (CraftShopItemDataModel data, int num) {
						// Starting construction clears the entry's next nodes, so the conversation
						// ends without reopening the menu, and mIsBought is left untouched.
						build_shop.ClearNextResponses();

						SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ConstructionStart(
							data.ItemId, SingletonMonoBehaviour<UserManager>.Instance.User.Time
						);

						// 建設開始時(工事中) ドラム缶のチュートリアルのみが発生
						int construction_event_id = Define.Building.GetConstructionStartEventId(data.ItemId, data.ItemLevel);
						// Without a construction-start event, the delegate returns before popping
						// the UI. Otherwise the event is forced into the queue and the UI is
						// popped.
						if(-1 == construction_event_id) {
							return;
						}
						SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(construction_event_id);
						SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
					}
				);
				build_shop = new ResponseModel(Define.UI.TypeEnum.CraftList, build_arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1204_0001));
				build_shop.AddNextResponse(end_shop);
			}
			root.AddNextResponse(build_shop);
		}
		// 屋内家具のショップレスポンスＯＮ
		ResponseModel indoor_furniture_shop = null;
		// end_shop serves as both the after-purchase node and the cancel node, so either way the
		// menu reopens.
		indoor_furniture_shop = this.CreateFurnitureShopResponse(end_shop, end_shop, false);
		root.AddNextResponse(indoor_furniture_shop);

		// 屋外家具のショップレスポンスＯＮ
		ResponseModel outdoor_furniture_shop = null;
		outdoor_furniture_shop = this.CreateFurnitureShopResponse(end_shop, end_shop, true);
		root.AddNextResponse(outdoor_furniture_shop);

		// 建築素材のショップレスポンスＯＮ
		ResponseModel material_shop = null;
		// A material purchase adds num items and returns through end_shop with mIsBought set. No
		// achievement check is made on this path.
		ShopListUIController.Argument arg = new ShopListUIController.Argument(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1204_0000),
			this.GetMaterialShopItemDatas(), 
			-1,
            delegate (ShopItemDataModel shop_item_data, int num) {
				ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
				SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
				material_shop.ClearNextResponses();
				material_shop.AddNextResponse(end_shop);
				this.mIsBought = true;
			}
		);
		material_shop = new ResponseModel(Define.UI.TypeEnum.ShopList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1204_0003));
		material_shop.AddNextResponse(end_shop);
		root.AddNextResponse(material_shop);

        // 最後のレスポンス自体は変えても良い
        int response_id = (this.mIsBought) ? npc.Master.WorkEndTextId1 : npc.Master.WorkEndTextId2;
		ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(response_id), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027));
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(response_id));
        root.AddNextResponse(back_response);
	}

	// ガービルの建築ショップアイテム一覧データを取得する.
	private CraftShopItemDataModel[] GetBuildingShopItemDatas() {
        // Three building ids are blocked until another building reaches a level: 126 and 125 must
        // be above 0, and 120 must be at least 2. Each remaining entry must then be the next level
        // of what the user already has.
        BuildingShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllBuildingShopDatas();
		List<CraftShopItemDataModel> shopitem_datas = new List<CraftShopItemDataModel>();

		for(int i = 0; i < shop_datas.Length; i++) {
			// ディナー等追加された場合に他建物でブロック.
			switch(shop_datas[i].BuildingId) {
				case 12120: // 氷室
					BuildingModel shedding = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(126);
					if(0 == shedding.Level) {
						continue;
					}
					break;
				case 12220: // 自動販売機
					BuildingModel roast_oven = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(125);
					if(0 == roast_oven.Level) {
						continue;
					}
					break;
				case 12310: // レストランのカウンター
					BuildingModel building = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(120);
					if(2 > building.Level) {
						continue;
					}
					break;
				default:
					break;
			}
			// An entry whose parent building the user lacks is offered only at level 1. With the
			// parent present, only the level right above it is offered: a parent at level 2 shows
			// only the level-3 entry.
			BuildingModel preset = new BuildingModel(shop_datas[i].BuildingId);
			BuildingModel prev_preset = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(preset.ParentId);
			if(null == prev_preset) {
				if(1 == preset.Level) {
					shopitem_datas.Add(new CraftShopItemDataModel(shop_datas[i]));
				}
			} else {
				if(prev_preset.Level == preset.Level - 1) {
					shopitem_datas.Add(new CraftShopItemDataModel(shop_datas[i]));
				}
			}
		}
		return shopitem_datas.ToArray();
	}

	// ガービルの家具ショップアイテム一覧データを取得する.
	private CraftShopItemDataModel[] GetFurnitureShopItemDatas(bool is_outdoor_furniture) {
		// Maps every furniture row for the indoor or outdoor side to a craft row, with no
		// filtering.
		FurnitureShopMasterModel[] shops = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetFurnitureShopDatas(is_outdoor_furniture);
		CraftShopItemDataModel[] craft_shop_item_datas = new CraftShopItemDataModel[shops.Length];
		for(int i = 0; i < shops.Length; i++) {
			craft_shop_item_datas[i] = new CraftShopItemDataModel(shops[i]);
		}
		return craft_shop_item_datas;
	}

	/// <summary>
	/// Builds material rows that show price and count but no OK or cancel buttons. No row is
	/// skipped.
	/// </summary>
	private ShopItemDataModel[] GetMaterialShopItemDatas() {
        ShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllMaterialShopDatas();
		ShopItemDataModel[] shopitem_datas = new ShopItemDataModel[shop_datas.Length];
		for(int i = 0; i < shop_datas.Length; i++) {
			ItemModel item = new ItemModel(shop_datas[i].ItemId);
			shopitem_datas[i] = new ShopItemDataModel(
				shop_datas[i].Id, shop_datas[i].ItemId, item.Name, item.Description,
				shop_datas[i].Price, item.Master.AtlasId, item.Id,
				true, false, false,true
			);
		}
		return shopitem_datas;
	}

	// 家具ショップのレスポンスを生成する.
	private ResponseModel CreateFurnitureShopResponse(ResponseModel bought_response, ResponseModel end_shop, bool is_outdoor_shop) {
		// furniture_shop is captured by the delegate and is assigned below, before any purchase
		// can run.
		ResponseModel furniture_shop = null;
        int text_id = Define.Text.UI.ID_1204_0000;
		FurnitureListUIController.Argument arg = new FurnitureListUIController.Argument(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(text_id),
			this.GetFurnitureShopItemDatas(is_outdoor_shop), 
			delegate (CraftShopItemDataModel data, int num) {
				// Each purchase first routes the entry to bought_response, then applies the item.
				furniture_shop.ClearNextResponses();
				furniture_shop.AddNextResponse(bought_response);

				ItemMasterModel item_data = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(data.ItemId);
				FurnitureMasterModel furniture_data = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(item_data.FurnitureId);
				// Type 5 and type 6 furniture are not stored in the inventory. They are set as
				// wall or floor furniture on the map of building 120 at its current level, which
				// GetBuildingId turns into a map id.
				if(5 == furniture_data.Type) { // 壁: ただちに使用開始
					BuildingModel building = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(120);
					int building_id = Define.Building.GetBuildingId(120, building.Level);
					SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(building_id).SetWallFurnitureId(item_data.FurnitureId);
				} else if(6 == furniture_data.Type) { // 床: ただちに使用開始
					BuildingModel building = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(120);
					int building_id = Define.Building.GetBuildingId(120, building.Level);
					SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(building_id).SetFloorFurnitureId(item_data.FurnitureId);
				} else {
					// Other furniture goes to the inventory, with the row's ItemLevel in the
					// quality slot and num as the count.
					SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(data.ItemId, data.ItemLevel, num, -1);
				}
				this.mIsBought = true;
			}
		);
		// Only the choice label differs between the indoor and outdoor shops; the list title is
		// ID_1204_0000 for both.
		int response_id = is_outdoor_shop ? Define.Text.UI.ID_1204_0006 : Define.Text.UI.ID_1204_0002;
		furniture_shop = new ResponseModel(Define.UI.TypeEnum.FurnitureList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(response_id));
		furniture_shop.AddNextResponse(end_shop);
		return furniture_shop;
	}

	// のんきのショップレスポンスを追加する.
	private void AddBlackSmithResponse(ResponseModel root, NpcModel npc) {

		// end_shop sets mIsReturnChoice. The entries are attached at the end in this order: tool
		// upgrades, minerals, makers (only when the user owns ID_HATSUMAKER), then the closing
		// line.
		ResponseModel end_shop = new ResponseModel(null, npc.Id);
		end_shop.FinishedCallback += delegate () {
			this.mIsReturnChoice = true;
		};

		//-------------- 道具のショップ.
		ResponseModel tool_shop = null;
		// An empty upgrade list becomes a text line that leads back through end_shop.
		CraftShopItemDataModel[] craft_shop_item_datas = this.GetUpgradeToolShopItemDatas();
		if(0 == craft_shop_item_datas.Length) { // 配列の数が0個なら
            tool_shop = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.BlackSmith.NOTHING_UPGRADE_TOOL_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0001));
            tool_shop.AddNextResponse(end_shop);
		} else {
			// 配列の数が1個以上なら
            CraftListUIController.Argument arg = new CraftListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0000),
				craft_shop_item_datas,
                delegate (CraftShopItemDataModel data, int num) {
                    // A crafted tool replaces the entry's next node with a show sequence: the
                    // upgrade line, then ShowStart, then a narration while the item is held, then
                    // Idle.
                    tool_shop.ClearNextResponses();

					// アイテム作成時の動物の鳴き声などがあるため特別アイテムを別に作成する.
					ResponseModel tool_shopping_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.BlackSmith.UPGRADED_TOOL_TEXT_ID), npc.Id);

					// アイテム作成中は入力無効にする.
					tool_shopping_response.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.DisableInput;

					ItemModel item = new ItemModel(data.ItemId);

					// item_obj is shared by two callbacks. It is created when the upgrade line
					// finishes, and destroyed, if it exists, when the narration finishes.
					GameObject item_obj = null;
					// Item描画.
					tool_shopping_response.FinishedCallback += delegate () {
						ItemFactory factory = new ItemFactory();
						// The item is parented to the player's Bag_Item_loc node with a fixed
						// offset and rotation; watering items use a separate pose.
						item_obj = factory.CreateShowItem(data.ItemId, this.mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Bag_Item_loc));
						if(null != item_obj) {
							if(Define.Item.IsWateringItem(data.ItemId)){
								item_obj.transform.localPosition = new Vector3(0.15f, 0.1f, -0.15f);
								item_obj.transform.localRotation = Quaternion.Euler(0f, -65f, 35f);
							} else {
								item_obj.transform.localPosition = new Vector3(0.1f, 0f, 0.4f);
								item_obj.transform.localRotation = Quaternion.Euler(-145f, 45f, 45f);
							}
						}

						// カメラの方を向く.
						Vector3 look_at = Camera.main.transform.position;
						// The player turns toward the camera only horizontally, because y is set
						// to the player's own height.
						look_at.y = this.mPlayerController.transform.position.y;
						this.mPlayerController.transform.LookAt(look_at);
						// SE
						DelaySoundPlayer.PlayOneShotSE(Define.Sound.GetShowActionSoundId(Define.Sound.ShowActionSETypeEnum.UpgradeTool), 0.45f, 1f);
					};

                    //-------------------------------
                    // 渡す時の流れ
                    //-------------------------------
					string narration = (Define.Item.IsWorstTool(data.ItemId)) ? SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0026) : SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0022);
                    // These three nodes use speaker id 100, with the ShowStart, ShowIdle and Idle
                    // actions. Input, disabled when the upgrade line finishes, is re-enabled when
                    // ShowStart ends.
                    ResponseModel show_start_response = new ResponseModel(string.Empty, 100);
                    show_start_response.SetAction(new ActionModel(Define.Action.Id.ShowStart), false);
					show_start_response.FinishedCallback += SingletonMonoBehaviour<UIManager>.Instance.EnableInput;
					
					// The item name is formatted into the narration. IsWorstTool items use
					// ID_6000_0026; others use ID_6000_0022.
					ResponseModel show_talk_response = new ResponseModel(string.Format(narration, item.Name), 100);
                    show_talk_response.SetAction(new ActionModel(Define.Action.Id.ShowIdle), true);
					show_talk_response.FinishedCallback += delegate () {
						// アイテム削除.
						if(null != item_obj) {
							GameObject.Destroy(item_obj);
						}
					};
					ResponseModel show_end_response = new ResponseModel(string.Empty, 100);
					show_end_response.SetAction(new ActionModel(Define.Action.Id.Idle), true);
					show_talk_response.AddNextResponse(show_end_response);
					show_start_response.AddNextResponse(show_talk_response);
					tool_shopping_response.AddNextResponse(show_start_response);

					// The show sequence is attached now, and the item goes into the inventory
					// right after, before any of its nodes plays.
					tool_shop.AddNextResponse(tool_shopping_response);

					// アイテム取得.
					SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(data.ItemId, data.ItemLevel, num, -1);
                    // 実績開放処理
                    SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);

					// 特別アイテム作製.
					int upgrade_event_id = Define.Event.CHARGE_TUTORIAL_EVENT_ID;
                    // For items that are neither fishing items nor IsWorstTool items, an
                    // unfinished charge tutorial is queued, and the sequence stops after Idle. In
                    // every other case Idle leads back to end_shop and mIsBought is set.
                    if (!Define.Item.IsFishingItem(data.ItemId) && !Define.Item.IsWorstTool(data.ItemId) && -1 != upgrade_event_id && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(upgrade_event_id)) {
						SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(upgrade_event_id);
					} else {
						show_end_response.AddNextResponse(end_shop);
						this.mIsBought = true;
					}
                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                }
			);
			tool_shop = new ResponseModel(Define.UI.TypeEnum.CraftList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0001));
			
			tool_shop.AddNextResponse(end_shop);
		}

		//-------------- 鉱石のショップ.
		ResponseModel mineral_shop = null;
		ShopItemDataModel[] shopitem_datas = this.GetMineralShopItemDatas();
		if(null == shopitem_datas || 0 == shopitem_datas.Length) { // 配列の数が0個なら
            // With nothing to sell, the entry is a text line with no next node, unlike the tool
            // fallback, which returns through end_shop.
            mineral_shop = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.BlackSmith.NOTHING_SALE_MINERAL_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0002));
		} else {
			// 配列の数が1個以上なら
            ShopListUIController.Argument arg = new ShopListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0000),
				shopitem_datas, 
				-1,
                delegate (ShopItemDataModel shop_item_data, int num) {
					ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
					SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
                    // 実績開放処理
                    SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
                    mineral_shop.ClearNextResponses();
					mineral_shop.AddNextResponse(end_shop);
					this.mIsBought = true;
				}
			);
			mineral_shop = new ResponseModel(Define.UI.TypeEnum.ShopList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0002));
			mineral_shop.AddNextResponse(end_shop);
		}

		//-------------- 製造機販売所.
		ResponseModel maker_shop = null;
		// The maker entry exists only while the user owns ID_HATSUMAKER. Otherwise maker_shop
		// stays null and is not attached.
		if(SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(Define.Item.ID_HATSUMAKER)) { // ハツメーカー所持で.
			CraftShopItemDataModel[] craft_data = this.GetMakerShopItemDatas();
			if(0 == craft_data.Length) { // 配列の数が0個なら
                maker_shop = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.BlackSmith.NOTHING_SALE_MAKER_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0003));
			} else {
				// 配列の数が1個以上なら
                CraftListUIController.Argument arg = new CraftListUIController.Argument(
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0000),
					craft_data,
                    delegate (CraftShopItemDataModel data, int num) {

						// 建築可能なら
						if(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.AddBuildingModel(data.ItemId)) {
							// A show-item sequence with the bought line is attached only when
							// AddBuildingModel accepts the maker. A refused maker keeps the
							// default next node, and the UI is just popped.
							ResponseModel after_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.BlackSmith.BOUGHT_MAKER_TEXT_ID), npc.Id);
							ResponseModel maker_shopping_response = ResponseUtility.CreateShowItemResponse(-1, data.Description, false, false, Define.Sound.ShowActionSETypeEnum.CreateMaker, after_response);

							maker_shop.ClearNextResponses();
							maker_shop.AddNextResponse(maker_shopping_response);
							// 実績開放処理
							SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
							// 特別アイテム作製.
							int building_event_id = Define.Work.BlackSmith.GetMakerTutorialEventId(data.ItemId);
							// A pending maker tutorial is queued, and the sequence stops after the
							// show. Otherwise the sequence returns through end_shop and mIsBought
							// is set.
							if(-1 != building_event_id && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(building_event_id)) {
								SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(building_event_id);
							} else {
								maker_shopping_response.AddNextResponse(end_shop);
								this.mIsBought = true;
							}
						}
                        SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                    }
				);
				maker_shop = new ResponseModel(Define.UI.TypeEnum.CraftList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1205_0003));
				maker_shop.AddNextResponse(end_shop);
			}
		}
			
		// 最後のレスポンス.
		int response_id = (this.mIsBought) ? npc.Master.WorkEndTextId1 : npc.Master.WorkEndTextId2;
        ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(response_id), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027));
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(response_id));

        // それぞれ接続.
        root.AddNextResponse(tool_shop);
		root.AddNextResponse(mineral_shop);
		if(null != maker_shop) {
			root.AddNextResponse(maker_shop);
		}
		root.AddNextResponse(back_response);
	}

	// のんきの道具製造所ショップアイテム一覧データを取得する.
	private CraftShopItemDataModel[] GetUpgradeToolShopItemDatas() {
		// Keeps an upgrade row only when all of these hold: its material, if set, is held in the
		// inventory or in storage; its event, if set, has finished; for a best tool, ID_HATSUMAKER
		// is owned; and for a worst tool, no same-type variant is owned and it has not been handed
		// to any NPC.
		UpgradeToolShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllUpgradeToolShopDatas();
		List<CraftShopItemDataModel> craftshop_datas = new List<CraftShopItemDataModel>();
		
		NpcModel[] npcs = SingletonMonoBehaviour<UserManager>.Instance.User.Npcs;

		for(int i = 0; i < shop_datas.Length; i++) {
			// 材料アイテムを所持していなければ表示しない.
			if(
                shop_datas[i].MaterialItemId1 != -1
                && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(shop_datas[i].MaterialItemId1, -1) == 0
                && SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(shop_datas[i].MaterialItemId1, -1, false) == 0
            ) {
				continue;
			}
			// イベントが完了してなければ表示しない.
			if(shop_datas[i].EventId != -1 && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(shop_datas[i].EventId)) {
				continue;
			}
			//　ハツメーカーを持っていなかったら表示しない.
			if(Define.Item.IsBestTool(shop_datas[i].ItemId) && !SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(Define.Item.ID_HATSUMAKER)) {
				continue;
			}
			// 下位アイテムの場合.
			if(Define.Item.IsWorstTool(shop_datas[i].ItemId)) {
				// 所持していれば表示しない.
				bool is_continue = false;
				// Owning any item of the same type hides the row. After that, the row is also
				// hidden if any NPC's hand-over list holds this exact id.
				int[] same_tool_item_ids = Define.Item.GetSameTypeItems(shop_datas[i].ItemId);
				foreach(int id in same_tool_item_ids) {
					if(SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(id)) {
						is_continue = true;
						break;
					}
				}
				if(is_continue) {
					continue;
				}
				// 渡し済みなら表示しない.
				foreach(NpcModel npc in npcs) {
					foreach(ItemModel handover in npc.HandOverItems) {
						if(handover.Id == shop_datas[i].ItemId) {
							is_continue = true;
							break;
						}
					}
					if(is_continue) {
						break;
					}
				}
				if(is_continue) {
					continue;
				}
			}

			craftshop_datas.Add(new CraftShopItemDataModel(shop_datas[i]));
		}
		return craftshop_datas.ToArray();
	}

	// のんきの鉱石ショップアイテム一覧データを取得する.
	private ShopItemDataModel[] GetMineralShopItemDatas() {
		// The mineral stock follows the highest tool level the user owns. Rows show price and
		// count, but no buttons.
		int max_level = Define.Item.GetMaxOwnToolLevel(); //持っている道具のレベルで売るものを判定する
        ShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetMineralShopDatas(max_level);
		List<ShopItemDataModel> shopitem_datas = new List<ShopItemDataModel>(shop_datas.Length);
		for(int i = 0; i < shop_datas.Length; i++) {
			ItemModel item = new ItemModel(shop_datas[i].ItemId);
			shopitem_datas.Add(new ShopItemDataModel(
				shop_datas[i].Id, shop_datas[i].ItemId, item.Name, item.Description,
				shop_datas[i].Price, item.Master.AtlasId, item.Id,
				true, false, false, true
			));
		}
		return shopitem_datas.ToArray();
	}

	// のんきの製造機ショップアイテム一覧データを取得する.
	private CraftShopItemDataModel[] GetMakerShopItemDatas() {
        MakerShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllMakerShopDatas();
		List<CraftShopItemDataModel> craftshop_datas = new List<CraftShopItemDataModel>();
		for(int i = 0; i < shop_datas.Length; i++) {
			BuildingMasterModel building_master = SingletonMonoBehaviour<MasterManager>.Instance.BuildingMaster.GetBuildingData(shop_datas[i].BuildingId);
			// A maker row is listed only when CheckBuildableMaker accepts its building's parent
			// id.
			if(Define.Building.CheckBuildableMaker(building_master.ParentId)) { // 1回でも建設した事があれば表示します.
				craftshop_datas.Add(new CraftShopItemDataModel(shop_datas[i]));
			}
		}
		return craftshop_datas.ToArray();
	}

	// メタのレストランショップに関するレスポンスを追加する.
	private void AddCookingShopResponse(ResponseModel root, NpcModel npc) {
		// 先に在庫更新する.
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UpdateRestaurantShopData(SingletonMonoBehaviour<UserManager>.Instance.User.Time);
		// The restaurant stock is refreshed against the current time before any list is read.
		// end_shop sets mIsReturnChoice. Each of the four entries (recipes, dishes, crops, cooking
		// tools) falls back to a text line with no next node when its list is empty.
		ResponseModel end_shop = new ResponseModel(null, npc.Id);
		end_shop.FinishedCallback += delegate () {
			this.mIsReturnChoice = true;
		};
		//-------------- レシピ
		ResponseModel recipe_shop = null;
		ShopItemDataModel[] shopitem_datas = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetRestaurantShopCookingRecipeItems();
		if(null == shopitem_datas || 0 == shopitem_datas.Length) { // 配列の数が0個なら
            recipe_shop = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.CookingShop.NOTHING_ON_SALE_RECIPE_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0001));
		} else {
			// 配列の数が1個以上なら
            ShopListUIController.Argument arg = new ShopListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0000),
				shopitem_datas, 
				-1,
                delegate (ShopItemDataModel shop_item_data, int num) {
					// レシピをUserに覚えさせる.
					SingletonMonoBehaviour<UserManager>.Instance.User.Farm.AddCookingRecipe(shop_item_data.ItemId);
					// 実績開放処理
					SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
					// ショップから消す.
					SingletonMonoBehaviour<UserManager>.Instance.User.Farm.RemoveCookingRecipeShopItem(shop_item_data.Id);
					// A bought recipe is learned, removed from the shop by its row id, and the
					// entry returns through end_shop.
					recipe_shop.ClearNextResponses();
					recipe_shop.AddNextResponse(end_shop);
					this.mIsBought = true;
				}
			);
			recipe_shop = new ResponseModel(Define.UI.TypeEnum.ShopList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0001));
			recipe_shop.AddNextResponse(end_shop);
		}

		//-------------- 料理
		ResponseModel dish_shop = null;
		shopitem_datas = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetRestaurantShopDishItems();
		if(null == shopitem_datas || 0 == shopitem_datas.Length) { // 配列の数が0個なら
            dish_shop = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.CookingShop.NOTHING_ON_SALE_DISH_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0002));
		} else {
			// 配列の数が1個以上なら
            ShopListUIController.Argument arg = new ShopListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0000),
				shopitem_datas, 
				-1,
                delegate (ShopItemDataModel shop_item_data, int num) {
					// A dish is not stored. Stamina recovers by the master's RecoveryValue, and
					// the eating chain from CreateEatItemResponse plays before end_shop; the UI is
					// popped.
					ItemModel bought_item = new ItemModel(shop_item_data.ItemId, 6, num, -1);
					// スタミナ回復
					SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.Recover(bought_item.Master.RecoveryValue);
					// 実績開放処理
					SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
					dish_shop.ClearNextResponses();
					dish_shop.AddNextResponse(this.CreateEatItemResponse(bought_item.Id, end_shop));
					this.mIsBought = true;
                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                }
			);
			dish_shop = new ResponseModel(Define.UI.TypeEnum.ShopList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0002));
			dish_shop.AddNextResponse(end_shop);
		}

		//-------------- 作物
		ResponseModel crop_shop = null;
		shopitem_datas = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetRestaurantShopCropItems();
		if(null == shopitem_datas || 0 == shopitem_datas.Length) { // 配列の数が0個なら
			crop_shop = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.CookingShop.NOTHING_ON_SALE_CROP_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0003));
		} else {
			// 配列の数が1個以上なら
            ShopListUIController.Argument arg = new ShopListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0000),
				shopitem_datas, 
				-1,
                delegate (ShopItemDataModel shop_item_data, int num) {
					// Crops are added to the inventory with num as the count, and the entry
					// returns to the menu without popping the UI.
					ItemModel bought_item = new ItemModel(shop_item_data.ItemId, 1, num, -1);
					// 作物描画のため格納する
					SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
					// 実績開放処理
					SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
					crop_shop.ClearNextResponses();
					crop_shop.AddNextResponse(end_shop);
					this.mIsBought = true;
				}
			);
			crop_shop = new ResponseModel(Define.UI.TypeEnum.ShopList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0003));
			crop_shop.AddNextResponse(end_shop);
		}

		//-------------- 調理器具
		ResponseModel cooking_tool = null;
		shopitem_datas = this.GetCookingToolShopItemDatas();
		if(null == shopitem_datas || 0 == shopitem_datas.Length) { // 配列の数が0個なら
			cooking_tool = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.CookingShop.NOTHING_ON_SALE_COOKING_TOOL_TEXT_ID), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0004));
		} else {
			// 配列の数が1個以上なら
            ShopListUIController.Argument arg = new ShopListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0000),
				shopitem_datas, 
				-1,
                delegate (ShopItemDataModel shop_item_data, int num) {
					SingletonMonoBehaviour<UserManager>.Instance.User.Farm.AddCookingTool(shop_item_data.ItemId);
					// 実績開放処理
					SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
					cooking_tool.ClearNextResponses();
					// A cooking tool is registered on the farm, and a show-item sequence leads
					// back to end_shop. The UI is popped here, unlike on the recipe and crop
					// paths.
					cooking_tool.AddNextResponse(ResponseUtility.CreateShowItemResponse(shop_item_data.ItemId, shop_item_data.Description, true, true, Define.Sound.ShowActionSETypeEnum.GetCookingTool, end_shop));
					this.mIsBought = true;
                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                }
			);
			cooking_tool = new ResponseModel(Define.UI.TypeEnum.ShopList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1206_0004));
			cooking_tool.AddNextResponse(end_shop);
		}

		root.AddNextResponse(recipe_shop);
		root.AddNextResponse(dish_shop);
		root.AddNextResponse(crop_shop);
		root.AddNextResponse(cooking_tool);
		// 最後のレスポンス.
		int response_id = (this.mIsBought) ? npc.Master.WorkEndTextId1 : npc.Master.WorkEndTextId2;
        ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(response_id), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027));
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(response_id));
        root.AddNextResponse(back_response);
	}

	// メタの調理器具ショップアイテム一覧データを取得する.
	private ShopItemDataModel[] GetCookingToolShopItemDatas() {
		// Owned tool ids are gathered first so each row can be checked with Array.IndexOf; a null
		// tool list skips the check. Rows hide price but show buttons and count, with a fixed
		// atlas id.
		RestaurantShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllCookingToolShopDatas();
		CookingToolModel[] tools = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CookingTools;
		int[] tool_ids = null;
		if(null != tools) {
			tool_ids = new int[tools.Length];
			for(int i = 0; i < tool_ids.Length; i++) {
				tool_ids[i] = tools[i].Id;
			}
		}
		List<ShopItemDataModel> shopitem_datas = new List<ShopItemDataModel>();
		for(int i = 0; i < shop_datas.Length; i++) {
			if(null != tool_ids && -1 != System.Array.IndexOf(tool_ids, shop_datas[i].ItemId)) { // 持っていたら表示しない.
				continue;
			}
			CookingToolModel item = new CookingToolModel(shop_datas[i].ItemId);
			shopitem_datas.Add(new ShopItemDataModel(
				shop_datas[i].Id, item.Id, item.Name, item.Description,
				shop_datas[i].Price, Define.Sprite.COOKING_TOOL_ATLAS_ID, item.Id,
				false, true, true, true
			));
		}
		return shopitem_datas.ToArray();
	}

	// コロポックルのショップレスポンスを追加する.
	private void AddKorobokkurShopResponse(ResponseModel root, NpcModel npc, int assist_type_text_id) {

		// アシスト依頼.
		if(SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.KOROBOKKUR_START_ASSIST_EVENT_ID)) { // アシスト解放
			// The assist entry appears only after the start-assist event has finished. Its default
			// next node is the refusal line. When the prompt finishes, the cannot-assist line is
			// swapped in if GetCanAssistKorobokkur is false; otherwise a successful
			// TryAssistKorobokkur swaps in the acceptance line, and a failed one leaves the
			// refusal line.
			ResponseModel to_assist_res = new ResponseModel(string.Empty, npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(assist_type_text_id));
			ResponseModel assist_positive_res = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.Korobokkur.GetAssistPositiveResponseTextId(npc.Id)), npc.Id);
			ResponseModel assist_negative_res = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.Korobokkur.GetAssistNegativeResponseTextId(npc.Id)), npc.Id);
			ResponseModel cant_assist_res = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.Korobokkur.GetCantAssistResponseTextId(npc.Id)), npc.Id);
			to_assist_res.FinishedCallback += delegate () {
				if(!SingletonMonoBehaviour<UserManager>.Instance.User.GetCanAssistKorobokkur(npc.Id)) { // 最大人数.
					to_assist_res.ClearNextResponses();
					to_assist_res.AddNextResponse(cant_assist_res);
				} else if(SingletonMonoBehaviour<UserManager>.Instance.User.TryAssistKorobokkur(npc.Id)) { // 残り時間の引き受け設定に成功したら.
					to_assist_res.ClearNextResponses();
					to_assist_res.AddNextResponse(assist_positive_res);
				}
			};
			to_assist_res.AddNextResponse(assist_negative_res);

			root.AddNextResponse(to_assist_res);
		}

		//-------------- 商品ショップ.
		ResponseModel to_shop_res = null;
        ShopItemDataModel[] shopitem_datas = this.GetKorobokkurShopItemDatas();
		if(null == shopitem_datas || 0 == shopitem_datas.Length) { // 配列の数が0個なら
            // With nothing to sell, the entry shows the NPC's nothing-to-sell line and has no
            // end_shop after it.
            to_shop_res = new ResponseModel(string.Empty, npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1207_0000));
			to_shop_res.AddNextResponse(new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.Korobokkur.GetNothingSellItemTextId(npc.Id)), npc.Id));
		} else {
			// 終了Response.
			System.Action end_shop_callback = delegate () {
				this.mIsReturnChoice = true;
			};
			// The callback is kept in a variable so that a purchase can detach it again. This list
			// passes SHOP_TRADE_ITEM_ID where other shops pass -1.
			ResponseModel end_shop = new ResponseModel(null, npc.Id);
			end_shop.FinishedCallback += end_shop_callback;

			// 配列の数が1個以上なら
            ShopListUIController.Argument arg = new ShopListUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1207_0000),
                shopitem_datas, Define.Work.Korobokkur.SHOP_TRADE_ITEM_ID,
				delegate (ShopItemDataModel shop_item_data, int num) {
					ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
					// The weather box is placed on the farm as goods instead of going into the
					// inventory.
					if(Define.Item.ID_WEATHER_BOX == bought_item.Id) { // 天気予報設置
						SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetGoodsAnchor(Define.Goods.ID_WEATHER_BOX, true);
					} else {
						SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
					}
                    
					// このアイテムで始まるEventがあったら配達する.
					EventMasterModel event_master = null;
					// Scans the tutorial event range for the first event whose HaveItemId matches
					// the bought item; only that first match is considered.
					for(int i = Define.Event.KOROBOKKUR_TOOL_TUTORIAL_START_EVENT_ID; i <= Define.Event.KOROBOKKUR_TOOL_TUTORIAL_END_EVENT_ID; i++) {
						event_master = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetEvent(i);
						if(null == event_master) {
							continue;
						}
						if(event_master.HaveItemId == bought_item.Id) {
							if(!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(i)) { // 未配達
								SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(i);
								// If that event is still unfinished, it is queued, and end_shop
								// stops setting mIsReturnChoice. The reader then moves to Free
								// instead of reopening the menu.
								end_shop.FinishedCallback -= end_shop_callback; // 配送後はイベントバトルに行くのでただの終了は表示しないように.
							}
							break;
						}
					}
					// The entry then plays the show-item sequence and returns through end_shop.
					to_shop_res.ClearNextResponses();
					to_shop_res.AddNextResponse(ResponseUtility.CreateShowItemResponse(shop_item_data.ItemId, shop_item_data.Description, true, true, Define.Sound.ShowActionSETypeEnum.GetSecretTool, end_shop));
					this.mIsBought = true;
                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                }
			);
			to_shop_res = new ResponseModel(Define.UI.TypeEnum.ShopList, arg, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1207_0000));
			to_shop_res.AddNextResponse(end_shop);
		}
		root.AddNextResponse(to_shop_res);
		
		// 最後のレスポンス.
        int response_id = (this.mIsBought) ? npc.Master.WorkEndTextId1 : npc.Master.WorkEndTextId2;
        ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(response_id), npc.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027));
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(response_id));
        root.AddNextResponse(back_response);
	}

	// コロポックルのショップアイテム一覧データを取得する.
	private ShopItemDataModel[] GetKorobokkurShopItemDatas() {
        // Filters in this order: owned tools; rows whose event has not finished; free rows that
        // are already possessed or, for furniture, already placed on any map floor chip; and items
        // that any NPC has been handed.
        ShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllKorobokkurShopDatas();
		List<ShopItemDataModel> shopitem_datas = new List<ShopItemDataModel>();
		
		NpcModel[] npcs = SingletonMonoBehaviour<UserManager>.Instance.User.Npcs;

		for(int i = 0; i < shop_datas.Length; i++) {
			ItemModel item = new ItemModel(shop_datas[i].ItemId);

			// ツールを持っていれば表示しない.
			if(item.IsTool && SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(item.Id)) {
				continue;
			}
			// 異人によってイベントが開始されていないと表示されない.
			if(-1 != shop_datas[i].EventId && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(shop_datas[i].EventId)) {
				continue;
			}
			// 無料アイテムの場合.
			if(0 == shop_datas[i].Price) {
				// 所持していれば表示しない.
				if(SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(shop_datas[i].ItemId)) {
					continue;
				}
				// 家具の場合.
				if(-1 != item.Master.FurnitureId) { // 家具
					// 設置済みならば表示しない.
					bool is_continue = false;
				    // Null maps and maps without floor chips are skipped. The first chip holding
				    // furniture with this id hides the row.
				    MapModel[] maps = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Maps;
			        foreach(MapModel map in maps) {
			            if(null == map) {
			                continue;
			            }
			            if(null == map.FloorChips) {
			                continue;
			            }
			            foreach(FloorChipModel floorchip in map.FloorChips) {
							if(!floorchip.HasFurniture) {
								continue;
							}

							if(floorchip.Furniture.Id == item.Master.FurnitureId) {
								is_continue = true;
								break;
							}
						}
						if(is_continue) {
							break;
						}
					}
					if(is_continue) {
						continue;
					}
				}
			}

			// 渡し済みなら表示しない.
			bool is_continue2 = false;
			foreach(NpcModel npc in npcs) {
				foreach(ItemModel handover in npc.HandOverItems) {
					if(handover.Id == shop_datas[i].ItemId) {
						is_continue2 = true;
						break;
					}
				}
				if(is_continue2) {
					break;
				}
			}
			if(is_continue2) {
				continue;
			}

            // OK and cancel buttons are shown for tools and for free rows; price and count are
            // shown for every row. The icon id is taken from the item master.
            bool is_show_ok_butotn = (item.IsTool || shop_datas[i].Price == 0) ? true : false;
            bool is_show_cancel_button = (item.IsTool || shop_datas[i].Price == 0) ? true : false;
            shopitem_datas.Add(new ShopItemDataModel(
				shop_datas[i].Id, shop_datas[i].ItemId, item.Name, item.Description,
				shop_datas[i].Price, item.Master.AtlasId, item.Master.Id,
				true, is_show_ok_butotn, is_show_cancel_button, true
			));
		}
		return shopitem_datas.ToArray();
	}

	// 日與のショップレスポンスを追加する.
	private void AddFishingTackleShopResponse(ResponseModel root, NpcModel npc) {
        // Adds a single list entry with no choice text and no end_shop. A purchase adds num items
        // and replaces the farewell with the WorkEndTextId1 line, so the visit ends after one
        // purchase.
        ResponseModel shop = null;

		ShopListUIController.Argument arg = new ShopListUIController.Argument(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1718_0008),
			this.GetFishingTackleShopItemDatas(),
			-1, 
			delegate (ShopItemDataModel shop_item_data, int num) {
				ResponseModel after_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.WorkEndTextId1), npc.Id);
                after_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(npc.Master.WorkEndTextId1));
                ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
				SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(bought_item.Id, bought_item.Quality, bought_item.Count, -1);
				shop.ClearNextResponses();
				shop.AddNextResponse(after_response);
			}
 		);

		shop = new ResponseModel(Define.UI.TypeEnum.ShopList, arg);

		//-------------- 終了Response.
		ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.WorkEndTextId2), npc.Id);
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(npc.Master.WorkEndTextId2));
        // The WorkEndTextId2 farewell stays as the next node when the list is left without buying.
        shop.AddNextResponse(back_response);

        root.AddNextResponse(shop);
	}

	// 日與のショップアイテム一覧データを取得する.
	private ShopItemDataModel[] GetFishingTackleShopItemDatas() {
        ShopMasterModel[] shop_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllFishingTackleShopDatas();
		List<ShopItemDataModel> shopitem_datas = new List<ShopItemDataModel>();
		// Tools the user already owns are hidden, and the OK and cancel buttons appear only for
		// tools.
		for(int i = 0; i < shop_datas.Length; i++) {
			ShopMasterModel data = shop_datas[i];
			ItemModel item = new ItemModel(data.ItemId);
			if(item.IsTool && SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(item.Id)) { // 道具で保持していたら表示しない.
				continue;
			}
			shopitem_datas.Add(new ShopItemDataModel(
				data.Id, data.ItemId, item.Name, item.Description,
				data.Price, item.Master.AtlasId, item.Id,
				true, item.IsTool, item.IsTool, true
			));
		}
		return shopitem_datas.ToArray();
	}

	// 病院のショップに関するレスポンスを追加する.
	private void AddHospitalShopResponse(ResponseModel root, NpcModel npc) {
		// 先に在庫更新する.
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UpdateHospitalShopData(SingletonMonoBehaviour<UserManager>.Instance.User.Time);

        ResponseModel shop = null;
        // The hospital stock is refreshed first. bought_response is built once and shared by every
        // purchase; it replaces the WorkEndTextId2 farewell.
        ResponseModel bought_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.WorkEndTextId1), npc.Id);
        bought_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(npc.Master.WorkEndTextId1));
        ShopListUIController.Argument shoplist_arg = new ShopListUIController.Argument(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1220_0000),
			this.GetHospitalShopItemDatas(), -1,
		    delegate (ShopItemDataModel shop_item_data, int num) {
			    ItemModel bought_item = new ItemModel(shop_item_data.ItemId, num);
                SingletonMonoBehaviour<UserManager>.Instance.User.TryAddItemToInventory(bought_item.Id, bought_item.Quality, bought_item.Count);
                // After the item is offered to the inventory, the farm is told which row was sold,
                // by its shop row id.
                SingletonMonoBehaviour<UserManager>.Instance.User.Farm.BoughtHospitalShopItem(shop_item_data.Id);
                // 実績開放処理
                SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckShopping(npc);
                shop.ClearNextResponses();
				shop.AddNextResponse(bought_response);
			}
		);
		shop = new ResponseModel(Define.UI.TypeEnum.ShopList, shoplist_arg);
		//-------------- 終了Response
        ResponseModel back_response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.WorkEndTextId2), npc.Id);
        back_response.SetVoiceId(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetVoiceId(npc.Master.WorkEndTextId2));
        shop.AddNextResponse(back_response);
        root.AddNextResponse(shop);
	}

	// 病院ショップアイテム一覧データを取得する
	private ShopItemDataModel[] GetHospitalShopItemDatas() {
		List<ShopItemDataModel> shopitem_datas = new List<ShopItemDataModel>();
        HospitalShopMasterModel data;
        // Daily stock comes first, and every daily row shows price, buttons and count. A null
        // daily list adds nothing.
        HospitalShopMasterModel[] daily_datas = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetDailySaleHospitalShopItems();
		if(null != daily_datas) {
			for(int i = 0; i < daily_datas.Length; i++) {
			    data = daily_datas[i];
				ItemModel daily_item = new ItemModel(data.ItemId);
				shopitem_datas.Add(new ShopItemDataModel(
					data.Id, daily_item.Id, daily_item.Name, daily_item.Description,
					data.Price, daily_item.Master.AtlasId, daily_item.Id,
					true, true, true, true
				));
			}
		}
        // A permanent row needs its required item, if set, and its finished event, if set.
        // Important items are hidden once owned, and only important items show buttons.
        HospitalShopMasterModel[] not_daily_datas = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetNotDailySaleHospitalShopDatas();
		for(int i = 0; i < not_daily_datas.Length; i++) {
		    data = not_daily_datas[i];
		    // 必要なアイテムを所持していない場合は出さない.
			if(-1 != data.NeedItemId && !SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(data.NeedItemId)) {
				continue;
			}
			// イベントが終了していない場合は出さない.
			if(-1 != data.EndEventId && !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(data.EndEventId)) {
				continue;
			}
			ItemModel item = new ItemModel(data.ItemId);
			//大切なアイテムの場合でももう所持していたら表示しない.
			if(item.Master.IsImportantItem && SingletonMonoBehaviour<UserManager>.Instance.User.IsPossessItem(item.Id)) {
				continue;
			}
			shopitem_datas.Add(new ShopItemDataModel(
				data.Id, data.ItemId, item.Name, item.Description,
				data.Price, item.Master.AtlasId, item.Id,
				true, item.Master.IsImportantItem, item.Master.IsImportantItem, true
			));
		}
		return shopitem_datas.ToArray();
	}
}
