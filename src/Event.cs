/*
 * Runs one queued story event as a scene. EventSceneController takes an event from EventManager,
 * queues asset loads, builds the event UI and drives a BelriBex.ScriptEngine each frame until the
 * script reports it has ended. LoadData must run first, because it dequeues the event and loads
 * its script. CreateScene then attaches the contents, camera, managers and an EventUIController to
 * the engine, and FixedCreate turns on per-frame updates. When the script ends, EndEvent undoes
 * forced weather, time and item slots and picks the next scene: another queued event, a map event,
 * or the queued scene. EventUIController is the UI side the engine calls into.
 */
using UnityEngine;
using System.Collections.Generic;
using BelriBex;

/// <summary>
/// Scene controller whose phases are Initialize, LoadData, CreateScene, FixedCreate and
/// DestroyScene; mIsEnableUpdate decides whether Update advances the script in a given frame.
/// </summary>
public class EventSceneController : SceneController
{
    //=========================================================================
	// Constant
    //=========================================================================

    //変数
    private const int SCRIPT_STACK_SIZE = 64;    //スクリプトのスタックサイズ

    //=========================================================================
	// Instance
    //=========================================================================
    // 内部変数
	private MultipleLoadHelper		    mLoadHelper			    = null;

    /// <summary>
    /// Created once in Initialize and reused for every script in this scene; LoadScriptData calls
    /// managerInit before each loadScript.
    /// </summary>
    private BelriBex.ScriptEngine mScriptEngine           = null;
    /// <summary>
    /// The event dequeued in BeginEvent, or null if the queue gave none. CallEvent loads other
    /// scripts without replacing it, so CallGoToScene re-queues this event and not the called one.
    /// </summary>
    private EventModel                  mCurrentEvent           = null;
    /// <summary>
    /// Set in CreateScene from Contents. It stays null when the event ends before that point, which
    /// is why EndEvent, EndScript, LoadScriptData and Update all check it.
    /// </summary>
    private EventContentsController     mEventContentsController = null;
    /// <summary>
    /// False while loading, after the script ends and after a scene jump; set true by FixedCreate
    /// and by a successful loadScript.
    /// </summary>
    private bool                        mIsEnableUpdate         = false;

	//=========================================================================
	// MonoBehavior functions
    //=========================================================================
    public override void Initialize()
	{
		base.Initialize();
		// One MultipleLoadHelper collects every load request in LoadData and is also handed to the
		// script engine.
		mLoadHelper = SystemUtility.AddComponentWithoutOverlap<MultipleLoadHelper>(gameObject);
		mScriptEngine = new BelriBex.ScriptEngine(mLoadHelper);
		// Script commands that start another event or switch scenes come back through these two
		// callbacks.
		mScriptEngine.AttachCallEvent(CallEvent);
		mScriptEngine.AttachCallGoToScene(CallGoToScene);
		mIsEnableUpdate = false;
	}

	/// <summary>
	/// With nothing queued, this calls end_callback at once and returns null. Otherwise it dequeues
	/// and loads the event first, then adds all requests and passes end_callback to
	/// ExecuteRequests.
	/// </summary>
	public override IMultipleLoadHelper LoadData(System.Action end_callback)
	{
		if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing == false) {
			end_callback();
			return null;
		}
			
		// BeginEvent loads the script, which sets mIsEnableUpdate to true on success. The next
		// line clears it again so the script does not advance before FixedCreate.
		BeginEvent();
		mIsEnableUpdate = false;

