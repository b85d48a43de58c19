/*
 * Drives an event conversation screen built from four character parts, one per frame location. A
 * slot index addresses three parallel arrays: the parts, the character id last shown in that slot
 * and the talk window opened there. ShowCharacterIcon fills a slot. ShowTalkWindow opens a balloon
 * under that slot's part, names the speaker from the slot's character id and queues a Loop call
 * for the next LateUpdate. Submit or cancel input goes to every open window, and after Dispose the
 * screen pops itself once no character part waits on an animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventTalkWindowUIController : UIController
{
    public class TalkArgument : UIArgument
    {
        /// <summary>
        /// 表示するテキスト
        /// </summary>
        public string TalkText { get; private set; }

        public Define.UI.Talk.WindowTypeEnum WindowType { get; private set; }

        private Action mCompletedCallback;

        /// <summary>
        /// ShowTalkWindow combines the returned delegate with its own stop step; delegate
        /// combination makes a new delegate, so the callback stored here is unchanged.
        /// </summary>
        public Action GetCompletedCallback()
        {
            return mCompletedCallback;
        }

        /// <summary>
        /// ウィンドウを自動で消すまでの秒数
        /// </summary>
        public float Time { get; private set; }

        /// <summary>
        /// ウィンドウを数秒で自動的に消すか
        /// </summary>
        public bool IsAutoDestroy { get; private set; }

        public TalkArgument(string talk_text, Define.UI.Talk.WindowTypeEnum window_type, Action completed_callback, float time = 0.0f, bool is_auto_destroy = false)
        {
            TalkText = talk_text;
            WindowType = window_type;
            mCompletedCallback = completed_callback;
            Time = time;
            IsAutoDestroy = is_auto_destroy;
        }
    }

    /// <summary>
    /// Evaluated once when this component instance is created: 35 when the user's option reports an
    /// EFIGS language, otherwise -1. It is passed to every talk window as its last Initialize
    /// argument.
    /// </summary>
    private readonly int MAX_CHARACTERS_IN_LINE = SingletonMonoBehaviour<UserManager>.Instance.Option.GetIsEFIGSLanguage() ? 35 : -1;

    private EventTalkUIPartController[] mEventTalkUIPartControllers;

    private int[] mEventTalkCharacterIds;

    private TalkWindowUIPartController[] mTalkWindowUIPartControllers;

    private bool mIsExit;

    /// <summary>
    /// Gains one Loop call per ShowTalkWindow call; LateUpdate runs them all once and then clears
    /// it.
    /// </summary>
    private event Action mLateUpdateAction;

    /// <summary>
    /// True while any of the four character parts reports IsWaitAnimation; LateUpdate waits on this
    /// before popping the screen after Dispose.
    /// </summary>
    public bool IsWait
    {
        get
        {
            for (int i = 0; i < mEventTalkUIPartControllers.Length; i++)
            {
                if (mEventTalkUIPartControllers[i].IsWaitAnimation)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public override void Initialize(UIArgument arg)
    {
        // Slot order is fixed here; a location type's int value selects the slot in every other
        // method.
        mEventTalkUIPartControllers = new EventTalkUIPartController[4];
        mEventTalkUIPartControllers[0] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EventTalkL01, base.transform) as EventTalkUIPartController;
        mEventTalkUIPartControllers[1] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EventTalkL02, base.transform) as EventTalkUIPartController;
        mEventTalkUIPartControllers[2] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EventTalkR01, base.transform) as EventTalkUIPartController;
        mEventTalkUIPartControllers[3] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EventTalkR02, base.transform) as EventTalkUIPartController;

        for (int i = 0; i < mEventTalkUIPartControllers.Length; i++)
        {
            AttachUIParts(mEventTalkUIPartControllers[i]);
            mEventTalkUIPartControllers[i].Initialize();
        }

        // Both arrays are sized to match the parts so one slot index addresses all three; window
        // entries stay null until ShowTalkWindow fills them.
        mEventTalkCharacterIds = new int[mEventTalkUIPartControllers.Length];

        mTalkWindowUIPartControllers = new TalkWindowUIPartController[mEventTalkUIPartControllers.Length];

        mIsExit = false;
    }

    public override void Dispose()
    {
        // Starts the exit of every character part without the immediate flag; the pop itself is
        // deferred to LateUpdate through mIsExit.
        for (int i = 0; i < mEventTalkUIPartControllers.Length; i++)
        {
            mEventTalkUIPartControllers[i].Exit(false);
        }

        mIsExit = true;
    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        if (!buttons.Has(SUBMIT_BUTTON) && !buttons.Has(CANCEL_BUTTON))
        {
            return;
        }

        for (int i = 0; i < mTalkWindowUIPartControllers.Length; i++)
        {
            if (mTalkWindowUIPartControllers[i] != null)
            {
                mTalkWindowUIPartControllers[i].SubmitAction();
            }
        }
    }

    public void ShowCharacterIcon(Define.UI.EventTalk.FrameLocationTypeEnum location_type, int character_id, int emotion_type_id, bool is_immediate = false)
    {
        int partsIndex = (int)location_type;
        if (partsIndex < 0 || partsIndex >= mEventTalkUIPartControllers.Length)
        {
            return;
        }

        // Remembered so that ShowTalkWindow can name the speaker of this slot later.
        mEventTalkCharacterIds[partsIndex] = character_id;

        mEventTalkUIPartControllers[partsIndex].SetCharacterIcon(character_id, emotion_type_id);
        mEventTalkUIPartControllers[partsIndex].Enter(is_immediate);
    }

    public void HideCharacterIcon(Define.UI.EventTalk.FrameLocationTypeEnum location_type, bool is_immediate = false)
    {
        int partsIndex = (int)location_type;
        if (partsIndex < 0 || partsIndex >= mEventTalkUIPartControllers.Length)
        {
            return;
        }

        mEventTalkUIPartControllers[partsIndex].Exit(is_immediate);
    }

    public void ShowTalkWindow(Define.UI.EventTalk.FrameLocationTypeEnum location_type, Define.UI.EventTalk.SignTypeEnum sign_type, TalkArgument talk_arg, HashSet<int> unknown_name_ids = null)
    {
        int partsIndex = (int)location_type;
        if (partsIndex < 0 || partsIndex >= mEventTalkUIPartControllers.Length)
        {
            return;
        }

        mEventTalkUIPartControllers[partsIndex].SetTalkSign(sign_type);

        Action completed_callback = talk_arg.GetCompletedCallback();
        // The combined delegate runs the caller's callback first and then stops this slot's part;
        // if the caller passed null, the result is just the stop step.
        completed_callback += () => mEventTalkUIPartControllers[partsIndex].Stop();

        Define.UI.Talk.WindowLocationTypeEnum baloonLocationType;
        // TopLeft and BottomLeft use the EventLeft balloon, TopRight and BottomRight use Right;
        // any other in-range value falls back to NormalLeft.
        switch (location_type)
        {
            case Define.UI.EventTalk.FrameLocationTypeEnum.TopLeft:
            case Define.UI.EventTalk.FrameLocationTypeEnum.BottomLeft:
                baloonLocationType = Define.UI.Talk.WindowLocationTypeEnum.EventLeft;
                break;

            case Define.UI.EventTalk.FrameLocationTypeEnum.TopRight:
            case Define.UI.EventTalk.FrameLocationTypeEnum.BottomRight:
                baloonLocationType = Define.UI.Talk.WindowLocationTypeEnum.Right;
                break;

            default:
                baloonLocationType = Define.UI.Talk.WindowLocationTypeEnum.NormalLeft;
                break;
        }

        // Created under the slot part's TalkWindowRoot and stored over this slot's entry, so only
        // the latest window per slot is reached by input, HideAllTalkWindow and Refresh.
        mTalkWindowUIPartControllers[partsIndex] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkWindow, mEventTalkUIPartControllers[partsIndex].TalkWindowRoot) as TalkWindowUIPartController;

        // Uses the id from the last ShowCharacterIcon on this slot, or 0 if none was shown there.
        int characterId = mEventTalkCharacterIds[partsIndex];
        string characterName = null;
        int characterLikabilityDegreeRate = 0;

        // Ids listed in unknown_name_ids get common text ID_0000_0032 and rate 0. Other ids use
        // the user's NPC name and rate, or the master text name with rate 0 when no NPC record
        // exists.
        if (unknown_name_ids != null && unknown_name_ids.Contains(characterId))
        {
            characterName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032);
            characterLikabilityDegreeRate = 0;
        }
        else
        {
            NpcModel npc = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(characterId);

            characterName = npc == null ? SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Character.GetCharacterNameId(characterId)) : npc.Name;
            characterLikabilityDegreeRate = npc == null ? 0 : npc.LikabilityDegreeRate;
        }

        mTalkWindowUIPartControllers[partsIndex].Initialize(characterName, talk_arg.TalkText, characterLikabilityDegreeRate, talk_arg.WindowType, baloonLocationType, talk_arg.Time, null, completed_callback, talk_arg.IsAutoDestroy, false, 0f, 0f, false, 1f, MAX_CHARACTERS_IN_LINE);
        mTalkWindowUIPartControllers[partsIndex].Open();

        // partsIndex is a local of this call, so each queued lambda keeps its own slot.
        mLateUpdateAction += () => mEventTalkUIPartControllers[partsIndex].Loop();
    }

    public void HideAllTalkWindow()
    {
        for (int i = 0; i < mTalkWindowUIPartControllers.Length; i++)
        {
            if (mTalkWindowUIPartControllers[i] != null)
            {
                mTalkWindowUIPartControllers[i].SubmitAction();

                // Checked again after SubmitAction with Unity's == operator, which also reports a
                // destroyed object as null, so Destroy only runs on a window that is still alive.
                if (mTalkWindowUIPartControllers[i] != null)
                {
                    UnityEngine.Object.Destroy(mTalkWindowUIPartControllers[i].gameObject);
                }
            }
        }
    }

    public void ExitAllTalkWindow()
    {
        for (int i = 0; i < mTalkWindowUIPartControllers.Length; i++)
        {
            if (mTalkWindowUIPartControllers[i] != null)
            {
                mTalkWindowUIPartControllers[i].ForceExit();
            }
        }
    }

    /// <summary>
    /// テキストやキャラクター立ち絵の描画更新
    /// </summary>
    public void Refresh()
    {
        // Reopens every window currently held in a slot, then refreshes all four character parts.
        for (int i = 0; i < mTalkWindowUIPartControllers.Length; i++)
        {
            if (mTalkWindowUIPartControllers[i] != null)
            {
                mTalkWindowUIPartControllers[i].Open();
            }
        }

        for (int i = 0; i < mEventTalkUIPartControllers.Length; i++)
        {
            mEventTalkUIPartControllers[i].Refresh();
        }
    }

    private void LateUpdate()
    {
        if (mLateUpdateAction != null)
        {
            // Queued Loop calls run here once, on the next LateUpdate after ShowTalkWindow queued
            // them; clearing afterwards stops them from repeating.
            mLateUpdateAction();
            mLateUpdateAction = null;
        }
        // Pops only after Dispose has set mIsExit and no character part still waits on an
        // animation.
        if (mIsExit && !IsWait)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
        }
    }
}
