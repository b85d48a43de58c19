/*
 * Turns script calls into actions in an event scene. The underscore-prefixed methods take long
 * arguments and scale them: positions by 0.01, volumes by 0.01 and times by 0.001, with most
 * booleans passed through ConvertBool. They forward the results to the controllers given by Attach
 * and the constructor. Commands that must hold the script register a predicate through
 * ScriptEngine.s_sys.setWaitCallbackFunction, often driven by the shared
 * ScriptEngine.s_sys.wcbp.flt_frame counter, which completion callbacks zero or delta drains.
 * Create commands fill per-character task and action dictionaries, which the wait commands read;
 * effect and sound lists hand their indexes to scripts as handles. Skip state runs through IsSkip,
 * a countdown started by _callevent and consumed by _wait, and a skip permit applied when _fadein
 * completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelriBex.scrCommand
{
    /// <summary>
    /// イベントコマンドクラス.
    /// <summary>
    internal class C_Command
    {
        /// <remarks> 座標等の最小単位 <remarks>
        private const float UNIT_LENGTH = 0.01f;
        /// <remarks> 時間に対する補正値<remarks>
        private const float TIME_CORRECT = 0.001f;
        /// <remarks> float値に対する補正値 <remarks>
        private const float FLOAT_CORRECT = 0.001f;
        /// <remarks> サウンドボリュームに対する補正値 <remarks>
        private const float SOUND_VOLUME_CORRECT = 0.01f;
        /// <remarks> スキップキャンセル時に待つフレーム数 <remarks>
        private const int CANCEL_SKIP_WAIT_COUNT = 1;
        /// <remarks> スキップ制限処理をする際に待つフレーム数 <remarks>
        private const int RESTRAINT_SKIP_WAIT_COUNT = 0;

        /// <summary>
        /// Keyed by the id a create command returns. True while a move, turn or action started here
        /// is still running; the completion callbacks set it back to false.
        /// </summary>
        private Dictionary<int, bool>  mCharacterTaskDic = new Dictionary<int, bool>(10);  // ローカルで回るイベントコマンドに管理される値
        private Dictionary<int, Define.Action.Id> mCharacterActionDic = new Dictionary<int, Define.Action.Id>(10);  // ローカルで回るイベントコマンドに管理される値
        /// <summary>
        /// Effect handles are indexes into this list. A slot holds null from the moment
        /// _createeffect reserves it until the factory callback stores the effect.
        /// </summary>
        private List<EffectController>  mEffectList = new List<EffectController>(10);  // ローカルで回るイベントコマンドに管理される値
        /// <summary>
        /// Sound handles are indexes into these lists. A slot holds 0 until the sound manager
        /// reports the key, then the key. SE and voice slots become -1 once a wait sees the sound
        /// has stopped.
        /// </summary>
        private List<int>               mBgmSoundList = new List<int>();
        private List<int>               mSeSoundList  = new List<int>();
        private List<int>               mVoiceSoundList   = new List<int>();
        /// <summary>
        /// A value of -1 means no countdown. _callevent sets it to 1 and _wait counts it down.
        /// While it is 0 or more, IsSkip reads false even if the content controller is skipping.
        /// </summary>
        private int mCancelSkipWaitCount = -1;  // スキップキャンセル時、一度タイトルの文章を表示させてからイベントを進ませたいため、イベントウェイト特例処理でイベントを遅らせるカウント
        /// <summary>
        /// A value of -1 means nothing is pending. _callevent sets it to 0, and the next _fadein
        /// wait that completes consumes it and permits skipping again.
        /// </summary>
        private int mRestraintSkipCount = -1;  // スキップ制限処理をするまでの遅らせ処理のカウント
        
        /// <summary>
        /// C_Command インスタンスの生成.
        /// <summary>
        public C_Command(MultipleLoadHelper load_helper)
        {
            // Set only here and not by Attach. The _load commands queue their resource requests on
            // this helper, and _loadmap passes it to MapFactory.
            mLoadHelper = load_helper;
        }
    
        /// <summary>
        /// インスタンスの破棄.
        /// <summary>
        public void Dispose()
        {
            // Dispose only runs Reset. The references from Attach and the constructor are kept, so
            // the instance can still receive commands afterward.
            Reset();
        }

        /// <summary>
        /// リセット.
        /// <summary>
        public void Reset()
        {
            // ローカルコマンドの値もリセットする
            mIsCameraTask = false;
            // Clearing both dictionaries forgets every character the create commands registered. A
            // later _waitallcharacter snapshot therefore sees none of them, and _waitcharacter
            // falls back to its default values.
            mCharacterTaskDic.Clear();
            mCharacterActionDic.Clear();
            // Every effect in the list is removed before the list is emptied, so effect handles
            // already given to scripts no longer point anywhere.
            for (int i = 0; i < mEffectList.Count; i++)
            {
                mEffectList[i].Remove();
            }
            mEffectList.Clear();

            // イベント終了時に残っているサウンドを止める
            if (mSoundManager != null)
            {
                // Stops every key the play commands recorded: BGM first, then SE, then voices. The
                // second Stop argument is true in each case.
                for (int i = 0; i < mBgmSoundList.Count; i++)
                {
                    mSoundManager.Stop(mBgmSoundList[i], true);
                }
                for (int i = 0; i < mSeSoundList.Count; i++)
                {
                    mSoundManager.Stop(mSeSoundList[i], true);
                }
                for (int i = 0; i < mVoiceSoundList.Count; i++)
                {
                    mSoundManager.Stop(mVoiceSoundList[i], true);
                }
            }
            // The lists are cleared outside the null check, so a missing sound manager only skips
            // the Stop calls. Handles returned by later play commands start again from 0.
            mBgmSoundList.Clear();
            mSeSoundList.Clear();
            mVoiceSoundList.Clear();
        }

        /// <summary>
        /// CallEvent 関数の設定.
        /// <summary>
        public void AttachCallEvent(Action<int> call_event)
        {
            // Stored for _callevent, which passes it the event number. While this is null,
            // _callevent returns before touching any skip state.
            mCallEvent = call_event;
        }

        public void AttachCallGoToScene(Action<Define.Scene.NameEnum, bool> action)
        {
            // Read by _gotoscene and _playmovie. While it is null, both commands do nothing.
            mCallGoToScene = action;
        }

        /// <summary>
        /// C_Command に MonoBehaviour として値をアタッチ.
        /// <summary>
        public void Attach(
            EventContentsController content,
            EventCameraController camera,
            FadeManager fade,
            EffectFactory effect,
            SoundManager sound,
            UserManager user,
            MapLoader map,
            EventUIController ui,
            EventManager event_manager )
        {
            // Attach only copies references. Most commands check the reference they need and
            // return quietly when it is null, so a command called before Attach usually has no
            // effect.
            mContent          = content;
            mCameraController = camera;
            mFadeManager      = fade;
            mEffectFactory    = effect;
            mSoundManager     = sound;
            mUserManager      = user;
            mMapLoader        = map;
            mUIController     = ui;
            mEventManager     = event_manager;
        }

        /// <summary>
        /// ウェイトする処理のコールバックを取得
        /// </summary>
        /// <returns></returns>
        private Action GetWaitCallback()
        {
            // Sets the shared counter to 1 and blocks the script until it drops to 0 or below. The
            // returned action zeroes the counter, so the holder of that action decides when the
            // script resumes; _inputfarmname, _addanimal and _createeffect call it from their
            // completion callbacks. The counter is shared, so any other write to flt_frame before
            // the callback fires changes when this wait ends.
            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            ScriptEngine.s_sys.setWaitCallbackFunction(() => ScriptEngine.s_sys.wcbp.flt_frame <= 0);

            return () => ScriptEngine.s_sys.wcbp.flt_frame = 0;
        }
    
        // ------v--------------------- イベントコマンド ---------------------v------
        private EventContentsController         mContent          = null;
        /// <summary>
        /// These are filled by Attach, except mLoadHelper, which the constructor sets. None of them
        /// is created or owned by this class.
        /// </summary>
        private EventCameraController           mCameraController = null;
        private FadeManager                     mFadeManager      = null;
        private EffectFactory                   mEffectFactory    = null;
        private SoundManager                    mSoundManager     = null;
        private UserManager                     mUserManager      = null;
        private MapLoader                       mMapLoader        = null;
        /// <summary>
        /// Set only by the constructor and read by every _load command.
        /// </summary>
        private MultipleLoadHelper              mLoadHelper       = null;
        private EventUIController               mUIController     = null;
        private EventManager                    mEventManager     = null;

  /// <remarks>
  /// カメラが移動中か.
  /// アニメーションとは違い、ActionControllerの関数を使用しているため、
  /// コマンドの方で管理、設定しておく.
  /// </remarks>
        private bool                            mIsCameraTask     = false;
        /// <summary>
        /// _callevent invokes this with the event number cast from long to int.
        /// </summary>
        private Action<int>                     mCallEvent        = null;
        private Action<Define.Scene.NameEnum, bool> mCallGoToScene = null;

  /// <summary>
  /// スキップ中判定.
  /// EventContentsController経由でのアクセスが多いので短くしておく.
  /// </summary>
        private bool IsSkip { get { return mContent == null ? false : mContent.IsSkip && mCancelSkipWaitCount == -1; } }

        /// <summary>
        /// スキップ制限中判定.
        /// ボタンを離した瞬間スキップが止める、といった一瞬のみスキップ制限したい時等に利用する.
        /// </summary>
        private bool                            mIsRestraintSkip  = false;
  
        /// <summary>
        /// Runs a nested event through mCallEvent. If skipping is active, the countdown is set to 1
        /// first, so IsSkip reads false at once. Of the next two _wait calls, the first lowers the
        /// countdown and the second cancels the skip. After mCallEvent returns, the restraint count
        /// is reset to 0, skipping is forbidden through SetCanSkip(false), and the restraint flag
        /// is cleared. The next _fadein that completes permits skipping again.
        /// </summary>
        public void _callevent( long v )
        {
            if( mCallEvent == null )
            {
                return;
            }

            if (IsSkip)
            {
                mCancelSkipWaitCount = CANCEL_SKIP_WAIT_COUNT;
            }

            mCallEvent( (int)v );

            // イベント終了時にスキップ禁止を解除
            mRestraintSkipCount = RESTRAINT_SKIP_WAIT_COUNT;
            if (mContent != null)
            {
                mContent.SetCanSkip(false);
            }
            mIsRestraintSkip = false;
        }

        /// <summary>
        /// Unity's integer Random.Range excludes its upper bound, so a range of 3 gives 0, 1 or 2.
        /// </summary>
        public int _random(long range)
        {
            return UnityEngine.Random.Range(0, (int)range);
        }

        /// <summary>
        /// Does nothing during a replay. Otherwise the player's position and rotation are synced
        /// into the model first, so the quick slot stores where the event left the player.
        /// </summary>
        internal void _quicksave()
        {
            if (mContent == null || mUserManager == null)
            {
                return;
            }

            if (mEventManager != null && mEventManager.IsReplayEvent)
            {
                return;
            }

            mContent.SyncPlayerPositionAndRotation();

            // リプレイの場合は保存しないようにしてconfirmをfalseで呼び出しています
            mUserManager.TrySaveUserModel(Define.System.Save.SlotEnum.Quick, false);
        }

        internal void _setbuildanchor(long v1, long v2)
        {
            if (mUserManager == null)
            {
                return;
            }
            // v2 gives true only when it is exactly 1; values of 0, 2 or -1 all pass false.
            mUserManager.User.Farm.SetBuildAnchor((int)v1, ConvertBool(v2));
        }

        internal void _setgoodsanchor(long v1, long v2)
        {
            if (mUserManager == null)
            {
                return;
            }
            mUserManager.User.Farm.SetGoodsAnchor((int)v1, ConvertBool(v2));
        }

        internal void _setchangenpcairequest(long v1, long v2)
        {
            if (mEventManager == null)
            {
                return;
            }
            // Only queues the request on the event manager; nothing changes here. Both ids are
            // cast from long to int.
            mEventManager.AddChangeAIRequest((int)v1, (int)v2);
        }

        internal void _setnpcpositionrequest(long v1, long v2, long v3, long v4)
        {
            if (mEventManager == null)
            {
                return;
            }
            // v2 to v4 are in hundredths, so (250, 0, -100) becomes the position (2.5, 0, -1).
            mEventManager.AddNpcPositionRequest((int)v1, ConvertVector3(v2, v3, v4));
        }

        internal void _setnpclookatrequest(long v1, long v2, long v3, long v4)
        {
            if (mEventManager == null)
            {
                return;
            }
            mEventManager.AddNpcLookAtRequest((int)v1, ConvertVector3(v2, v3, v4));
        }

        internal void _setunknownnamecharacter(long v1, long v2)
        {
            mUIController.SetUnknownNameCharacter((int)v1, ConvertBool(v2));
        }

        internal void _seteventfinished(long v1, long v2)
        {
            if (mUserManager == null)
            {
                return;
            }

            // Only v2 == 1 registers the event as finished; any other value unregisters it.
            if (ConvertBool(v2))
            {
                mUserManager.User.FinishedEvent.Register((int)v1);
            }
            else
            {
                mUserManager.User.FinishedEvent.Unregister((int)v1);
            }
        }

        /// <summary>
        /// Returns one of three values: -1 when no user manager is attached, otherwise 1 if the
        /// event is finished and 0 if not.
        /// </summary>
        internal int _iseventfinished(long v)
        {
            if (mUserManager == null)
            {
                return -1;
            }

            return mUserManager.User.FinishedEvent.CheckEventFinished((int)v) ? 1 : 0;
        }

        /// <summary>
        /// Uses the same -1, 1 or 0 scheme as _iseventfinished, here based on the event manager's
        /// replay flag.
        /// </summary>
        internal int _isreplayevent()
        {
            if (mEventManager == null)
            {
                return -1;
            }

            return mEventManager.IsReplayEvent ? 1 : 0;
        }

        internal void _setuptutorialnpccommands(long v)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.SetupTutorialCommands((int)v);
        }

        internal void _setuptutorialtalkcommands(long v)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.SetupTutorialTalkCommand((int)v);
        }

        internal void _beginfreestate()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.BeginFreeState();
        }

        internal void _endfreestate()
        {
            if (mContent == null)
            {
                return;
            }
            // _endfreestate passes false to EndFreeState and _forceendfreestate passes true. Both
            // then block the script until the scene state is back to None.
            mContent.EndFreeState(false);
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mContent.CurrentState == Define.Scene.Farm.StateEnum.None;
            });
        }

        internal void _forceendfreestate()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.EndFreeState(true);
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mContent.CurrentState == Define.Scene.Farm.StateEnum.None;
            });
        }

        internal void _waitfreestate()
        {
            if (mContent == null)
            {
                return;
            }
            // The interruption is cancelled before the wait is registered. The script then resumes
            // either when IsInterruption is set or when the state returns to None.
            mContent.CancelInterruption();
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mContent.IsInterruption || mContent.CurrentState == Define.Scene.Farm.StateEnum.None;
            });
        }

        internal void _resumefreestate()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.ResumeFreeState();
            // Resumes once the state is Normal, UI or None; any other state keeps the script
            // waiting.
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mContent.CurrentState == Define.Scene.Farm.StateEnum.Normal ||
                       mContent.CurrentState == Define.Scene.Farm.StateEnum.UI ||
                       mContent.CurrentState == Define.Scene.Farm.StateEnum.None;
            });
        }

        internal void _enableinput()
        {
            // The input toggles go to the InputManager singleton rather than to the attached
            // controllers. They only depend on that singleton existing.
            if (SingletonMonoBehaviour<InputManager>.Instance == null)
            {
                return;
            }
            SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
        }

        internal void _disableinput()
        {
            if( SingletonMonoBehaviour<InputManager>.Instance == null )
            {
                return;
            }
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        }

        internal int _getinputbutton()
        {
            if (mContent == null)
            {
                return -1;
            }

            // Checks button indexes from 0 up to 52 and returns the first one found in
            // LatestInputButton. When none is found the result is 0, which is the same value as a
            // press at index 0.
            for (int i = 0; i < 53; ++i)
            {
                if (mContent.LatestInputButton.Has(i))
                {
                    return i;
                }
            }

            return 0;
        }

        internal int _getexecutedcommandtype()
        {
            if (mContent == null)
            {
                return -1;
            }

            // The enum is returned as its underlying int value; -1 means no content controller is
            // attached.
            return (int)mContent.LatestExecutedCommandType;
        }

        internal int _getcommandchargecount()
        {
            if (mContent == null)
            {
                return -1;
            }

            return mContent.LatestExecutedCommandChargeCount;
        }

        internal int _gettalkcharacter()
        {
            if (mContent == null)
            {
                return -1;
            }

            return mContent.LatestTalkCharacterId;
        }

        internal void _waitbuttoninput()
        {
            if (mContent == null)
            {
                return;
            }

            // The only difference from _waitallinput is the argument, true here and false there.
            // Both resume the script when IsInterruption becomes true.
            mContent.BeginWaitInput(true);

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mContent.IsInterruption;
            });
        }

        internal void _waitallinput()
        {
            if (mContent == null)
            {
                return;
            }

            mContent.BeginWaitInput(false);

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mContent.IsInterruption;
            });
        }

        internal void _resumeinput()
        {
            if (mContent == null)
            {
                return;
            }

            mContent.ResumeInput();
        }

        internal void _cancelinput()
        {
            if (mContent == null)
            {
                return;
            }

            mContent.CancelInput();
        }

        internal void _inputfarmname()
        {
            if (mUIController == null)
            {
                return;
            }

            // 文字入力中はスキップ解除
            if (IsSkip)
            {
                // スキップ中に入力 UI を開いても前の会話が残らないように、会話 UI を消す
                mContent.CancelSkip();
                mUIController.RefreshEventTalkWindow();
            }

            // 文字が入力されるタイミングで待機
            Action wait_callback = GetWaitCallback();
            // The input starts with the player's name, and the text entered is stored as the farm
            // name. The script stays blocked until this callback runs wait_callback, which zeroes
            // the counter armed by GetWaitCallback.
            mUIController.InputName(mUserManager.User.Player.Name, (string input_name) =>
            {
                wait_callback();

                // Userクラスに保存
                mUserManager.User.Farm.SetName( input_name );
            });
        }

        /// <summary>
        /// Reuses the animal with id v if the user already owns one, otherwise adds it. The model
        /// found or created then receives the nickname.
        /// </summary>
        internal void _addanimal(long v)
        {
            if (mUIController == null || mUserManager == null)
            {
                return;
            }

            int id = (int)v;
            int[] id_array = new int[] { id };
            AnimalModel[] animals = mUserManager.User.GetAnimals(id_array);
            AnimalModel animal = animals.Length == 0 ? mUserManager.User.AddAnimal(id) : animals[0];
            // For id 102 the nickname comes straight from the text entry CAT_NICKNAME_TEXT_ID, no
            // input UI opens, and the script is not held.
            if (id == 102)
            {
                animal.SetNickName(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Animal.CAT_NICKNAME_TEXT_ID));
                return;
            }

            // 文字入力中はスキップ解除
            if (IsSkip)
            {
                // スキップ中に入力 UI を開いても前の会話が残らないように、会話 UI を消す
                mContent.CancelSkip();
                mUIController.RefreshEventTalkWindow();
            }

            Action wait_callback = GetWaitCallback();
            // The input starts with the animal's current Name, and the text entered becomes its
            // nickname. The wait from GetWaitCallback ends in the same callback.
            mUIController.InputName(animal.Name, (string input_name) =>
            {
                wait_callback();

                // Userクラスに保存
                animal.SetNickName(input_name);
            });
        }

        internal void _setdisappearanimal(long v1, long v2)
        {
            if (mUserManager == null)
            {
                return;
            }

            // v2 is applied to every model returned for the id. A null result ends the command the
            // same way an empty result would.
            AnimalModel[] animals = mUserManager.User.GetAnimals(new int[] { (int)v1 });
            if (animals == null)
            {
                return;
            }

            for (int i = 0; i < animals.Length; i++)
            {
                animals[i].SetDisappear(ConvertBool(v2));
            }
        }

        // @breif: スキップ禁止
        // @event: 直前の文章で止めたい時等に「文章表示後に禁止」を設定しておくと安心（自動的にスキップ禁止が解除されるため）
        internal void _eventskiprestraint()
        {
            if (mContent == null)
            {
                return;
            }
            // Forbids skipping and raises mIsRestraintSkip, which also stops _fadein from
            // permitting skip later. If skipping is already running, it is cancelled at once and
            // the event talk window is refreshed.
            mContent.SetCanSkip(false);
            mIsRestraintSkip = true;

            if (IsSkip)
            {
                CancelSkip();
            }
        }

        internal void _eventskippermit()
        {
            if (mContent == null)
            {
                return;
            }
            // Undoes _eventskiprestraint: skipping is allowed again and the restraint flag is
            // cleared, so later _fadein calls behave normally.
            mContent.SetCanSkip(true);
            mIsRestraintSkip = false;
        }

        internal void _raisemaxstamina(long v)
        {
            if (mUserManager == null)
            {
                return;
            }

            // During a replay the stored maximum stamina is left unchanged.
            if (mEventManager != null && mEventManager.IsReplayEvent)
            {
                return;
            }

            mUserManager.User.Player.Stamina.RaiseMax((int)v);
        }

        internal void _recoverstamina(long v)
        {
            if (mUserManager == null)
            {
                return;
            }
            mUserManager.User.Player.Stamina.Recover((int)v);
        }

        internal void _addcookingrecipe(long v)
        {
            if (mUserManager == null)
            {
                return;
            }

            if (mEventManager != null && mEventManager.IsReplayEvent)
            {
                return;
            }

            mUserManager.User.Farm.AddCookingRecipe((int)v);
        }

        internal void _giveachievement(long v)
        {
            if (mUserManager == null)
            {
                return;
            }

            if (mEventManager != null && mEventManager.IsReplayEvent)
            {
                return;
            }

            // An id with no achievement model ends the command quietly; otherwise that achievement
            // is marked cleared.
            AchievementModel achievement = mUserManager.User.GetAchievementModel((int)v);
            if (achievement == null)
            {
                return;
            }

            achievement.SetClear();
        }

        internal void _gotoscene(long v1, long v2)
        {
            if (mCallGoToScene == null)
            {
                return;
            }

            // v1 is cast to the scene enum through int, and v2 goes through ConvertBool.
            mCallGoToScene((Define.Scene.NameEnum)(int)v1, ConvertBool(v2));
        }

        internal void _playmovie()
        {
            if (mCallGoToScene == null)
            {
                return;
            }

            // Uses the same callback as _gotoscene, with the Movie scene and a false flag.
            mCallGoToScene(Define.Scene.NameEnum.Movie, false);
        }

        internal void _save(long v)
        {
            if (mContent == null)
            {
                return;
            }

            if (mEventManager != null && mEventManager.IsReplayEvent)
            {
                return;
            }

            // save_ui stays null until the first dialog callback opens the save UI. The wait below
            // reads it to follow the dialog's progress.
            SaveUIController save_ui = null;
            string[] chioce = new string[]
            {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
            };
            // The first callback pops the dialog and opens the save UI with the ConvertBool(v)
            // flag. The second pops the dialog and zeroes the counter, which ends the wait on the
            // next poll.
            var argument = new TextDialogUIController.Argument
                (
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0045 ),
                    chioce,
                    () =>
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.Pop();
                        save_ui = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Save, new SaveUIController.Argument(SaveUIController.TypeEnum.Save, ConvertBool(v))) as SaveUIController;
                    },
                    () =>
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.Pop();
                        ScriptEngine.s_sys.wcbp.flt_frame = 0f;
                    }
                 );
                SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.TextDialog, argument );

                // Here flt_frame works as a three-step marker. It is 2 while the choice dialog is
                // up, and moves to 1 on the first poll that sees save_ui set. At 1, the poll that
                // finds save_ui comparing equal to null sets 0, and the poll after that returns
                // true. The second dialog callback jumps straight to 0.
                const float OPENED_CALLBACK = 2;
                const float POP_PREVIOUS_UI = 1;
                const float EXIT_WAITING    = 0;
                ScriptEngine.s_sys.wcbp.flt_frame = OPENED_CALLBACK;

                ScriptEngine.s_sys.setWaitCallbackFunction(() =>
                {
                    if (ScriptEngine.s_sys.wcbp.flt_frame == EXIT_WAITING)
                    {
                        return true;
                    }

                    if (ScriptEngine.s_sys.wcbp.flt_frame == OPENED_CALLBACK && save_ui != null)
                    {
                        ScriptEngine.s_sys.wcbp.flt_frame = POP_PREVIOUS_UI;
                    }
                    else if (ScriptEngine.s_sys.wcbp.flt_frame == POP_PREVIOUS_UI && save_ui == null)
                    {
                        ScriptEngine.s_sys.wcbp.flt_frame = EXIT_WAITING;
                    }

                    return false;
                });
        }

        internal void _setdokodemodoorplaces(long v1, long v2)
        {
            if (mUserManager == null)
            {
                return;
            }

            // どこでもドアが無効な場合は除外
            var master_manager = SingletonMonoBehaviour<MasterManager>.Instance;
            // Both map ids must resolve in the map master, otherwise nothing is recorded. Door
            // data is created on first use and then given the area ids of the two maps.
            MapMasterModel user_map_master = master_manager.MapMaster.GetMap((int)v1);
            MapMasterModel dokodemo_target_map_master = master_manager.MapMaster.GetMap((int)v2);
            if (user_map_master == null || dokodemo_target_map_master == null)
            {
                return;
            }

            // ユーザーにどこでもドアデータがなければ初期化
            if (mUserManager.User.DokodemoDoor == null)
            {
                mUserManager.User.InitDokodemoDoorData();
            }

            // 同じエリアの場合は、エリアIDは1つだけしか登録しない
            if (user_map_master.AreaId == dokodemo_target_map_master.AreaId)
            {
                // Maps in the same area register that area once: two maps in area 2 give [2], not
                // [2, 2].
                mUserManager.User.DokodemoDoor.SetAreaIds(new[] { user_map_master.AreaId });
            }
            else
            {
                mUserManager.User.DokodemoDoor.SetAreaIds(new[] { user_map_master.AreaId, dokodemo_target_map_master.AreaId });
            }
        }

        internal void _playgoodsanimation(long v)
        {
            if (mContent == null)
            {
                return;
            }

            // If no controller is found, nothing plays and no wait is registered. Otherwise the
            // script waits until IsPlaying turns false.
            GoodsAnimationController controller = mContent.GetGoodsAnimationController((int)v);
            if (controller == null)
            {
                return;
            }

            controller.PlayAnimation();

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return controller.IsPlaying == false;
            });
        }

        internal void _enablestickinput()
        {
            if (mContent == null)
            {
                return;
            }

            mContent.SetEnableStickInput(true);
        }

        internal void _disablestickinput()
        {
            if (mContent == null)
            {
                return;
            }

            mContent.SetEnableStickInput(false);
        }

        internal void _registerdisablecommand(long v)
        {
            if (mContent == null)
            {
                return;
            }
            // v is cast to the command-type enum through int. _unregisterdisablecommand uses the
            // same cast.
            mContent.RegisterDisableCommand((Define.Event.CommandType)(int)v);
        }

        internal void _unregisterdisablecommand(long v)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.UnregisterDisableCommand((Define.Event.CommandType)(int)v);
        }

        internal void _emptyallitemstemp()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.ToEmptyAllItemSlotsTemporally();
        }
        internal void _disablescreenshot()
        {
        }
        internal void _enablescreenshot()
        {
        }
        internal int _hasactioninput(long v)
        {
            if (mContent == null)
            {
                return -1;
            }

            // Checks one index instead of scanning like _getinputbutton. Returns 1 if that index
            // is in LatestInputButton, 0 if not, and -1 without a content controller.
            return mContent.LatestInputButton.Has((int)v) ? 1 : 0;
        }

        internal int _isusejoystick()
        {
            if (mUserManager == null)
            {
                return -1;
            }
            // Reflects the user option for joystick button icons: 1 if it is set, 0 if not, -1
            // without a user manager.
            return mUserManager.Option.IsUseJoystickButtonIcon ? 1 : 0;
        }

        /// <summary>
        /// Pauses the script for v thousandths, and returns at once while skipping. A countdown
        /// left by _callevent is handled first. With the count at 1, this call only lowers it to 0
        /// and returns without waiting. The next call sets it to -1, cancels the skip, and then
        /// waits normally.
        /// </summary>
        internal void _wait(long v)
        {
            // 特例処理（スキップをキャンセルする際に、一度再生してから文章を表示させたいので、イベントを一瞬 wait させます）
            if (IsSkip)
            {
                return;
            }
            if (mCancelSkipWaitCount >= 0)
            {
                if (mCancelSkipWaitCount > 0)
                {
                    --mCancelSkipWaitCount;
                    return;
                }
                else if (mCancelSkipWaitCount == 0)
                {
                    mCancelSkipWaitCount = -1;
                    CancelSkip();
                }
            }

            // v is in thousandths and is drained by delta on every poll. For example, v = 1500
            // sets 1.5; with a delta of 0.5 per poll, the third poll brings it to 0 and the script
            // resumes.
            ScriptEngine.s_sys.wcbp.flt_frame = v * TIME_CORRECT;

            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return (ScriptEngine.s_sys.wcbp.flt_frame -= ScriptEngine.s_sys.delta) <= 0;
            });
            // ---------------------- w ---------------------------
        }

        /// <summary>
        /// Ends only when the camera has not moved between two polls and no camera task is running.
        /// pos starts at zero, so unless the camera sits at the origin, the first poll records its
        /// position and returns false.
        /// </summary>
        internal void _waitcamera()
        {
            // スキップ中はウェイトしない
            if (IsSkip)
            {
                return;
            }

            Vector3 pos = Vector3.zero;
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                if (pos != mCameraController.transform.position)
                {
                    pos = mCameraController.transform.position;
                    return false;
                }
                return !mIsCameraTask;
            });
            // ---------------------- w ---------------------------
        }

        internal void _waitcharacter( long v )
        {
            if (mContent == null)
            {
                return;
            }

            // スキップ中はウェイトしない
            if (IsSkip)
            {
                return;
            }

            int id = (int)v;

            // 動作をしていなければ返す
            bool task = SystemUtility.GetValue( mCharacterTaskDic, id, false );
            // Entries that are missing default to no task and Idle. The early return happens only
            // for the state the create commands register: no task and action None.
            Define.Action.Id action_id = SystemUtility.GetValue( mCharacterActionDic, id, Define.Action.Id.Idle );

            if( !task && action_id == Define.Action.Id.None )
            {
                return;
            }

            // ウェイトをかけているキャラクターの NodeHolderを取得しておく
            EventCharacterController character = mContent.GetCharacter( (int)v );
            if( character == null )
            {
                return;
            }
        
            // キャラクターの動作の終了を待つ
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                // タスク中か移動中、アニメーション中の場合はまだ待つ
                if( mCharacterTaskDic[id] || mContent.GetCharacter(id).IsMove || IsPlayingAction(character, mCharacterActionDic[id]))
                {
                    return false;
                }

                return true;
            });
        }

        internal void _waitallcharacter()
        {
            if (mContent == null)
            {
                return;
            }

            // スキップ中はウェイトしない
            if (IsSkip)
            {
                return;
            }

            // The keys are copied now, so characters created after this call are not waited on.
            // Characters that GetCharacter no longer returns are skipped on each poll.
            int[] keys = SystemUtility.KeyToArray( mCharacterTaskDic );

            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                for( int i = 0; i < keys.Length; ++i )
                {
                    EventCharacterController character = mContent.GetCharacter( keys[i] );
                    if( character == null )
                    {
                        continue;
                    }

                    // タスク中か移動中、アニメーション中の場合はまだ待つ
                    if ( mCharacterTaskDic[keys[i]] || character.IsMove || IsPlayingAction(character, mCharacterActionDic[keys[i]]))
                    {
                        return false;
                    }
                }

                return true;
            });
        }

        internal void _waitloopmove(long v)
        {
            if (mContent == null)
            {
                return;
            }

            if (IsSkip)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v);
            if (character == null)
            {
                return;
            }

            // Holds the script until the character's loop move has stopped. While skipping, no
            // wait is registered at all.
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return character.IsLoopMove == false;
            });
        }
    
        internal void _waittalk()
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中はウェイトしない
            if (IsSkip)
            {
                return;
            }

            // Resumes once the UI controller stops reporting IsTalking. The talk commands call
            // this when their time argument is 0.
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !mUIController.IsTalking;
            });
        }

        internal void _waiteffect(long v)
        {
            // スキップ中はウェイトしない
            if (IsSkip)
            {
                return;
            }

            int index = (int)v;
            // An index at or past the list count registers no wait. The slot is read on every
            // poll, so it must already hold the effect that _createeffect's callback stored.
            if (index < mEffectList.Count)
            {
                ScriptEngine.s_sys.setWaitCallbackFunction(() =>
                {
                    return mEffectList[index].IsAlive == false;
                });
            }
        }

        internal void _waitalleffect()
        {
            // スキップ中はウェイトしない
            if (IsSkip)
            {
                return;
            }

            // Polls every slot in mEffectList and resumes only when none of them reports IsAlive.
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                for (int i = 0; i < mEffectList.Count; i++)
                {
                    if (mEffectList[i].IsAlive == true)
                    {
                        return false;
                    }
                }
                return true;
            });
        }

        internal void _waiteventimage()
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中はウェイトしない
            if (IsSkip)
            {
                return;
            }

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return !mUIController.IsWaitEventImage;
            });
        }

        internal void _waitse(long v)
        {
            if (mSoundManager == null)
            {
                return;
            }

            if (IsSkip)
            {
                return;
            }

            int index = (int)v;
            // The index is a handle from _playmanagedse or _playloopse. Each poll looks for the
            // stored key among the SE keys now playing. Once the key is missing, the slot is set
            // to -1, which _waitallse skips from then on, and the script resumes.
            if (mSeSoundList == null || index >= mSeSoundList.Count)
            {
                return;
            }

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                int[] play_se_keys = mSoundManager.GetPlayingSEKeys();
                int index_of_key_list_se_play_from_script = Array.IndexOf(play_se_keys, mSeSoundList[index]);

                if (index_of_key_list_se_play_from_script == -1)
                {
                    mSeSoundList[index] = -1;
                    return true;
                }

                return false;
            });
        }

        internal void _waitallse()
        {
            if (mSoundManager == null)
            {
                return;
            }

            if (IsSkip)
            {
                return;
            }

            // With no recorded SE, the command returns without registering a wait.
            if (mSeSoundList == null || mSeSoundList.Count == 0)
            {
                return;
            }

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                int[] play_se_keys = mSoundManager.GetPlayingSEKeys();
                // Slots already at -1 are skipped. A slot whose key is no longer playing is marked
                // -1 on the spot, and the first slot still playing makes the poll return false.
                // For example, keys [12, -1, 30] with only 30 playing mark slot 0 as -1 and keep
                // waiting on slot 2.
                for (int i = 0; i < mSeSoundList.Count; i++)
                {
                    if (mSeSoundList[i] == -1)
                    {
                        continue;
                    }

                    int index_of_key_list_se_play_from_script = Array.IndexOf(play_se_keys, mSeSoundList[i]);
                    if (index_of_key_list_se_play_from_script == -1)
                    {
                        mSeSoundList[i] = -1;
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            });
        }

        internal void _waitvoice(long v)
        {
            if (mSoundManager == null)
            {
                return;
            }

            if (IsSkip)
            {
                return;
            }

            int index = (int)v;
            if (mVoiceSoundList == null || index >= mVoiceSoundList.Count)
            {
                return;
            }

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                // Follows the same pattern as _waitse but checks the voice keys now playing. The
                // slot becomes -1 once its key is gone.
                int index_of_key_list_se_play_from_script = Array.IndexOf(mSoundManager.GetPlayingVoiceKeys(), mVoiceSoundList[index]);
                if (index_of_key_list_se_play_from_script == -1)
                {
                    mVoiceSoundList[index] = -1;
                    return true;
                }
                return false;
            });
        }

        // PooledMultipleLoadHelperの加入ロードタスクで情報を形成する関数
        internal void _loadplayer()
        {
            // （主人公は常に皆の作業場から生成するので、加入ロードで作らなくてOK）
        }

        internal void _loadnpc(long v)
        {
        }

        internal void _loadanimal(long v)
        {
        }
    
        internal void _loadbug(long v)
        {
        }
        
        internal void _loadeffect(long v)
        {
            // Only queues a request on the load helper. Effect prefabs, BGM, SE, event images and
            // items each build their own path and extension, all with
            // Define.System.Language.JAPAN.
            mLoadHelper.AddRequest( Define.Effect.GetResourcePath((int)v, false), Define.System.Extension.PREFAB, Define.System.Language.JAPAN );
        }
        
        internal void _loadbgm(long v)
        {
            mLoadHelper.AddRequest( Define.Sound.GetBgmResourcePath( (int)v ), Define.System.Extension.SOUND, Define.System.Language.JAPAN );
        }
        
        internal void _loadse(long v)
        {
            mLoadHelper.AddRequest( Define.Sound.GetSeResourcePath( (int)v ), Define.System.Extension.SOUND, Define.System.Language.JAPAN );
        }

        internal void _loadmap(long v)
        {
            // イベントで変更されるマップはどうせ1つなので、先に現在マップとして登録しておく
            SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = (int)v;
            // Uses the UserManager and MapFactory singletons rather than the attached references.
            // The season passed in is the user's current season.
            SingletonMonoBehaviour<MapFactory>.Instance.TryAddLoadRequest( mLoadHelper, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season );
        }

        internal void _loadeventimage(long v)
        {
            mLoadHelper.AddRequest(Define.Event.GetEventImageResourcePath((int)v), Define.System.Extension.TEXTURE, Define.System.Language.JAPAN );
        }

        /// <summary>
        /// アイテムをロードする.
        /// @note PooledMultipleLoadHelperに加入ロードタスクを増やす.
        /// </summary>
        /// <param name="v">The v.</param>
        internal void _loaditem( long v )
        {
            // The item id is looked up in the item master to get its resource id, which the prefab
            // path is then built from.
            int resource_id = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem((int)v).ResourceId;

            mLoadHelper.AddRequest( Define.Item.Resource.GetResourcePath( resource_id ), Define.System.Extension.PREFAB, Define.System.Language.JAPAN );
        }

        internal int _createplayer()
        {
            if (mContent == null)
            {
                return -1;
            }
        
            // The id the content controller returns is both the script's handle and the key for
            // the task and action dictionaries. Dictionary.Add throws if the id is already
            // present, so each creation must yield a new id. The other create commands register
            // their characters the same way.
            int id = mContent.CreatePlayer();
            mCharacterTaskDic.Add( id, false );
            mCharacterActionDic.Add( id, Define.Action.Id.None );
            return id;
        }

        internal int _createtutorialplayer()
        {
            if (mContent == null)
            {
                return -1;
            }
        
            int id = mContent.CreateTutorialPlayer();
            mCharacterTaskDic.Add( id, false );
            mCharacterActionDic.Add( id, Define.Action.Id.None );
            return id;
        }

        internal int _createnpc(long v)
        {
            if (mContent == null)
            {
                return -1;
            }

            // Same as _createnpc2 with 0 as the second CreateNpc argument.
            int id = mContent.CreateNpc( (int)v, 0 );
            mCharacterTaskDic.Add( id, false );
            mCharacterActionDic.Add( id, Define.Action.Id.None );
            return id;
        }

        /// <summary>
        /// 感情ステータス付きの NPC をシーンに追加.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        internal int _createnpc2( long v1, long v2 )
        {
            if (mContent == null)
            {
                return -1;
            }

            int id = mContent.CreateNpc((int)v1, (int)v2);
            mCharacterTaskDic.Add(id, false);
            mCharacterActionDic.Add(id, Define.Action.Id.None);
            return id;
        }

        internal int _createanimal(long v)
        {
            if (mContent == null)
            {
                return -1;
            }

            int id = mContent.CreateAnimal( (int)v );
            mCharacterTaskDic.Add( id, false );
            mCharacterActionDic.Add( id, Define.Action.Id.None );
            return id;
        }

        internal int _createbug(long v)
        {
            if (mContent == null)
            {
                return -1;
            }

            int id = mContent.CreateBug( (int)v );
            mCharacterTaskDic.Add( id, false );
            mCharacterActionDic.Add(id, Define.Action.Id.None);
            return id;
        }

        internal int _createeffect(long v)
        {
            if (mEffectFactory == null)
            {
                return -1;
            }

            // The handle is reserved before the effect exists: a null slot is added and its index
            // returned. The factory callback stops the new effect, stores it in that slot, and
            // zeroes the counter armed by GetWaitCallback, so the script resumes only once the
            // slot is filled. With two effects already listed, the new handle is 2.
            int index = mEffectList.Count;
            mEffectList.Add(null);
            Action callback = GetWaitCallback();
            mEffectFactory.Create((int)v, (EffectController effect) =>
            {
                // Effects start stopped. _playeffect or _playoverheadeffect positions and plays
                // them later.
                effect.Stop(false);
                mEffectList[index] = effect;

                // エフェクトが取得出来てから呼ぶ
                callback();
            }, false);
            return index;
        }

        /// <summary>
        /// アイテムインスタンスを生成し、イベントシーンに追加する.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        internal int _createitem( long v )
        {
            if ( mContent == null )
            {
                return -1;
            }

            // Item ids come straight from the content controller and are not added to the task or
            // action dictionaries.
            return mContent.CreateItemObject( (int)v );
        }

        internal void _deletecharacter(long v)
        {
            if (mContent == null)
            {
                return;
            }
        
            int id = (int)v;
            // The dictionary entries are removed before the character itself, so later
            // _waitcharacter calls fall back to their defaults for this id.
            mCharacterTaskDic.Remove(id);
            mCharacterActionDic.Remove(id);
            mContent.DeleteCharacter( id );
        }

        internal void _deleteitem(long v)
        {
            if (mContent == null)
            {
                return;
            }

            mContent.DeleteItem( (int)v );
        }

        internal void _changemap(long v)
        {
            if (mMapLoader == null || mUserManager == null)
            {
                return;
            }
            int map_id = (int)v;

            // _changemap records the new current map and loads it for the current season.
            // _setmapid only records the id, and _updatemap reloads whatever map the loader
            // already holds.
            mUserManager.User.CurrentMapId = map_id;
            mMapLoader.LoadMap(map_id, mUserManager.User.Time.Season);
        }

        internal void _updatemap()
        {
            if (mMapLoader == null || mUserManager == null)
            {
                return;
            }
            mMapLoader.LoadMap(mMapLoader.CurrentMapId, mUserManager.User.Time.Season);
        }

        internal void _updatebuildingsandgoods(long v)
        {
            if (mMapLoader == null)
            {
                return;
            }

            // v goes through ConvertBool before it reaches the loader.
            mMapLoader.UpdateMapBuildings(ConvertBool(v));
        }

        internal void _setmapid(long v)
        {
            if (mUserManager == null)
            {
                return;
            }

            mUserManager.User.CurrentMapId = (int)v;
        }

        internal void _clearmap()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.ClearCurrentMap();
        }

        internal void _disabledoors()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.SetCurrentMapDoorsEnabled(false);
        }

        internal void _activateallmapbg()
        {
            if (mContent == null)
            {
                return;
            }

            mContent.ActivateAllObjectSwitchers();
        }
    
        internal void _deactivateallmapbg()
        {
            if (mContent == null)
            {
                return;
            }

            mContent.DeactivateAllObjectSwitchers();
        }

        internal void _activatemapbg(long v)
        {
            if (mContent == null)
            {
                return;
            }

            mContent.ActivateObjectSwitcher((int)v);
        }

        internal void _deactivatemapbg(long v)
        {
            if (mContent == null)
            {
                return;
            }

            mContent.DeactivateObjectSwitcher((int)v);
        }

        internal void _changeseason(long v)
        {
            if (mUserManager == null)
            {
                return;
            }

            mUserManager.User.ForceChangeSeason((Define.Time.SeasonEnum)(int)v);
        }

        internal void _changetime(long v1, long v2)
        {
            if ( mUserManager == null )
            {
                return;
            }

            // Both values are passed on as ints; _applychangedtime and _applyweatherandtime are
            // the separate commands that apply them.
            mUserManager.User.ForceChangeTime( (int)v1, (int)v2);
        }

        internal void _changeweather(long v)
        {
            if ( mUserManager == null )
            {
                return;
            }

            mUserManager.User.Farm.Weather.ForceChangeWeather((Define.Weather.TypeEnum)(int)v);
        }

        internal void _applyweatherandtime()
        {
            if (mContent == null)
            {
                return;
            }

            // After the immediate environment update, the script is held for one extra poll. The
            // post-decrement reads 1 on the first poll, which returns false and leaves 0, and
            // reads 0 on the second, which resumes.
            mContent.UpdateEnvironmentImmediately();
            
            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            ScriptEngine.s_sys.setWaitCallbackFunction(() => (ScriptEngine.s_sys.wcbp.flt_frame--) <= 0);
        }

        internal void _applychangedtime()
        {
            if (mUserManager == null)
            {
                return;
            }
            mUserManager.User.ApplyForceChangeTime();
        }

        internal void _fadein(long v)
        {
            if ( mFadeManager == null )
            {
                return;
            }

            // スキップ中はウェイトしない
            if( IsSkip )
            {
                return;
            }

            // フェードが途中で切れたらスキップの操作説明を表示させたくないので、処理毎にウェイトする
            mContent.SetCanShowSkipDialog(false);
            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            // The poll that sees the fade callback zero the counter turns the skip dialog back on.
            // The same poll permits skipping again if _callevent left the restraint count at 0 and
            // _eventskiprestraint is not in force.
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                if (ScriptEngine.s_sys.wcbp.flt_frame <= 0)
                {
                    mContent.SetCanShowSkipDialog(true);

                    // スキップ制限処理をするまでの遅らせ処理（演出終了指定のスキップ制限がいい感じに動かないので、こういう対策を入れました）
                    if (mRestraintSkipCount == 0)
                    {
                        mRestraintSkipCount = -1;
                        if (mContent != null && mIsRestraintSkip == false)
                        {
                            mContent.SetCanSkip(true);
                        }
                    }

                    return true;
                }
                return false;
            });

            // v is in thousandths, so 500 passes 0.5. The completion callback is what ends the
            // wait above.
            mFadeManager.FadeIn( v * TIME_CORRECT, () =>
            {
                ScriptEngine.s_sys.wcbp.flt_frame = 0;
            });
        }

        internal void _fadeout(long v)
        {
            if ( mFadeManager == null )
            {
                return;
            }

            // スキップ中はウェイトしない
            if( IsSkip )
            {
                return;
            }

            // フェードが途中で切れたらスキップの操作説明を表示させたくないので、処理毎にウェイトする
            mContent.SetCanShowSkipDialog(false);
            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            // This wait only watches the counter; unlike _fadein, it does not turn the skip dialog
            // back on.
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                if (ScriptEngine.s_sys.wcbp.flt_frame <= 0)
                {
                    return true;
                }
                return false;
            });

            mFadeManager.FadeOut( v * TIME_CORRECT, () =>
            {
                ScriptEngine.s_sys.wcbp.flt_frame = 0;
            });
        }

        internal void _transitionout()
        {
            if (mFadeManager == null)
            {
                return;
            }

            // フェードが途中で切れたらスキップの操作説明を表示させたくないので、処理毎にウェイトする
            mContent.SetCanShowSkipDialog(false);
            // The transition fade out zeroes the shared counter when it finishes. The wait then
            // turns the skip dialog back on before the script continues.
            mFadeManager.FadeOutUI(FadeManager.UI.Transition, () => 
            {
                ScriptEngine.s_sys.wcbp.flt_frame = 0;
            });
            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                if (ScriptEngine.s_sys.wcbp.flt_frame > 0)
                {
                    return false;
                }
                mContent.SetCanShowSkipDialog(true);
                return true;
            });
       }

        internal void _playse( long v1, long v2 )
        {
            if ( mSoundManager == null )
            {
                return;
            }

            // SEは強制ウェイトがきつい場合もあるので、スキップ中は再生しない
            if( IsSkip )
            {
                return;
            }

            // Plays without recording a handle, so this sound cannot be waited on or stopped by
            // index. v2 is a percentage: 80 gives a volume of 0.8.
            mSoundManager.PlayOneShotSE( (int)v1, v2 * SOUND_VOLUME_CORRECT );
        }

        internal int _playmanagedse(long v1, long v2)
        {
            if (mSoundManager == null)
            {
                return -1;
            }

            if (IsSkip)
            {
                return -1;
            }

            // The slot is reserved with 0 so the handle can be returned at once. The script blocks
            // until PlaySE reports the real key in place of the 0. The bounds check in the
            // callback stops a key that arrives after Reset has cleared the list from being
            // written.
            int index = mSeSoundList.Count;
            mSeSoundList.Add(0);
            mSoundManager.PlaySE((int)v1, v2 * SOUND_VOLUME_CORRECT, false, (int key) =>
            {
                if (mSeSoundList == null || index >= mSeSoundList.Count)
                {
                    return;
                }
                mSeSoundList[index] = key;
            });

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return (mSeSoundList[index] != 0);
            });
            return index;
        }

        internal int _playloopse(long v1, long v2)
        {
            if (mSoundManager == null)
            {
                return -1;
            }

            if (IsSkip)
            {
                return -1;
            }

            // Identical to _playmanagedse except that the third PlaySE argument is true.
            int index = mSeSoundList.Count;
            mSeSoundList.Add(0);
            mSoundManager.PlaySE((int)v1, v2 * SOUND_VOLUME_CORRECT, true, (int key) =>
            {
                if (mSeSoundList == null || index >= mSeSoundList.Count)
                {
                    return;
                }
                mSeSoundList[index] = key;
            });

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mSeSoundList[index] != 0;
            });
            return index;
        }

        internal void _stopse(long v)
        {
            // @note: 初期値がもらえる前にstopseされることがあるのでソフトロック対策
            if (mSoundManager == null)
            {
                return;
            }

            // Handles outside the list are ignored. A slot still holding 0 or -1 is passed to Stop
            // unchanged.
            if (v < 0 || v >= mSeSoundList.Count)
            {
                return;
            }

            mSoundManager.Stop(mSeSoundList[(int)v], should_destroy: true);
        }

        internal int _playbgm( long v1, long v2, long v3, long v4 )
        {
            if ( mSoundManager == null )
            {
                return -1;
            }

            // The skip dialog is turned off only if it was allowed on entry, and only then turned
            // back on by the wait. A caller that had already turned it off keeps it off.
            bool can_show_skip_dialog = mContent.IsAllowShowSkipDialog;
            if (can_show_skip_dialog)
            {
                mContent.SetCanShowSkipDialog(false);
            }

            int index = mBgmSoundList.Count;
            mBgmSoundList.Add(0);
            // v3 == 1 sets CrossFadeBgm's flag, v2 is a volume percentage, and v4 is a time in
            // thousandths. For example, (id, 100, 1, 2000) passes volume 1.0, flag true and time
            // 2.0.
            mSoundManager.CrossFadeBgm( (int)v1, v2 * SOUND_VOLUME_CORRECT, v3 == 1, v4 * TIME_CORRECT, (int key) =>
            {
                if (mBgmSoundList == null || index >= mBgmSoundList.Count)
                {
                    return;
                }
                mBgmSoundList[index] = key;
            });

            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                if (mBgmSoundList[index] != 0)
                {
                    if(can_show_skip_dialog)
                    {
                        mContent.SetCanShowSkipDialog(true);
                    }
                    return true;
                }
                return false;
            });

            return index;
        }

        internal void _stopbgm(long v1)
        {
            if ( mSoundManager == null )
            {
                return;
            }

            // v1 is a handle returned by _playbgm and indexes the BGM list directly.
            mSoundManager.Stop( mBgmSoundList[ (int)v1 ], should_destroy: true );
        }

        internal int _playvoice( long v1, long v2 )
        {
            if ( mSoundManager == null )
            {
                return -1;
            }

            // ボイスの強制ウェイトがきつい場合もあるので、スキップ中は再生しない
            if( IsSkip )
            {
                return -1;
            }

            int index = mVoiceSoundList.Count;
            mVoiceSoundList.Add(0);
            // Voice slots use the same scheme as SE slots: 0 at first, then the key once it is
            // reported. The script blocks until the key arrives.
            mSoundManager.PlayVoice( (int)v1, v2 * SOUND_VOLUME_CORRECT, (int key) =>
            {
                if (mVoiceSoundList == null || index >= mVoiceSoundList.Count)
                {
                    return;
                }
                mVoiceSoundList[index] = key;
            });

            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return mVoiceSoundList[index] != 0;
            });

            return index;
        }

        internal void _talkvoice(long v1, long v2)
        {
            // ボイスの強制ウェイトがきつい場合もあるので、スキップ中は再生しない
            if (mSoundManager == null || mUIController == null)
            {
                return;
            }

            if (IsSkip)
            {
                return;
            }

            int index = mVoiceSoundList.Count;
            mVoiceSoundList.Add(0);
            // Besides recording the key, the callback hands it to the UI controller through
            // AddPlayingVoiceKey. Unlike _playvoice, the handle is not returned to the script.
            mSoundManager.PlayVoice((int)v1, v2 * SOUND_VOLUME_CORRECT, (int key) =>
            {
                if (mVoiceSoundList == null || index >= mVoiceSoundList.Count)
                {
                    return;
                }
                mVoiceSoundList[index] = key;
                mUIController.AddPlayingVoiceKey(key);
            });

            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return mVoiceSoundList[index] != 0;
            });
        }

        internal void _stopvoice( long v )
        {
            if ( mSoundManager == null )
            {
                return;
            }
            int index = (int)v;
            if (index < 0 || index >= mVoiceSoundList.Count)
            {
                return;
            }

            mSoundManager.Stop( mVoiceSoundList[ (int)v ], should_destroy: true );
        }

        internal void _stopallvoice()
        {
            if (mSoundManager == null)
            {
                return;
            }
            // Stops every recorded voice key but leaves the list as it is, so the handles stay
            // valid until Reset.
            for (int i = 0; i < mVoiceSoundList.Count; i++)
            {
                mSoundManager.Stop(mVoiceSoundList[i], should_destroy: true);
            }
        }
    
        internal void _enableenviromentse()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.SetIsPlayEnviromentSE(true);
        }
    
        internal void _disableenviromentse()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.SetIsPlayEnviromentSE(false);
        }
    
        internal void _playeffect(long v1, long v2, long v3, long v4)
        {
            int index = (int)v1;
            // Handles outside the list, or slots not yet filled, are ignored. While skipping, the
            // effect is stopped instead of played.
            if (index < 0 || index >= mEffectList.Count)
            {
                return;
            }

            EffectController controller = mEffectList[index];
            if (controller == null)
            {
                return;
            }

            // スキップ中はエフェクトを出さない
            if (IsSkip)
            {
                controller.Stop(false);
                return;
            }

            // The position is in hundredths and is set before Play.
            controller.SetPosition( ConvertVector3(v2, v3, v4) );
            controller.Play();
        }

        internal void _playoverheadeffect(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            int index = (int)v1;
            if (index < 0 || index >= mEffectList.Count)
            {
                return;
            }

            EffectController controller = mEffectList[index];
            if (controller == null)
            {
                return;
            }

            // スキップ中はエフェクトを出さない
            if (IsSkip)
            {
                controller.Stop(false);
                return;
            }

            var character = mContent.GetCharacter((int)v2);
            if (character == null)
            {
                return;
            }

            // The effect is placed at the world position of the character's Top_Fix node, read
            // once when this command runs.
            Transform hear_position = character.GetNode(UnitNodeHolder.TypeEnum.Top_Fix);

            controller.SetPosition(hear_position.position);
            controller.Play();
        }
    
        internal void _stopeffect(long v)
        {
            int index = (int)v;
            // Removes the effect but keeps its slot, so later handles keep their indexes.
            if (index < mEffectList.Count)
            {
                if (mEffectList[index] != null)
                {
                    mEffectList[index].Remove();
                }
            }
        }

        internal void _seteffectrotation(long v1, long v2, long v3, long v4)
        {
            int index = (int)v1;
            if (index < 0 || index >= mEffectList.Count)
            {
                return;
            }

            EffectController controller = mEffectList[index];
            if (controller == null)
            {
                return;
            }

            // Quaternion.Euler takes degrees, so (0, 9000, 0) in hundredths is a 90 degree turn
            // about Y.
            controller.SetRotation(Quaternion.Euler(ConvertVector3(v2, v3, v4)));
        }

        internal void _setcameraposition(long v1, long v2, long v3)
        {
            if ( mCameraController == null )
            {
                return;
            }

            // Setting a position stops chasing and clears mIsCameraTask, so a pending _waitcamera
            // can end once the camera stops moving.
            mCameraController.SetChase( false );
            mIsCameraTask = false;
            mCameraController.SetCameraPosition( ConvertVector3(v1, v2, v3) );
        }

        internal void _setcamerapositiontocharacter(long v)
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.SetChase( false );
            mIsCameraTask = false;
            EventCharacterController character = mContent.GetCharacter( (int)v );
            if( character == null )
            {
                return;
            }
            // The camera is set to the character's localPosition, not its world position.
            mCameraController.SetCameraPosition( character.transform.localPosition );
        }

        internal void _movecamera(long v1, long v2, long v3, long v4)
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.SetChase( false );

            // スキップ中はアニメーションしない
            if ( IsSkip )
            {
                mCameraController.SetCameraPosition( ConvertVector3(v1, v2, v3) );
                return;
            }

            // Outside of skipping, the flag stays true until MoveCamera's completion callback
            // clears it; _waitcamera watches that flag.
            mIsCameraTask = true;
            mCameraController.MoveCamera( ConvertVector3(v1, v2, v3), v4 * TIME_CORRECT, () =>
            {
                mIsCameraTask = false;
            });
        }

        internal void _movecameratocharacter(long v1, long v2)
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.SetChase( false );
            // The flag is raised before the character lookup and lowered on each early exit. A
            // missing character or a skip therefore never leaves the flag set.
            mIsCameraTask = true;
            EventCharacterController character = mContent.GetCharacter( (int)v1 );

            if( character == null )
            {
                mIsCameraTask = false;
                return;
            }

            // スキップ中はアニメーションしない
            if ( IsSkip )
            {
                mCameraController.SetCameraPosition( character.transform.localPosition );
                mIsCameraTask = false;
                return;
            }

            mCameraController.MoveCamera( character.transform.localPosition, v2 * TIME_CORRECT, () =>
            {
                mIsCameraTask = false;
            });
        }

        internal void _setcamerachasecharacter(long v)
        {
            if ( mCameraController == null )
            {
                return;
            }

            // Chasing sets no camera task, so a _waitcamera after this depends only on the
            // camera's position between polls.
            mIsCameraTask = false;

            EventCharacterController character = mContent.GetCharacter( (int)v );
            if( character == null )
            {
                return;
            }

            // スキップ中も移動しない
            mCameraController.SetChaseTarget( character.transform );
        }

        internal void _startshakecamera(long v1, long v2, long v3)
        {
            if ( mCameraController == null )
            {
                return;
            }

            // All three arguments are in thousandths. No wait is registered here; _stopshakecamera
            // is the command that blocks until IsShaking turns false.
            mCameraController.Shake( v1 * TIME_CORRECT, v2 * TIME_CORRECT, v3 * TIME_CORRECT );
        }

        internal void _stopshakecamera(long v)
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.StopShake( v * TIME_CORRECT );

            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !mCameraController.IsShaking;
            });
        }

        internal void _camerazoomin()
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.ZoomInForcibly();
        }

        internal void _camerazoomout()
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.ZoomOutForcibly();
        }

        internal void _cameralimitzoomin()
        {
            if ( mCameraController == null )
            {
                return;
            }

            // Raises the camera task flag, starts the zoom, and blocks until the zoom's completion
            // callback clears the flag. _cameralimitzoomout works the same way.
            mIsCameraTask = true;
            mCameraController.ToTheLimitZoomIn( () =>
            {
                mIsCameraTask = false;
            });

            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !mIsCameraTask;
            });
            // ---------------------- w ---------------------------
        }

        internal void _cameralimitzoomout()
        {
            if ( mCameraController == null )
            {
                return;
            }

            mIsCameraTask = true;
            mCameraController.ToTheLimitZoomOut( () =>
            {
                mIsCameraTask = false;
            });

            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !mIsCameraTask;
            });
            // ---------------------- w ---------------------------
        }

        internal void _cameralimitzoominimmediate()
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.ToTheLimitZoomInImmediate();
        }
    
        internal void _cameralimitzoomoutimmediate()
        {
            if ( mCameraController == null )
            {
                return;
            }
            mCameraController.ToTheLimitZoomOutImmediate();
        }
    
        internal void _cameraforcezoominimmediate(long v)
        {
            if ( mCameraController == null )
            {
                return;
            }

            mCameraController.ZoomInForciblyImmediate( v * TIME_CORRECT );
        }

        internal void _setcharacterposition(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.SetPosition( ConvertVector3(v2, v3, v4) );
        }

        internal void _movecharacter(long v1, long v2, long v3, long v4, long v5)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v1;
            EventCharacterController character = mContent.GetCharacter(id);
            if( character == null )
            {
                return;
            }

            // スキップ中はアニメーションしない
            if ( IsSkip )
            {
                var goal_pos = ConvertVector3(v2, v3, v4);

                // 移動先にキャラを向かせてから配置する
                character.transform.LookAt(goal_pos);
                character.SetPosition(goal_pos);

                mContent.UpdateCharactersLookAtTarget();

                return;
            }

            // タスク実行中に変更する
            mCharacterTaskDic[id] = true;
            // The character is marked busy before the walk starts. The arrival callback clears the
            // flag and stops the action with None, and _waitcharacter and _waitallcharacter watch
            // that flag.
            character.SetMovePattern( (Define.Event.CharacterMovePattern)(int)v5 );
            character.GoToDestination( ConvertVector3(v2, v3, v4), () =>
            {
                mCharacterTaskDic[id] = false;

                // 直立状態 Idle のままにしておくと、次回移動時に足を開いたまま出発することになる。見た目を崩さないようにしておく
                character.StopAction( Define.Action.Id.None );
            });
        }

        internal void _setcharacterlookatposition(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            // Turns instantly through Transform.LookAt; _characterlookatposition animates the turn
            // and marks a task instead.
            character.transform.LookAt( ConvertVector3(v2, v3, v4) );
        }
        
        internal void _setcharacterlookatcharacter(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController look_at_character = mContent.GetCharacter( (int)v1 );
            if( look_at_character == null )
            {
                return;
            }

            EventCharacterController target_character = mContent.GetCharacter( (int)v2 );
            if( target_character == null )
            {
                return;
            }

            look_at_character.transform.LookAt( target_character.transform );
        }

        internal void _setcharacterrotation(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.transform.rotation = Quaternion.Euler( ConvertVector3(v2, v3, v4) );
        }

        internal void _characterlookatposition(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v1;
            EventCharacterController character = mContent.GetCharacter(id);
            if( character == null )
            {
                return;
            }

            // スキップ中は回転しない
            if ( IsSkip )
            {
                character.transform.LookAt( ConvertVector3(v2, v3, v4) );
                return;
            }

            // タスク実行中に変更する
            mCharacterTaskDic[id] = true;
            // The animated turn marks the character busy until its callback runs; while skipping,
            // the character turns instantly instead.
            character.LookAt( ConvertVector3(v2, v3, v4), () =>
            {
                mCharacterTaskDic[id] = false;
            });
        }

        internal void _characterlookatcharacter(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v1;
            EventCharacterController look_at_character = mContent.GetCharacter(id);
            if( look_at_character == null )
            {
                return;
            }

            EventCharacterController target_character = mContent.GetCharacter( (int)v2 );
            if( target_character == null )
            {
                return;
            }

            // スキップ中は回転しない
            if ( IsSkip )
            {
                look_at_character.transform.LookAt( target_character.transform );
                return;
            }

            // タスク実行中に変更する
            mCharacterTaskDic[id] = true;
            // The animated turn aims at the target's localPosition, while the skip branch aims at
            // the target's transform.
            look_at_character.LookAt( target_character.transform.localPosition, () =>
            {
                mCharacterTaskDic[id] = false;
            });
        }

        internal void _characterlookatposition2(long v1, long v2, long v3, long v4, long v5)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v1;
            EventCharacterController character = mContent.GetCharacter(id);
            if( character == null )
            {
                return;
            }

            // スキップ中は回転しない
            if ( IsSkip )
            {
                character.transform.LookAt( ConvertVector3(v2, v3, v4) );
                return;
            }

            // タスク実行中に変更する
            mCharacterTaskDic[id] = true;
            // Step plays during the timed turn and Idle once it ends. v5 is the turn time in
            // thousandths.
            character.PlayAction( Define.Action.Id.Step );
            character.LookAt( ConvertVector3(v2, v3, v4), v5 * TIME_CORRECT, () =>
            {
                mCharacterTaskDic[id] = false;
                character.PlayAction( Define.Action.Id.Idle );
            });
        }

        internal void _characterlookatcharacter2(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v1;
            EventCharacterController look_at_character = mContent.GetCharacter(id);
            if( look_at_character == null )
            {
                return;
            }

            EventCharacterController target_character = mContent.GetCharacter( (int)v2 );
            if( target_character == null )
            {
                return;
            }

            // スキップ中は回転しない
            if ( IsSkip )
            {
                look_at_character.transform.LookAt( target_character.transform );
                return;
            }

            // タスク実行中に変更する
            mCharacterTaskDic[id] = true;
            look_at_character.PlayAction( Define.Action.Id.Step );
            look_at_character.LookAt( target_character.transform.localPosition, v3 * TIME_CORRECT, () =>
            {
                mCharacterTaskDic[id] = false;
                look_at_character.PlayAction( Define.Action.Id.Idle );
            });
        }

        internal void _setalwayslookatcharacter(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController look_at_character = mContent.GetCharacter((int)v1);
            if (look_at_character == null)
            {
                return;
            }
            EventCharacterController target_character = mContent.GetCharacter((int)v2);
            if (target_character == null)
            {
                return;
            }

            // Sets a lasting look-at target; _unsetalwayslookatcharacter passes null to clear it.
            look_at_character.SetLookAtTarget(target_character.transform);
        }

        internal void _unsetalwayslookatcharacter(long v)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v);
            if (character == null)
            {
                return;
            }
            character.SetLookAtTarget(null);
        }

        internal void _rotatecharacter(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }

            // Transform.Rotate adds to the current rotation, whereas _setcharacterrotation
            // replaces it. The angles are in hundredths of degrees.
            character.transform.Rotate( ConvertVector3(v2, v3, v4) );
        }

        internal void _playaction(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v1;
            EventCharacterController character = mContent.GetCharacter(id);
            if( character == null )
            {
                return;
            }

            Define.Action.Id action_id = (Define.Action.Id)(int)v2;

            // スキップ中は何もしない（動作止めると文章表示状態になって動けなくなるので、終了状態で止める）
            if ( IsSkip )
            {
                // Playing and then stopping the action at once leaves the character in its end
                // state. No task or action is recorded.
                character.PlayAction( action_id );
                character.StopAction( action_id );
                return;
            }

            // タスク実行中に変更する
            mCharacterTaskDic[id] = true;
            // Both the task flag and the action id are recorded. _waitcharacter keeps waiting
            // until the callback clears the flag and the action is no longer playing.
            mCharacterActionDic[id] = action_id;
            character.PlayAction( action_id, () =>
            {
                mCharacterTaskDic[id] = false;
                character.StopAction( action_id );
            });
        }

        internal void _simpleplayaction(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            // スキップ中は何もしない
            if ( IsSkip )
            {
                return;
            }

            // タスクは実行しない
            int character_id = (int)v1;
            EventCharacterController character = mContent.GetCharacter(character_id);
            if (character == null)
            {
                return;
            }

            // No task or action is recorded, so the wait commands do not wait for this action.
            character.PlayAction( (Define.Action.Id)(int)v2 );
        }

        internal void _stopaction(long v)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v;
            EventCharacterController character = mContent.GetCharacter(id);
            if( character == null )
            {
                return;
            }

            // 強制終了
            mCharacterTaskDic[id] = false;
            // Clearing the task and setting the action to None, then playing Idle, releases any
            // _waitcharacter on this id.
            mCharacterActionDic[id] = Define.Action.Id.None;
            character.PlayAction( Define.Action.Id.Idle );
        }

        internal void _setloopmovestartpos(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.SetLoopMoveStartPosition(ConvertVector3(v2, v3, v4));
        }

        internal void _setloopmoveendpos(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.SetLoopMoveEndPosition(ConvertVector3(v2, v3, v4));
        }

        internal void _setloopmoveinterval(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.SetLoopMoveInterval(v2 * TIME_CORRECT);
        }

        internal void _startloopmove(long v1, long v2, long v3, long v4, long v5)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.SetMovePattern( (Define.Event.CharacterMovePattern)(int)v2 );
            // v3 is passed as an int, and v4 and v5 go through ConvertBool.
            character.StartLoopMove((int)v3, ConvertBool(v4), ConvertBool(v5));
        }

        internal void _stoploopmove(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.StopLoopMove(ConvertBool(v2));
        }

        internal void _setfootstep(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.SetFootStepEnable( ConvertBool(v2) );
        }

        internal void _setautocontroldoor(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v1);
            if (character == null)
            {
                return;
            }
            character.SetAutoControlDoorEnable(ConvertBool(v2));
        }

        internal void _setforcemovemode(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v1);
            if (character == null)
            {
                return;
            }

            // Only v2 == 0 enables the NavMeshAgent; any other value, not only 1, disables it.
            character.SetNavMeshAgentEnable(v2 == 0);
        }

        internal void _addnpclikability(long v1, long v2)
        {
            if (mUserManager == null)
            {
                return;
            }

            if (mEventManager != null && mEventManager.IsReplayEvent)
            {
                return;
            }

            // During a replay likability is left unchanged, and an unknown NPC id ends the command
            // quietly.
            NpcModel npc = mUserManager.User.GetNpc((int)v1);
            if (npc == null)
            {
                return;
            }

            npc.AddLikabilityDegree((int)v2);
        }

        internal void _addhandoveritem(long v1, long v2, long v3, long v4)
        {
            if (mUserManager == null)
            {
                return;
            }
            if (mEventManager != null && mEventManager.IsReplayEvent)
            {
                return;
            }
            NpcModel npc = mUserManager.User.GetNpc((int)v1);
            if (npc == null)
            {
                return;
            }
            // v2 to v4 fill the first three ItemModel arguments in order, and the fourth is fixed
            // at -1.
            npc.AddHandOverItem(new ItemModel((int)v2, (int)v3, (int)v4, -1));
        }

        internal void _showcharacter(long v)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v );
            if( character == null )
            {
                return;
            }
            character.Activate();
        }

        internal void _hidecharacter(long v)
        {
            if (mContent == null)
            {
                return;
            }

            int id = (int)v;
            EventCharacterController character = mContent.GetCharacter(id);
            if( character == null )
            {
                return;
            }
            character.Deactivate();
            // Hiding also clears the task flag, so _waitcharacter no longer waits on a task for
            // this id.
            mCharacterTaskDic[id] = false;
        }

        internal void _suspendcharacteractionsignal(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }

            // Applies the signal type to every SignalHandleableAnimator in the character's
            // hierarchy.
            SignalHandleableAnimator[] signal_animators = character.GetComponentsInChildren<SignalHandleableAnimator>();
            if( signal_animators == null )
            {
                return;
            }

            Define.Signal.AnimatorSignalTypeEnum signal_type = (Define.Signal.AnimatorSignalTypeEnum)(int)v2;
            for( int i = 0; i < signal_animators.Length; ++i )
            {
                signal_animators[i].SuspendSignal( signal_type );
            }
        }

        internal void _resumecharacteractionsignal(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }

            SignalHandleableAnimator[] signal_animators = character.GetComponentsInChildren<SignalHandleableAnimator>();
            if( signal_animators == null )
            {
                return;
            }

            Define.Signal.AnimatorSignalTypeEnum signal_type = (Define.Signal.AnimatorSignalTypeEnum)(int)v2;
            for( int i = 0; i < signal_animators.Length; ++i )
            {
                signal_animators[i].ResumeSignal( signal_type );
            }
        }

        internal void _hugecharacterhead(long v)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v);
            if (character == null)
            {
                return;
            }

            character.HugeHead();
        }

        internal void _reductioncharacterhead(long v)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v);
            if (character == null)
            {
                return;
            }

            character.ReductionHead();
        }

        internal void _characteropeneye(long v)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v);
            if (character == null)
            {
                return;
            }

            character.OpenEye();
        }

        internal void _charactercloseeye(long v)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v);
            if (character == null)
            {
                return;
            }

            character.CloseEye();
        }

        internal void _changecharacterface(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v1);
            if (character == null)
            {
                return;
            }

            character.ChangeFace((Define.Character.Face.TypeEnum)(int)v2);
        }

        internal void _setitemposition(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            GameObject item_object = mContent.GetItemObject( (int)v1 );
            if( item_object == null )
            {
                return;
            }
            item_object.transform.position = ConvertVector3(v2, v3, v4);
        }

        internal void _setitemrotation(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            GameObject item_object = mContent.GetItemObject( (int)v1 );
            if( item_object == null )
            {
                return;
            }
            item_object.transform.rotation = Quaternion.Euler( ConvertVector3(v2, v3, v4) );
        }

        internal void _setitemscale(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }

            GameObject item_object = mContent.GetItemObject( (int)v1 );
            if( item_object == null )
            {
                return;
            }
            item_object.transform.localScale = ConvertVector3(v2, v3, v4);
        }

        internal void _activatehanditem(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.ActivateItem( (int)v2, ConvertBool(v3), UnitNodeHolder.TypeEnum.R_Item_loc );
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !character.IsItemActivation;
            });
        }

        internal void _activatelefthanditem(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            character.ActivateItem( (int)v2, ConvertBool(v3), UnitNodeHolder.TypeEnum.Bag_Item_loc );
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !character.IsItemActivation;
            });
        }

        internal void _activateheaditem(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            // Head items always pass false as the second ActivateItem argument, whereas the hand
            // variants take it from v3.
            character.ActivateItem( (int)v2, false, UnitNodeHolder.TypeEnum.Head_Item_loc );
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !character.IsItemActivation;
            });
        }

        internal void _activateequipitem(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            int item_id = (int)v2;
            // R_Item_hand_loc is the default node. Each of the three listed item ids replaces it
            // with its own node.
            UnitNodeHolder.TypeEnum node = UnitNodeHolder.TypeEnum.R_Item_hand_loc;
            if (item_id == Define.Item.ID_AIR_CANNON)
            {
                node = UnitNodeHolder.TypeEnum.Cannon_loc;

            }
            if (item_id == Define.Item.ID_AIR_GUN)
            {
                node = UnitNodeHolder.TypeEnum.Gun_loc;

            }
            if (item_id == Define.Item.ID_CALL_SPIRIT_RING)
            {
                node = UnitNodeHolder.TypeEnum.Ring_loc;

            }
            // Blocks until the character no longer reports IsItemActivation.
            character.ActivateItem(item_id, false, node);
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return !character.IsItemActivation;
            });
        }

        internal void _activateleftequipitem(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v1);
            if (character == null)
            {
                return;
            }
            int item_id = (int)v2;

            character.ActivateItem(item_id, false, UnitNodeHolder.TypeEnum.L_Item_hand_loc);
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                return !character.IsItemActivation;
            });
        }

        internal void _deactivateitem(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }
            // Calls DeactivateItem for the same item id twice, first with false and then with
            // true.
            character.DeactivateItem( (int)v2, false );
            character.DeactivateItem( (int)v2, true );
        }

        internal void _activatefoodobject(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            mContent.ActivateFoodObject((int)v1, (int)v2);
        }

        internal void _deactivatefoodobject(long v1, long v2)
        {
            if (mContent == null)
            {
                return;
            }

            mContent.DeactivateFoodObject((int)v1, (int)v2);
        }

        internal void _additem(long v1, long v2, long v3)
        {
            if (mUserManager == null)
            {
                return;
            }
            // v1 to v3 are passed to TryAddItemToInventory as ints, and the result is not returned
            // to the script.
            mUserManager.User.TryAddItemToInventory( (int)v1, (int)v2, (int)v3 );
        }

        internal void _removeitem(long v)
        {
            if ( mUserManager == null )
            {
                return;
            }

            // Each returned stack goes to TryReduceItem with its own id, quality and full count.
            ItemModel[] items = mUserManager.User.Inventory.GetItems( (int)v );
            if( items == null || items.Length == 0 )
            {
                return;
            }

            for( int i = 0; i < items.Length; ++i )
            {
                mUserManager.User.Inventory.TryReduceItem( items[i].Id, items[i].Quality, items[i].Count );
            }
        }

        internal int _getequipitemid()
        {
            if ( mUserManager == null )
            {
                return -1;
            }

            return mUserManager.User.Inventory.GetItemIdInHand();
        }

        internal int _getshippeditemcount(long v)
        {
            if ( mUserManager == null )
            {
                return -1;
            }

            return mUserManager.User.ShippingBox.GetItemCount( (int)v );
        }

        internal void _usecannedseason(long v)
        {
            if ( mUserManager == null )
            {
                return;
            }

            // The canned-season value goes through Define.Item.CannedSeasonToSeasonEnum before the
            // current map's season limit is changed.
            mUserManager.User.CurrentMap.ChangeLimitedSeason( Define.Item.CannedSeasonToSeasonEnum( (int)v ) );
        }

        internal void _growcrops()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.GrowCropsToHarvestable();
        }

        internal void _activaterangemark(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.ActivateRangeMark(ConvertVector3(v1, v2, v3));
        }

        internal void _deactivaterangemark()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.DeactivateRangeMark();
        }

        internal void _cultivateground(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.CultivateGround(ConvertVector3(v1, v2, v3));
        }

        internal void _fertilizeground(long v1, long v2, long v3, long v4)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.FertilizeGround(ConvertVector3(v1, v2, v3), (int)v4);
        }

        internal void _wetground(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.WetGround(ConvertVector3(v1, v2, v3));
        }

        internal void _sowseedground(long v1, long v2, long v3, long v4, long v5)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.SowSeedGround(ConvertVector3(v1, v2, v3), (int)v4, (int)v5);
        }

        internal void _mineground(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.MineGround(ConvertVector3(v1, v2, v3));
        }

        internal void _harvestcropground(long v1, long v2, long v3)
        {
            if (mContent == null)
            {
                return;
            }
            mContent.HarvestCrop(ConvertVector3(v1, v2, v3));
        }

        internal void _flattengrounds()
        {
            if (mContent == null)
            {
                return;
            }
            mContent.FlattenCurrentGrounds();
        }

        internal void _talk(long v1, long v2, long v3, long v4)
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }

            // v4 is a display time in thousandths. Only 0 also makes the script wait through
            // _waittalk, so 2000 shows the talk with 2.0 and the script continues at once.
            mUIController.ShowTalk( character, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.NormalLeft );
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _think(long v1, long v2, long v3, long v4)
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }

            // Same as _talk but with the Think window type. The Surprise and right-side variants
            // below change only the window type and location.
            mUIController.ShowTalk( character, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Think, Define.UI.Talk.WindowLocationTypeEnum.NormalLeft );
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _surprisetalk(long v1, long v2, long v3, long v4)
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( (int)v1 );
            if( character == null )
            {
                return;
            }

            mUIController.ShowTalk( character, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Surprise, Define.UI.Talk.WindowLocationTypeEnum.NormalLeft );
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _talkright(long v1, long v2, long v3, long v4)
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v1);
            if (character == null)
            {
                return;
            }

            mUIController.ShowTalk(character, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.Right);
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _thinkright(long v1, long v2, long v3, long v4)
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v1);
            if (character == null)
            {
                return;
            }

            mUIController.ShowTalk(character, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Think, Define.UI.Talk.WindowLocationTypeEnum.Right);
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _surprisetalkright(long v1, long v2, long v3, long v4)
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter((int)v1);
            if (character == null)
            {
                return;
            }

            mUIController.ShowTalk(character, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Surprise, Define.UI.Talk.WindowLocationTypeEnum.Right);
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        /// <summary>
        /// v4 and v5 become the two choice text ids. The result is read afterwards with
        /// _getchoiceresult.
        /// </summary>
        internal void _choice(long v1, long v2, long v3, long v4, long v5)
        {
            // 選択肢の提示はスキップ中にも行う
            ShowChoices( (int)v1, (int)v2, (int)v3, Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.NormalLeft, new int[]{ (int)v4, (int)v5 } );
        }

        internal void _thinkchoice(long v1, long v2, long v3, long v4, long v5)
        {
            // 選択肢の提示はスキップ中にも行う
            ShowChoices( (int)v1, (int)v2, (int)v3, Define.UI.Talk.WindowTypeEnum.Think, Define.UI.Talk.WindowLocationTypeEnum.NormalLeft, new int[]{ (int)v4, (int)v5 } );
        }

        internal int _getchoiceresult()
        {
            if (mUIController == null)
            {
                return -1;
            }
            return mUIController.ChoiceResult;
        }

        internal void _begineventtalk()
        {
            if (mUIController == null || mContent == null)
            {
                return;
            }

            // 一つのウィンドウの処理毎にウェイトする
            bool can_show_skip_dialog = mContent.IsAllowShowSkipDialog;
            if (can_show_skip_dialog)
            {
                mContent.SetCanShowSkipDialog(false);
            }
            mUIController.BeginEventTalk();

            // The post-decrement adds at least one poll of delay. The first poll sees 1 and
            // returns false, and only from the second poll on does IsWaitEventTalk decide.
            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                if ((ScriptEngine.s_sys.wcbp.flt_frame--) > 0)
                {
                    return false;
                }
                // ウィンドウが開くときにウェイトをかけるとスキップ中に見落としが発生するので、ウィンドウが開き終わるまでウェイトをかける
                else if (mUIController.IsWaitEventTalk)
                {
                    return false;
                }

                if (can_show_skip_dialog)
                {
                    mContent.SetCanShowSkipDialog(true);
                }

                return true;
            });
        }

        internal void _endeventtalk()
        {
            if (mUIController == null)
            {
                return;
            }

            // UIなら UIStateだと入力がDisableになるので、処理の間だけEnableにする
            if (mContent != null && mContent.CurrentState == Define.Scene.Farm.StateEnum.UI)
            {
                _enableinput();
            }
            mUIController.EndEventTalk();

            // The wait ends when the closing window stops reporting IsWaitEventTalk. Input enabled
            // above for a UI-state scene is turned off again at that point.
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                // ウィンドウが閉じるときにウェイトをかけるとスキップ中に見落としが発生するので、ウィンドウが開き終わるまでウェイトをかける
                if (mUIController.IsWaitEventTalk == false)
                {
                    // UIなら UIStateだと入力がDisableになるので、処理の間だけEnableにする
                    if (mContent != null && mContent.CurrentState == Define.Scene.Farm.StateEnum.UI)
                    {
                        _disableinput();
                    }

                    return true;
                }
                return false;
            });
        }

        internal void _eventtalk(long v1, long v2, long v3, long v4)
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            // The event talk commands take a location, a sign and a text id instead of a
            // character; v4 works as it does in _talk.
            mUIController.ShowEventTalk( (int)v1, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Normal );
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _eventthink(long v1, long v2, long v3, long v4)
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            mUIController.ShowEventTalk( (int)v1, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Think );
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _eventsurprisetalk(long v1, long v2, long v3, long v4)
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            mUIController.ShowEventTalk( (int)v1, (int)v2, (int)v3, v4 * TIME_CORRECT, Define.UI.Talk.WindowTypeEnum.Surprise );
            if (v4 == 0)
            {
                _waittalk();
            }
        }

        internal void _eventchoice(long v1, long v2, long v3, long v4, long v5)
        {
            // 選択肢の提示はスキップ中にも行う
            ShowEventTalkChoices( (int)v1, (int)v2, (int)v3, Define.UI.Talk.WindowTypeEnum.Normal, new int[]{ (int)v4, (int)v5 } );
        }

        /// <summary>
        /// Shows three choices: v1 is the location, v2 the text id, and v3 to v5 the choice texts.
        /// The sign argument is fixed at 0.
        /// </summary>
        internal void _tutorialeventchoice(long v1, long v2, long v3, long v4, long v5)
        {
            // 選択肢の提示はスキップ中にも行う
            ShowEventTalkChoices( (int)v1, 0 /* invalidated */, (int)v2, Define.UI.Talk.WindowTypeEnum.Think, new int[]{ (int)v3, (int)v4, (int)v5 } );
        }

        internal void _eventthinkchoice(long v1, long v2, long v3, long v4, long v5)
        {
            // 選択肢の提示はスキップ中にも行う
            ShowEventTalkChoices( (int)v1, (int)v2, (int)v3, Define.UI.Talk.WindowTypeEnum.Think, new int[]{ (int)v4, (int)v5 } );
        }

        internal void _showeventtalkcharacter(long v1, long v2, long v3)
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中は瞬時に表示する
            if (IsSkip)
            {
                mUIController.ShowEventTalkCharacter( (int)v1, (int)v2, (int)v3, true );
                return;
            }

            // アニメーションするので、スキップ中以外はウェイトする
            mUIController.ShowEventTalkCharacter( (int)v1, (int)v2, (int)v3, false );
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !mUIController.IsWaitEventTalk;
            });
        }

        internal void _hideeventtalkcharacter(long v)
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中は瞬時に非表示にする
            if (IsSkip)
            {
                mUIController.HideEventTalkCharacter( (int)v, true );
                return;
            }

            // アニメーションするので、スキップ中以外はウェイトする
            mUIController.HideEventTalkCharacter( (int)v, false );
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !mUIController.IsWaitEventTalk;
            });
        }
    
        internal void _showeventimage(long v)
        {
            if (mUIController == null)
            {
                return;
            }

            mUIController.ShowEventImage((int)v);

            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                // The counter is decremented only after the image animation has finished, so the
                // script waits for the animation and then one extra poll.
                if (mUIController.IsWaitEventImageAnimation == false && ((ScriptEngine.s_sys.wcbp.flt_frame--) <= 0))
                {
                    return true;
                }
                return false;
            });
        }

        internal void _hideeventimage()
        {
            if (mUIController == null)
            {
                return;
            }

            mUIController.HideEventImage();

            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                if (mUIController.IsWaitEventImageAnimation == false && ((ScriptEngine.s_sys.wcbp.flt_frame--) <= 0))
                {
                    return true;
                }
                return false;
            });
        }

        internal void _showblankeventimage()
        {
            if (mUIController == null)
            {
                return;
            }

            mUIController.ShowBlankEventImage();

            ScriptEngine.s_sys.wcbp.flt_frame = 1f;
            ScriptEngine.s_sys.setWaitCallbackFunction(() =>
            {
                if (mUIController.IsWaitEventImageAnimation == false && ((ScriptEngine.s_sys.wcbp.flt_frame--) <= 0))
                {
                    return true;
                }
                return false;
            });
        }

        internal void _eventimagetalk(long v1, long v2)
        {
            if (mUserManager == null || mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            // No wait is registered here; _waiteventimage is the separate command that blocks on
            // IsWaitEventImage.
            mUIController.ShowEventImageTalk( (int)v1, (int)v2 );
        }

        internal void _eventimagetext(long v)
        {
            if (mUIController == null)
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            mUIController.ShowEventImageText( (int)v );
        }

        internal int _getcarnivalexhibitid()
        {
            if (mUserManager == null)
            {
                return -1;
            }

            return mUserManager.User.Farm.CarnivalExhibitId;
        }

        internal int _getcarnivalexhibitvalue()
        {
            if (mUserManager == null)
            {
                return -1;
            }

            return mUserManager.User.Farm.CarnivalExhibitValue;
        }

        internal void _victoryexhibitanimal()
        {
            if (mUserManager == null)
            {
                return;
            }

            // Does nothing when no animal is set as the carnival exhibit.
            if (mUserManager.User.Farm.CarnivalExhibitAnimal != null)
            {
                mUserManager.User.Farm.CarnivalExhibitAnimal.IncreaseVictoryCount();
            }
        }

        internal void _openui(long v)
        {
            if ( mContent == null )
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            Define.UI.TypeEnum    type     = Define.UI.TypeEnum.None;
            UIArgument            argument = null;
            // Maps the script's OpenUIType to a UI type and, where needed, an argument. Unknown
            // values, missing shop data or an empty recipe list end the command without opening
            // anything.
            switch( (Define.Event.OpenUIType)(int)v )
            {
                case Define.Event.OpenUIType.Inventory:
                    type = Define.UI.TypeEnum.Inventory;
                    break;
                case Define.Event.OpenUIType.Chest:
                    type = Define.UI.TypeEnum.Chest;
                    argument = new ChestUIController.Argument1( mUserManager.User.Chest );
                    break;
                case Define.Event.OpenUIType.ShippingBox:
                    type = Define.UI.TypeEnum.Chest;
                    argument = new ChestUIController.Argument1( mUserManager.User.ShippingBox );
                    break;
                // 転移の種類を地図にする
                case Define.Event.OpenUIType.Map:
                    type = Define.UI.TypeEnum.Menu;
                    argument = new MenuUIController.Argument((int)Define.UI.Menu.TabTypeEnum.SimpleMap);
                    break;
                // TABの種類をステータス（プレイヤー情報）にする
                case Define.Event.OpenUIType.Status:
                    type = Define.UI.TypeEnum.Menu;
                    argument = new MenuUIController.Argument( (int)Define.UI.Menu.TabTypeEnum.Player );
                    break;
                // TABの種類をカレンダーにする
                case Define.Event.OpenUIType.Calendar:
                    type = Define.UI.TypeEnum.Menu;
                    argument = new MenuUIController.Argument( (int)Define.UI.Menu.TabTypeEnum.Calender );
                    break;
                case Define.Event.OpenUIType.BuildingShop:
                    type = Define.UI.TypeEnum.CraftList;
                    // Each building shop entry is wrapped in a CraftShopItemDataModel for the
                    // craft list; the furniture case does the same.
                    BuildingShopMasterModel[] all_building_data = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllBuildingShopDatas();
                    if( all_building_data == null )
                    {
                        return;
                    }
                    CraftShopItemDataModel[] craft_building_datas = new CraftShopItemDataModel[ all_building_data.Length ];
                    for( int i = 0; i < all_building_data.Length; ++i )
                    {
                        craft_building_datas[i] = new CraftShopItemDataModel( all_building_data[i] );
                    }
                    argument = new CraftListUIController.Argument( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1204_0000 ), craft_building_datas, null );
                    break;
                case Define.Event.OpenUIType.FurnitureShop:
                    type = Define.UI.TypeEnum.CraftList;
                    FurnitureShopMasterModel[] all_furniture_data = SingletonMonoBehaviour<MasterManager>.Instance.ShopMaster.GetAllFurnitureShopDatas();
                    if( all_furniture_data == null )
                    {
                        return;
                    }
                    CraftShopItemDataModel[] craft_furniture_datas = new CraftShopItemDataModel[ all_furniture_data.Length ];
                    for( int i = 0; i < all_furniture_data.Length; ++i )
                    {
                        craft_furniture_datas[i] = new CraftShopItemDataModel( all_furniture_data[i] );
                    }
                    argument = new CraftListUIController.Argument( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1204_0000 ), craft_furniture_datas, null );
                    break;
                case Define.Event.OpenUIType.MaterialList:
                    type = Define.UI.TypeEnum.MaterialList;
                    argument = new MaterialListUIController.Argument( null, null, null );
                    break;
                case Define.Event.OpenUIType.RecipeList:
                    type = Define.UI.TypeEnum.RecipeList;
                    // Recipes are read through the UserManager singleton, while the Chest cases
                    // use mUserManager.
                    int[] recipe_ids = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CookingRecipeIds;
                    if( recipe_ids == null || recipe_ids.Length == 0 )
                    {
                        return;
                    }
                    CookingRecipeDataModel[] recipe_datas = new CookingRecipeDataModel[ recipe_ids.Length ];
                    for( int i = 0; i < recipe_ids.Length; ++i )
                    {
                        recipe_datas[i] = new CookingRecipeDataModel( recipe_ids[i] );
                    }
                    argument = new RecipeListUIController.Argument( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1005_0000 ), recipe_datas, null );
                    break;
                case Define.Event.OpenUIType.Register:
                    type = Define.UI.TypeEnum.RegisterUI;
                    break;
                case Define.Event.OpenUIType.CropPictureBook:
                    type = Define.UI.TypeEnum.PictureBookList;
                    argument = new PictureBookUIController.Argument( SingletonMonoBehaviour<UserManager>.Instance.User.CropPicturebookModel );
                    break;
                case Define.Event.OpenUIType.BulletinBoard:
                    type = Define.UI.TypeEnum.BulletinBoard;
                    break;
                case Define.Event.OpenUIType.MissingPerson:
                    type = Define.UI.TypeEnum.GadgetVillagerList;
                    argument = new VillagerListUIController.Argument( null );
                    break;
                default:
                    return;
            }

            mContent.OpenUI( type, argument );

            // After the content controller is asked to open the UI, the script waits while 0.1 is
            // drained by delta.
            const float WAIT_FRAME = 0.1f;
            ScriptEngine.s_sys.wcbp.flt_frame = WAIT_FRAME;
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
                {
                    return ( ScriptEngine.s_sys.wcbp.flt_frame -= ScriptEngine.s_sys.delta ) <= 0;
                }
            );
        }

        internal void _closeui()
        {
            if ( SingletonMonoBehaviour<UIManager>.Instance == null )
            {
                return;
            }

            // スキップ中は何もしない
            if (IsSkip)
            {
                return;
            }

            const float WAIT_FRAME = 1;
            const float FINISHED   = 0;
            ScriptEngine.s_sys.wcbp.flt_frame = WAIT_FRAME;
            // Pop's callback zeroes the counter. The wait checks for exactly 0, so it ends only
            // once that callback or another writer of the counter has set it.
            SingletonMonoBehaviour<UIManager>.Instance.Pop( () => ScriptEngine.s_sys.wcbp.flt_frame = FINISHED );
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
                {
                    return ScriptEngine.s_sys.wcbp.flt_frame == FINISHED;
                }
            );
        }

        internal void _showendroll()
        {
            if( mUIController == null )
            {
                return;
            }

            // 一つのウィンドウの処理毎にウェイトする
            bool can_show_skip_dialog = mContent.IsAllowShowSkipDialog;
            if (can_show_skip_dialog)
            {
                mContent.SetCanShowSkipDialog(false);
            }

            mUIController.ShowEndRoll();
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                // Once the end roll is open, the skip dialog is allowed again, but only if it was
                // allowed when the command started. The script resumes when the roll reports its
                // end.
                if( mUIController.IsOpenedEndRoll && mContent.IsAllowShowSkipDialog == false && can_show_skip_dialog )
                {
                    mContent.SetCanShowSkipDialog( true );
                }
                return mUIController.IsRollEnd;
            });
        }

        internal void _hideendroll()
        {
            if( mUIController == null )
            {
                return;
            }

            mUIController.HideEndRoll();
        }

        internal void _showquickslotui()
        {
            if( mContent == null )
            {
                return;
            }
            mContent.ShowQuickSlotUI();
        }

        internal void _hidequickslotui()
        {
            if( mContent == null )
            {
                return;
            }
            mContent.HideQuickSlotUI();
        }

        # region ユーティリティ関数
        /// <summary>
        /// 全て 0.01のデータ倍率を上限値として調整した、浮動小数点数を作る
        /// </summary>
        private Vector3 ConvertVector3(long x, long y, long z)
        {
            // Script coordinates are whole numbers in hundredths: (150, 0, -250) becomes (1.5, 0,
            // -2.5).
            return new Vector3(x * UNIT_LENGTH, y * UNIT_LENGTH, z * UNIT_LENGTH);
        }

        private bool ConvertBool(long v)
        {
            // Only exactly 1 is true; 0, 2 and -1 are all false.
            return (v == 1);
        }

        /// <summary>
        /// While skipping, this cancels the skip and shows the text with no time. It then polls
        /// until the talk window is open, shows the choices, and calls _waittalk, which registers a
        /// new wait; this poll itself never returns true. Otherwise ShowChoicesAfterTalk shows
        /// both, and the script waits until talking has ended and the choice window is gone.
        /// </summary>
        private void ShowChoices( int character_id, int npc_id, int text_id, Define.UI.Talk.WindowTypeEnum window_type, Define.UI.Talk.WindowLocationTypeEnum location_type, int[] choice_text_ids )
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            EventCharacterController character = mContent.GetCharacter( character_id );
            if( character == null )
            {
                return;
            }

            // スキップ中は入力で止まってるので、スキップは一旦キャンセルして文章表示から始め、少ししたら選択肢を表示する
            if (IsSkip)
            {
                CancelSkip();
                mUIController.ShowTalk( character, npc_id, text_id, 0, window_type, location_type );
                ScriptEngine.s_sys.setWaitCallbackFunction( () =>
                    {
                        if (mUIController.IsOpenedTalkWindow)
                        {
                            mUIController.ShowChoices( choice_text_ids );
                            _waittalk();
                        }
                        return false;
                    }
                );
            }
            // スキップしていないなら、文章を表示したあとでユーザーに選ばせる
            else
            {
                mUIController.ShowChoicesAfterTalk( character, npc_id, text_id, 0, window_type, choice_text_ids );
                ScriptEngine.s_sys.setWaitCallbackFunction( () =>
                {
                    return !mUIController.IsTalking && !mUIController.IsShowChoiceWindow;
                });
            }
        }

        /// <summary>
        /// The event talk version of ShowChoices. While skipping, the text and choices are shown
        /// together right after the skip is cancelled. Both branches then wait until talking has
        /// ended and no choice window is shown.
        /// </summary>
        private void ShowEventTalkChoices( int location, int sign, int text_id, Define.UI.Talk.WindowTypeEnum window_type, int[] choice_text_ids )
        {
            if (mContent == null || mUIController == null)
            {
                return;
            }

            // スキップ中は入力で止まってるので、スキップは一旦キャンセルして文章表示から始め、少ししたら選択肢を表示する
            if (IsSkip)
            {
                CancelSkip();
                mUIController.ShowEventTalk( location, sign, text_id, 0, window_type );
                mUIController.ShowChoices( choice_text_ids );
            }
            // スキップしていないなら、文章を表示したあとでユーザーに選ばせる
            else
            {
                mUIController.ShowChoicesAfterEventTalk( location, sign, text_id, 0, window_type, choice_text_ids );
            }
            ScriptEngine.s_sys.setWaitCallbackFunction( () =>
            {
                return !mUIController.IsTalking && !mUIController.IsShowChoiceWindow;
            });
        }

        /// <summary>
        /// Cancels the skip on the content controller and refreshes the event talk window; neither
        /// reference is checked for null here.
        /// </summary>
        private void CancelSkip()
        {
            mContent.CancelSkip(  );
            mUIController.RefreshEventTalkWindow(  );
        }

        private bool IsPlayingAction(EventCharacterController character, Define.Action.Id action_id)
        {
            // NoneかIdleの場合のみアニメーション再生数を無視して、他の場合は再生しているか
            return (action_id != Define.Action.Id.None && action_id != Define.Action.Id.Idle && character.IsPlayingAction(action_id));
        }
        #endregion
    }
}