		AddLoadRequest (mLoadHelper);
		SingletonMonoBehaviour<AtlasFactory>.Instance.AddLoadRequest (mLoadHelper);
		SingletonMonoBehaviour<UIFactory>.Instance.AddLoadRequest (mLoadHelper);
		SingletonMonoBehaviour<UnitFactory>.Instance.AddLoadRequest (mLoadHelper);
		// Map and building loads take the user's current season and go through TryAddLoadRequest
		// instead of AddLoadRequest.
		SingletonMonoBehaviour<MapFactory>.Instance.TryAddLoadRequest (mLoadHelper, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
		SingletonMonoBehaviour<BuildingFactory>.Instance.TryAddLoadRequest (mLoadHelper, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
		SingletonMonoBehaviour<GroundFactory>.Instance.AddLoadRequest (mLoadHelper);
		SingletonMonoBehaviour<CropFactory>.Instance.AddLoadRequest (mLoadHelper);
		SingletonMonoBehaviour<FurnitureFactory>.Instance.AddLoadRequest (mLoadHelper);
		SingletonMonoBehaviour<ObstacleFactory>.Instance.AddLoadRequest (mLoadHelper);
		SingletonMonoBehaviour<GatheringFactory>.Instance.AddLoadRequest (mLoadHelper);

		mLoadHelper.ExecuteRequests(end_callback);
		//Please call after this.

		return mLoadHelper;
	}

	public override void CreateScene(System.Action end_callback)
	{
        //Please call before this.
        base.CreateScene(null);

        //-----------------------------------
        // ここで画面を初期化してください
        //-----------------------------------
        mEventContentsController = Contents.GetComponent<EventContentsController>();

        if (mCurrentEvent == null) //イベントがなかった場合、ここで終了
        {
            // The contents are deactivated but end_callback still runs, so scene creation
            // completes; Update then sees the null event and calls EndEvent.
            SystemUtility.Deactivate(mEventContentsController);

            if (end_callback != null)
                end_callback();
            return;
        }

        // An event with FinishTime forces season, hour, minute and weather to its values; EndEvent
        // clears both forced changes.
        if (mCurrentEvent.FinishTime != null)
        {
            TimeModel time = mCurrentEvent.FinishTime;
            SingletonMonoBehaviour<UserManager>.Instance.User.ForceChangeSeasonAndTime(time.OriginalSeason, time.Hour, time.Minute);
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Weather.ForceChangeWeather(mCurrentEvent.FinishWeather);
        }


        EventUIController ui_controller = new EventUIController();


        // Integer division keeps the digits above the millions. For example, id 81000123 gives 81,
        // which makes the second Initialize argument true.
        int category_id = mCurrentEvent.Id / 1000000;
        mEventContentsController.Initialize(ui_controller, category_id == 81);

        // For a replay the item slots are emptied temporarily; EndEvent restores them when
        // IsTemporallyEmptyItemSlots is set.
        if (SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent)
        {
            mEventContentsController.ToEmptyAllItemSlotsTemporally();
        }


        // The same EventUIController given to the contents is attached to the engine, so script
        // commands and contents share one UI state.
        mScriptEngine.Attach(  mEventContentsController 
                             , mEventContentsController.CameraController
                             , SingletonMonoBehaviour<FadeManager>.Instance
                             , SingletonMonoBehaviour<EffectFactory>.Instance
                             , SingletonMonoBehaviour<SoundManager>.Instance
                             , SingletonMonoBehaviour<UserManager>.Instance
                             , mEventContentsController.MapLoader
                             , ui_controller
                             , SingletonMonoBehaviour<EventManager>.Instance);

        // A zero-delta step advances the script once during creation, before FixedCreate allows
        // per-frame steps.
        mScriptEngine.updateScript(0.0f);

        if (end_callback != null)
            end_callback();
	}

    public override void FixedCreate()
	{
        // After this, Update advances the script by Time.deltaTime every frame.
        base.FixedCreate();
        //-----------------------------------
        // ここで画面を開いてください
        //-----------------------------------
        mIsEnableUpdate = true;
	}

    public override void DestroyScene()
	{
		// Pending requests on the shared helper are dropped before the base teardown.
		mLoadHelper.ClearRequest();
		//-----------------------------------
		// ここで画面を閉じてください
		//-----------------------------------
        
		//Please call after this.
		base.DestroyScene();
	}

    //=========================================================================
	// In-Class use
    //=========================================================================
    private void Update()
    {
        // A frame is skipped while updates are disabled, before CreateScene has set the contents,
        // and while the skip dialog is shown, so the script pauses during the dialog.
        if (!mIsEnableUpdate || mEventContentsController == null || mEventContentsController.IsShowSkipDialog)
            return;

        if(mCurrentEvent == null)
        {
            // The flag is cleared before EndEvent so this branch runs only once.
            mIsEnableUpdate = false;
            EndEvent();
            return;
        }
        

        // The end is checked right after each step, so EndScript runs in the same frame the script
        // finishes.
        mScriptEngine.updateScript(Time.deltaTime);
        if (mScriptEngine.isScriptProcessEnd())
            EndScript();
    }

    private void BeginEvent()
    {
        // FadeManager may not deactivate its root while the event runs; EndEvent sets this back to
        // true.
        SingletonMonoBehaviour<FadeManager>.Instance.SetAllowDeactivateRoot(false);

        mCurrentEvent = SingletonMonoBehaviour<EventManager>.Instance.DequeueActiveEvent();

        // When nothing was dequeued, EndEvent runs here, before CreateScene, so
        // mEventContentsController may still be null inside it.
        if (mCurrentEvent == null)
        {
            EndEvent();
            return;
        }

        LoadScriptData(mCurrentEvent);
    }

    /// <summary>
    /// Stops the engine call, writes the player's final position back, records the map event for
    /// non-replays, then ends the event.
    /// </summary>
    private void EndScript()
    {
        // Cleared first so Update cannot step the engine again during teardown.
        mIsEnableUpdate = false;
        mScriptEngine.finishScriptCall();

        if (mEventContentsController != null)
        {
            mEventContentsController.SyncPlayerPositionAndRotation();
        }

        if (!SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent)
        {
            //splitMap後にsplittedMapIdではなくてMapIdが入る事だけを期待
            SingletonMonoBehaviour<EventManager>.Instance.SetMapEvent(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);
        }

        EndEvent();
    }

    /// <summary>
    /// Finishes the engine and restores forced state, then chooses the next scene in this order: an
    /// event queued meanwhile, else a map event found by UpdateActiveMapEvent, else
    /// GoToQueueingScene.
    /// </summary>
    private void EndEvent()
    {
        // The engine is only null if Initialize has not run.
        if (mScriptEngine != null)
        {
            mScriptEngine.managerFinish();
        }

        SingletonMonoBehaviour<FadeManager>.Instance.SetAllowDeactivateRoot(true);

        var user = SingletonMonoBehaviour<UserManager>.Instance.User;
        // Undoes the weather and time forcing applied in CreateScene.
        user.Farm.Weather.ClearForceChangeWeather();
        user.ClearForceChangeTime();

        // mEventContentsController is null when the event ends before CreateScene has run.
        if (mEventContentsController != null && mEventContentsController.IsTemporallyEmptyItemSlots)
        {
            mEventContentsController.ResetTemporallyAllItemSlots();
        }

        //追加イベントが来ていたら問答無用でイベント
        if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
        }
        else//追加イベントが来ていなかったら、起動イベントを確認
        {
            SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();

            //起動イベントがあるなら、そのイベントに行く
            if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
            }
            else//なかったらマップ移動
            {
                SingletonMonoBehaviour<SceneManager>.Instance.GoToQueueingScene();
            }
        }
    }

    /// <summary>
    /// スクリプトからの呼び出し用のイベント再生
    /// </summary>
    public void CallEvent(int event_id)
    {
        // Re-initializes the same engine with the called event's script; mCurrentEvent keeps the
        // dequeued event.
        LoadScriptData(new EventModel(event_id));
    }

    /// <summary>
    /// Scene values outside the switch return before anything changes. For listed scenes the switch
    /// is requested, the current event is re-queued when is_go_back is true, and updates stop;
    /// EndEvent is not called on this path.
    /// </summary>
    public void CallGoToScene(Define.Scene.NameEnum scene, bool is_go_back)
    {
        switch (scene)
        {
            case Define.Scene.NameEnum.Title:         SingletonMonoBehaviour<SceneManager>.Instance.GoToTitle();      break;
            case Define.Scene.NameEnum.BugRace:       SingletonMonoBehaviour<SceneManager>.Instance.GoToBugRace();    break;
            case Define.Scene.NameEnum.Shooting:      SingletonMonoBehaviour<SceneManager>.Instance.GoToShooting();   break;
            case Define.Scene.NameEnum.Watermelon:    SingletonMonoBehaviour<SceneManager>.Instance.GoToWatermelon(); break;
            case Define.Scene.NameEnum.Lithography:   SingletonMonoBehaviour<SceneManager>.Instance.GoToLithography(); break;
            case Define.Scene.NameEnum.Movie:         SingletonMonoBehaviour<SceneManager>.Instance.GoToMovie();      break;
            case Define.Scene.NameEnum.Treasure:      SingletonMonoBehaviour<SceneManager>.Instance.GoToTreasure();   break;
            case Define.Scene.NameEnum.HorseRace:     SingletonMonoBehaviour<SceneManager>.Instance.GoToHorseRace();  break;
            default: return;
        }

        if (is_go_back)
        {
            SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(mCurrentEvent);
        }

        mIsEnableUpdate = false;
    }
    
    /// <summary>
    /// Resets the contents, registers the event as finished, sets the after-event date and time
    /// (non-replay only) and the event text, then loads the script bytes from an asset bundle.
    /// </summary>
    private void LoadScriptData(EventModel event_model)
    {
        if (mEventContentsController != null)
        {
            mEventContentsController.Reset();
        }

        // 完了したイベント（鑑賞イベントが対象）の登録
        SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.Register(event_model);

        if (!SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent)
        {
            //イベントの再生終了後のゲーム内時間要望を設定
            SetAfterEventDateTimeRequest(event_model);
        }

        // Text is set up before the script runs; EventUIController reads from this same
        // EventMaster through GetEventText.
        SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.SetupText(event_model.Id);

        // managerInit receives SCRIPT_STACK_SIZE (64) before every load.
        mScriptEngine.managerInit(SCRIPT_STACK_SIZE);
        // The asset is always requested with the BYTES extension and JAPAN language. A return of
        // -1 sends control straight to EndScript, which also ends the event and moves on to the
        // next scene.
        if (mScriptEngine.loadScript(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>(Define.Event.GetResourcePath(event_model.Id), Define.System.Extension.BYTES, Define.System.Language.JAPAN).bytes) != -1)
        {
            mScriptEngine.initScriptCall();
            mIsEnableUpdate = true;
        }
        else
        {
            EndScript();
        }
    }

    private void SetAfterEventDateTimeRequest(EventModel event_model)
    {
        // Events without master data leave the skip date and time requests untouched.
        if (event_model.Master == null)
        {
            return;
        }

        SingletonMonoBehaviour<EventManager>.Instance.SetSkipDateRequest(event_model.Master.AfterEventDate);
        SingletonMonoBehaviour<EventManager>.Instance.SetSkipTimeRequest(event_model.Master.AfterEventTime);
    }
}

/// <summary>
/// UI helper the script engine drives during an event. It opens talk bubbles, event talk windows,
/// choice windows, event images, name input and the end roll through UIManager, and reports waiting
/// states back as properties. CreateScene makes a new one for each event scene.
/// </summary>
public class EventUIController
{
    //定数
    private const float VOICE_FADE_OUT_TIME = 0.2f;

    //会話
    private TalkWindowUIController mTalkWindowUIController = null;

    //イベント会話
    private EventTalkWindowUIController mEventTalkWindowUIController = null;

    //イベント一枚絵
    private EventImageUIController mEventImageUIController = null;

    //エンドロール
    private EndRollUIController mEndRollUIController = null;

    //その他
    private EventMasterCollection mEventMaster = null;

    // 会話ウインドウを表示中のカウンタ（お喋り中は0以上の値）
    private int mTalkWindowCount = 0;

    // 一枚絵の管理
    private bool mIsWaitEventImage = false;

    /// <summary>
    /// Set true as soon as a choice is pending, even while the talk before the choices is still
    /// shown; only SelectChoiceCallback clears it.
    /// </summary>
    private bool mIsShowChoiceWindow = false;

    // 名前を伏せて表示するキャラクタのID
    private HashSet<int> mUnknownNameCharacterIds = new HashSet<int>();

    // 再生中のSE・ボイス管理
    private List<int> mPlayingVoiceKeyList = new List<int>();

    // 選択肢の結果
    private int mChoiceResult = -1;

    // 最新の入力文字
    private string mLatestInputText = null;

    public EventUIController()
    {
        // The EventMaster reference is taken once here; GetEventText reads all text from it.
        mEventMaster = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster;
    }

    //=========================================================================
    //public :
    //=========================================================================

    public bool IsTalking
    {
        // The counter rises with each talk shown and falls in CompletedTalkCallback;
        // SelectChoiceCallback sets it to 0.
        get { return mTalkWindowCount > 0; }
    }

    public int ChoiceResult
    {
        // Stays -1 until SelectChoiceCallback records a choice; ShowChoices sets it back to -1.
        get { return mChoiceResult; }
    }

    public bool IsWaitEventTalk
    {
        get { return (mEventTalkWindowUIController == null) ? false : mEventTalkWindowUIController.IsWait; }
    }

    public bool IsOpenedTalkWindow
    {
        // Also reads true when no bubble is held, which is the state after CompletedTalkCallback
        // clears the field.
        get { return (mTalkWindowUIController == null || mTalkWindowUIController.IsOpened); }
    }
 
    public bool IsWaitEventImageAnimation
    {
        // True only while an image window exists and is opening or closing.
        get { return (mEventImageUIController == null) ? false : (mEventImageUIController.IsOpening || mEventImageUIController.IsClosing); }
    }

    public bool IsWaitEventImage
    {
        get { return mIsWaitEventImage; }
    }

    public bool IsShowChoiceWindow
    {
        get { return mIsShowChoiceWindow; }
    }

    public bool IsOpenedEndRoll
    {
        // Both end-roll checks read true when no end roll is open.
        get { return (mEndRollUIController == null || mEndRollUIController.IsOpened); }
    }

    public bool IsRollEnd
    {
        get { return (mEndRollUIController == null || mEndRollUIController.IsRollEnd); }
    }

    // お喋り開始
    public void ShowTalk(EventCharacterController character, int character_id, int text_id, float time, Define.UI.Talk.WindowTypeEnum window_type, Define.UI.Talk.WindowLocationTypeEnum location_type)
    {
        string name;
        int likability;
        // Name and likability come from GetCharacterData, so characters with hidden names show the
        // common text ID_0000_0032 instead.
        GetCharacterData(character_id, out name, out likability);

        // 吹き出し時の引数の生成
        var arg = new TalkWindowUIController.Argument (name
                                                      ,GetEventText(text_id)
                                                      ,likability
                                                      ,window_type
                                                      ,location_type
                                                      ,character==null ? null : character.GetNode(UnitNodeHolder.TypeEnum.Top_Fix)
                                                      ,() => {
                                                          // On completion the counter drops, voices fade out
                                                          // and the bubble is popped from UIManager.
                                                          CompletedTalkCallback();
                                                          SingletonMonoBehaviour<UIManager>.Instance.Pop();
                                                      }
                                                      ,time);

        // The controller is kept so ShowChoices can place the choice window beside it; the as-cast
        // yields null if the type differs.
        mTalkWindowUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, arg) as TalkWindowUIController;

        ++mTalkWindowCount;
    }

    // 吹き出し内容を選択肢に更新する
    public void ShowChoices(int[] choice_text_ids)
    {
        mIsShowChoiceWindow = true;
        mChoiceResult = -1;

        // 選択肢ウィンドウの中心位置計算。仕様が変わったらここを修正すれば良い。
        Vector3 window_pos;
        if (mTalkWindowUIController == null)
        {
            // 吹き出し無しの場合、ある位置の見た目を作っておく
            window_pos = new Vector3(0f, -260f, 0f);
            // For two choices y stays at -260; for four it becomes -260 + 60 = -200.
            window_pos.y += 30 * (choice_text_ids.Length - 2);  // 下詰めなので、表示数が4以下はこの式でいい感じに出る。3なら+30
        }
        else
        {
            // 吹き出しがある場合、吹き出しの左下に持ってくる
            window_pos = mTalkWindowUIController.LocalPosition;
            Vector2 talk_size = mTalkWindowUIController.Size;
            // The window moves half the bubble's size right and down from the bubble's local
            // position; a 400 x 200 bubble moves it by (200, -100).
            window_pos.x += talk_size.x / 2f;
            window_pos.y -= talk_size.y / 2f;
        }

        string[] text_contents = new string[choice_text_ids.Length];
        for (int k = 0; k < text_contents.Length; ++k)
        {
            text_contents[k] = GetEventText(choice_text_ids[k]);
        }

        // 選択肢ウィンドウ引数の生成
        var arg = new ChoicesWindowUIController.Argument(text_contents
                                                        ,SelectChoiceCallback
                                                        ,-1
                                                        ,window_pos);
        // SelectChoiceCallback receives the chosen index and pops this window.
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.ChoicesWindow, arg);
    }

    // 吹き出し内容を選択肢に更新する
    public void ShowChoicesAfterTalk(EventCharacterController character, int character_id, int text_id, float time, Define.UI.Talk.WindowTypeEnum window_type, int[] choice_text_ids)
    {
        // The location is fixed to NormalLeft in this variant.
        string name;
        int likability;
        GetCharacterData(character_id, out name, out likability);

        // 吹き出し時の引数の生成
        var arg = new TalkWindowUIController.Argument (name
                                                      ,GetEventText(text_id)
                                                      ,likability
                                                      ,window_type
                                                      ,Define.UI.Talk.WindowLocationTypeEnum.NormalLeft
                                                      ,character==null ? null : character.GetNode(UnitNodeHolder.TypeEnum.Top_Fix)
                                                      ,() => ShowChoices(choice_text_ids)
                                                      ,time);

        // This bubble's completion opens the choices instead of calling CompletedTalkCallback, so
        // the field and count stay set until SelectChoiceCallback pops the bubble and calls it.
        mTalkWindowUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, arg) as TalkWindowUIController;

        ++mTalkWindowCount;
        // Set now so waits on IsShowChoiceWindow also cover the talk that comes before the
        // choices.
        mIsShowChoiceWindow = true;
    }

    // 選択肢から結果を取得
    private void SelectChoiceCallback(int result)
    {
        mChoiceResult = result;

        // The first pop closes the choice window; the second, below, closes a bubble if one is
        // still held.
        SingletonMonoBehaviour<UIManager>.Instance.Pop(null);

        // 吹き出しが表示中の場合閉じる
        if (mTalkWindowUIController != null)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            CompletedTalkCallback();
        }

        if (mEventTalkWindowUIController != null)
        {
            mEventTalkWindowUIController.HideAllTalkWindow();
        }

        // Reset to 0 however many talks were open.
        mTalkWindowCount = 0;
        mIsShowChoiceWindow = false;
    }

    //イベント会話を開始
    public void BeginEventTalk()
    {
        // Must run before the ShowEventTalk, ShowChoicesAfterEventTalk and character icon methods,
        // which use this controller without a null check.
        mEventTalkWindowUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.EventTalk, null) as EventTalkWindowUIController;
    }

    //イベント会話を終了
    public void EndEventTalk()
    {
        if (mEventTalkWindowUIController == null)
            return;

        SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
        mEventTalkWindowUIController = null;
    }

    public void ShowEventTalkCharacter(int location, int character_id, int emotion_id, bool is_immediate)
    {
        // The int location is cast straight to FrameLocationTypeEnum.
        mEventTalkWindowUIController.ShowCharacterIcon((Define.UI.EventTalk.FrameLocationTypeEnum)location, character_id, emotion_id, is_immediate);
    }

    public void HideEventTalkCharacter(int location, bool is_immediate)
    {
        mEventTalkWindowUIController.HideCharacterIcon((Define.UI.EventTalk.FrameLocationTypeEnum)location, is_immediate);
    }

    //イベント会話を表示(選択肢なし)
    public void ShowEventTalk(int location, int sign, int text_id, float time, Define.UI.Talk.WindowTypeEnum window_type)
    {
        var arg = new EventTalkWindowUIController.TalkArgument(GetEventText(text_id)
                                                              ,window_type
                                                              ,CompletedTalkCallback
                                                              ,time
                                                              ,true);
        mEventTalkWindowUIController.ShowTalkWindow((Define.UI.EventTalk.FrameLocationTypeEnum)location, (Define.UI.EventTalk.SignTypeEnum)sign, arg, mUnknownNameCharacterIds);
        // CompletedTalkCallback, given as the completion, lowers the count again.
        ++mTalkWindowCount;
    }

    //イベント会話を表示(選択肢あり)
    public void ShowChoicesAfterEventTalk(int location, int sign, int text_id, float time, Define.UI.Talk.WindowTypeEnum window_type, int[] choice_text_ids)
    {
        // Completion opens the choices instead of CompletedTalkCallback; SelectChoiceCallback
        // later hides all event talk windows and resets the count.
        var arg = new EventTalkWindowUIController.TalkArgument(GetEventText(text_id)
                                                              ,window_type
                                                              ,()=> ShowChoices(choice_text_ids)
                                                              ,time
                                                              ,false);
        mEventTalkWindowUIController.ShowTalkWindow((Define.UI.EventTalk.FrameLocationTypeEnum)location, (Define.UI.EventTalk.SignTypeEnum)sign, arg, mUnknownNameCharacterIds);

        ++mTalkWindowCount;
        mIsShowChoiceWindow = true;
    }

    //一枚絵を表示
    public void ShowEventImage(int image_id)
    {
        // 一枚絵がまだ開かれていなければ、開く
        if (mEventImageUIController == null)
        {
            // The third callback clears the field, after which the next ShowEventImage opens a new
            // window.
            var arg = new EventImageUIController.Argument(image_id, CompletedEventImageCallback, ()=> mEventImageUIController = null);
            mEventImageUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.EventImage, arg) as EventImageUIController;
        }
        // 開かれていれば表示画像を変更
        else
        {
            mEventImageUIController.ShowImage(image_id);            
        }
    }

    public void HideEventImage()
    {
        if (mEventImageUIController == null)
            return;

        // Only pops the window; the field is cleared by the callback given in its Argument, not
        // here.
        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

    public void ShowBlankEventImage()
    {
        // 一枚絵がまだ開かれていなければ、開く
        if (mEventImageUIController == null)
        {
            // An image id of -1 opens the window blank.
            var arg = new EventImageUIController.Argument(-1, CompletedEventImageCallback, ()=> mEventImageUIController = null);
            mEventImageUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.EventImage, arg) as EventImageUIController;
        }
        // 開かれていれば表示画像を変更
        else
        {
            mEventImageUIController.ShowBlankImage();            
        }
    }

    public void ShowEventImageTalk(int character_id, int text_id)
    {
        string name;
        int likability;
        GetCharacterData(character_id, out name, out likability);

        // CompletedEventImageCallback or ExitEventImage clears this flag; expects an image window
        // already opened by ShowEventImage or ShowBlankEventImage.
        mIsWaitEventImage = true;
        mEventImageUIController.ShowTalk(name, GetEventText(text_id));
    }

    public void ShowEventImageText(int text_id)
    {
        mIsWaitEventImage = true;
        mEventImageUIController.ShowText(GetEventText(text_id));
    }

    public void SetUnknownNameCharacter(int character_id, bool is_enabled)
    {
        // The HashSet makes repeated adds, and removes of absent ids, no-ops.
        if (is_enabled)
        {
            mUnknownNameCharacterIds.Add(character_id);
        }
        else
        {
            mUnknownNameCharacterIds.Remove(character_id);
        }
    }

    public void ExitTalk()
    {
        if (mTalkWindowUIController != null)
        {
            mTalkWindowUIController.ForceExit();
        }

    }

    public void ExitAllEventTalk()
    {
        if (mEventTalkWindowUIController != null)
        {
            mEventTalkWindowUIController.ExitAllTalkWindow();
        }
    }

    public void RefreshEventTalkWindow()
    {
        if (mEventTalkWindowUIController != null)
        {
            mEventTalkWindowUIController.Refresh();
        }
    }

    public void ExitEventImage()
    {
        // Clears the wait without closing the image window, then fades out stored voices.
        mIsWaitEventImage = false;

        StopPlayingVoices();
    }

    public void InputName(string initial_text, System.Action<string> end_callback)
    {
        // 画面始動時の引数を生成
        var arg = new SoftwareKeyboardUIController.Argument(1
                                                           ,8
                                                           ,initial_text
                                                           ,SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0010)	//context
                                                           ,SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0011)	//placeholder
                                                           ,false
                                                           ,SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0012)	//yes
                                                           ,null
                                                           ,0
                                                           ,null
                                                           ,input_name => {
                                                                // The keyboard is popped before the text is stored;
                                                                // from then on mLatestInputText replaces {InputName}
                                                                // in this controller's event text.
                                                                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);

                                                                mLatestInputText = input_name;

                                                                if (end_callback != null)
                                                                {
                                                                    end_callback(input_name);
                                                                }
                                                            });
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.SoftwareKeyboard, arg);
    }

    public void ShowEndRoll()
    {
        mEndRollUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.EndRoll, null) as EndRollUIController;
    }

    public void HideEndRoll()
    {
        if (mEndRollUIController == null)
            return;

        // Closed by type rather than popped, then the field is cleared so IsOpenedEndRoll and
        // IsRollEnd read true.
        SingletonMonoBehaviour<UIManager>.Instance.Close(Define.UI.TypeEnum.EndRoll, null);
        mEndRollUIController = null;
    }

	public void Reset()
	{
		// Each of these returns early when its window is not open, so Reset can be called at any
		// time.
		EndEventTalk();
		HideEventImage();
		HideEndRoll();
	}

    /// <summary>
    /// 音再生キーを貯める
    /// 会話イベントでのウィンドウを閉じる、一枚絵を消すタイミングで終了させる
    /// </summary>
    /// <param name="key">停止させるキー</param>
    public void AddPlayingVoiceKey(int key)
    {
        // Keys collect until StopPlayingVoices fades them all out.
        mPlayingVoiceKeyList.Add(key);
    }

    //=========================================================================
    //private :
    //=========================================================================

    private void GetCharacterData(int character_id, out string name, out int likability)
    {
        name = null; //呼ぶ先でnullだった場合、キャラクターのネームを入れる
        // A hidden-name character gets the common text first; the null checks below keep that name
        // from being overwritten.
        if (mUnknownNameCharacterIds.Contains(character_id))
        {
            name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032);
        }

        NpcModel npc = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(character_id);
        if (npc == null) // NPCでない場合、キャラクターのネームを利用し、好感度は固定で0
        {
            if (name == null)
            {
                name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Character.GetCharacterNameId(character_id));
            }
            likability = 0;
        }
        else //NPCの場合、ネームと好感度データを渡す
        {
            if (name == null)
            {
                name = npc.Name;
            }
            // Non-NPC characters always get 0 here.
            likability = npc.LikabilityDegreeRate;
        }
    }

    private string GetEventText(int text_id)
    {
        // Null text from the master is returned as null without any replacement.
        string text = mEventMaster.GetText(text_id);

        if (text != null)
        {
            // 入力文字に置き換え
            if (mLatestInputText != null)
            {
                text = text.Replace("{InputName}", mLatestInputText);
            }

            // カーニバルの展示品の置き換え
            string exhibit_name = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalExhibitName;
            if (exhibit_name != null)
            {
                text = text.Replace("{ExhibitName}", exhibit_name);
            }

            // 馬の名前の置き換え
            AnimalModel[] animals = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(new int[] { 101 });
            // Uses the nickname of the first animal returned for id 101.
            if (animals != null && animals.Length > 0)
            {
                text = text.Replace("{HorseName}", animals[0].NickName);
            }
        }

        return text;
    }

    // 会話ウインドウ（吹き出し及びイベント会話）が完了したときの処理
    private void CompletedTalkCallback()
    {
        // Used by both bubbles and event talk windows; each completion lowers the count by one.
        mTalkWindowUIController = null;
        --mTalkWindowCount;

        StopPlayingVoices();
    }

    // 一枚絵が完了したときの処理
    private void CompletedEventImageCallback()
    {
        mIsWaitEventImage = false;

        StopPlayingVoices();
    }

    private void StopPlayingVoices()
    {
        // 会話中の音を終了する
        if (0 < mPlayingVoiceKeyList.Count)
        {
            // Each key fades out over VOICE_FADE_OUT_TIME (0.2), then the list is emptied so no
            // key is faded twice.
            for (int i = 0; i < mPlayingVoiceKeyList.Count; ++i)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(mPlayingVoiceKeyList[i], VOICE_FADE_OUT_TIME);
            }

            mPlayingVoiceKeyList.Clear();
        }
    }
}
