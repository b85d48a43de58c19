/*
 * Describes one step of a conversation or event sequence: a line of text with its speaker and an
 * optional choice label, a UI to open with its argument, or a sound effect. It can also carry an
 * action, a unit effect, a camera change, a voice and a log icon. Each constructor fills one
 * combination and leaves the rest at their unset values (-1, null or None), and setters add the
 * remainder. Responses chain through a list of next responses, and Finish notifies
 * FinishedCallback's subscribers when the step ends.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Responseを管理するモデル
/// </summary>
public class ResponseModel
{
    /// <summary>
    /// None is -1, so ZoomIn and ZoomOut take the implicit values 0 and 1.
    /// </summary>
    public enum CameraStateEnum
    {
        ZoomIn,
        ZoomOut,
        None = -1,
    }

    private string mText = null;

    /// <summary>
    /// -1 means no speaker, and TalkerName returns an empty string for it.
    /// </summary>
    private int mCharacterId = -1;

    private int mItemId = -1;

    private string mChoiceText = null;

    /// <summary>
    /// Not initialized, so both talk window fields start at their enum's zero value until they are
    /// set.
    /// </summary>
    private Define.UI.Talk.WindowTypeEnum mTalkWindowType;

    private Define.UI.Talk.WindowLocationTypeEnum mTalkWindowLocationType;

    private Define.UI.TypeEnum mUIType = Define.UI.TypeEnum.None;

    private ActionModel mAction = null;

    private bool mCanSkipAction;

    private UnitEffectModel mUnitEffect = null;

    private UIArgument mUIArgument = null;

    private CameraStateEnum mCameraState = CameraStateEnum.None;

    /// <summary>
    /// Following responses in insertion order; AddNextResponse skips null.
    /// </summary>
    private List<ResponseModel> mNextResponses = new List<ResponseModel>();

    private int mPlaySeId = -1;

    private int mVoiceId = -1;

    private int mCharacterLogIconId = -1;

    /// <summary>
    /// セリフのみのコンストラクタ
    /// </summary>
    public ResponseModel(string text)
    {
        mText = text;
    }

    /// <summary>
    /// セリフ登場人物ありのコンストラクタ
    /// </summary>
    public ResponseModel(string text, int character_id)
    {
        mText = text;
        mCharacterId = character_id;
    }

    /// <summary>
    /// セリフ登場人物選択肢のコンストラクタ
    /// </summary>
    public ResponseModel(string text, int character_id, string choice_text)
    {
        mText = text;
        mCharacterId = character_id;
        mChoiceText = choice_text;
    }

    /// <summary>
    /// UI表示のコンストラクタ
    /// </summary>
    public ResponseModel(Define.UI.TypeEnum ui_type, UIArgument arg)
    {
        mUIType = ui_type;
        mUIArgument = arg;
    }

    /// <summary>
    /// キャラクターありUI表示のコンストラクタ
    /// </summary>
    public ResponseModel(int character_id, Define.UI.TypeEnum ui_type, UIArgument arg)
    {
        mCharacterId = character_id;
        mUIType = ui_type;
        mUIArgument = arg;
    }

    /// <summary>
    /// UI表示選択肢のコンストラクタ
    /// </summary>
    public ResponseModel(Define.UI.TypeEnum ui_type, UIArgument arg, string choice_text)
    {
        mUIType = ui_type;
        mUIArgument = arg;
        mChoiceText = choice_text;
    }

    /// <summary>
    /// SE再生のみのコンストラクタ
    /// </summary>
    public ResponseModel(int se)
    {
        // A call with a single int argument selects this sound-effect constructor.
        mPlaySeId = se;
    }

    public string Text
    {
        get
        {
            return mText;
        }
    }

    public int CharacterId
    {
        get
        {
            return mCharacterId;
        }
    }

    public string TalkerName
    {
        get
        {
            // No speaker or no character master row both give an empty name; otherwise the
            // master's name text id is resolved.
            if (CharacterId == -1)
            {
                return string.Empty;
            }

            CharacterMasterModel characterMasterModel = MasterManager.Instance.CharacterMaster.GetCharacter(CharacterId);
            if (characterMasterModel == null)
            {
                return string.Empty;
            }

            return MasterManager.Instance.TextMaster.GetText(characterMasterModel.NameId);
        }
    }

    public int ItemId
    {
        get
        {
            return mItemId;
        }
    }

    public string ChoiceText
    {
        get
        {
            return mChoiceText;
        }
    }

    public Define.UI.Talk.WindowTypeEnum TalkWindowType
    {
        get
        {
            return mTalkWindowType;
        }

        set
        {
            mTalkWindowType = value;
        }
    }

    public Define.UI.Talk.WindowLocationTypeEnum TalkWindowLocationType
    {
        get
        {
            return mTalkWindowLocationType;
        }

        set
        {
            mTalkWindowLocationType = value;
        }
    }

    public ActionModel Action
    {
        get
        {
            return mAction;
        }
    }

    public bool CanSkipAction
    {
        get
        {
            return mCanSkipAction;
        }
    }

    public UnitEffectModel UnitEffect
    {
        get
        {
            return mUnitEffect;
        }
    }

    public Define.UI.TypeEnum UIType
    {
        get
        {
            return mUIType;
        }
    }

    public UIArgument UIArgument
    {
        get
        {
            return mUIArgument;
        }
    }

    public CameraStateEnum CameraState
    {
        get
        {
            return mCameraState;
        }
    }

    public ResponseModel[] NextResponses
    {
        get
        {
            // Returns a new array on each call, so callers can't add to or remove from the
            // internal list.
            return mNextResponses.ToArray();
        }
    }

    /// <summary>
    /// Gives the count without the array copy that NextResponses makes.
    /// </summary>
    public int NextResponseCount
    {
        get
        {
            return mNextResponses.Count;
        }
    }

    public event Action FinishedCallback;

    public int PlaySeId
    {
        get
        {
            return mPlaySeId;
        }
    }

    public int VoiceId
    {
        get
        {
            return mVoiceId;
        }
    }

    public int CharacterLogIconId
    {
        get
        {
            return mCharacterLogIconId;
        }
    }

    /// <summary>
    /// 選択肢を最初から表示するか
    /// </summary>
    private bool mIsShowChoiceImmidiately = false;
    public bool IsShowChoiceImmidiately
    {
        get { return mIsShowChoiceImmidiately; }
        set { mIsShowChoiceImmidiately = value; }
    }

    /// <summary>
    /// 初期選択肢のインデックス
    /// </summary>
    private int mInitialChoiceIndex = 0;
    /// <summary>
    /// Index of the choice selected at first; it starts at 0.
    /// </summary>
    public int InitialChoiceIndex
    {
        get { return mInitialChoiceIndex; }
        set { mInitialChoiceIndex = value; }
    }

    /// <summary>
    /// 返答モデルを追加
    /// </summary>
    public void AddNextResponse(ResponseModel response)
    {
        if (response == null)
        {
            return;
        }

        mNextResponses.Add(response);
    }

    /// <summary>
    /// 返答モデルを全削除
    /// </summary>
    public void ClearNextResponses()
    {
        mNextResponses.Clear();
    }

    public void SetItemId(int item_id)
    {
        mItemId = item_id;
    }

    /// <summary>
    /// can_skip defaults to true, while mCanSkipAction stays false until this is called.
    /// </summary>
    public void SetAction(ActionModel action, bool can_skip = true)
    {
        mAction = action;
        mCanSkipAction = can_skip;
    }

    public void SetUnitEffect(UnitEffectModel unit_effect)
    {
        mUnitEffect = unit_effect;
    }

    /// <summary>
    /// カメラをズームインにする
    /// </summary>
    public void ZoomInCamera()
    {
        mCameraState = CameraStateEnum.ZoomIn;
    }

    /// <summary>
    /// カメラをズームアウトにする
    /// </summary>
    public void ZoomOutCamera()
    {
        mCameraState = CameraStateEnum.ZoomOut;
    }

    /// <summary>
    /// レスポンスが終了した際に呼び出されるコールバック
    /// </summary>
    public void Finish()
    {
        // The null check avoids invoking an event with no subscribers.
        if (FinishedCallback != null)
        {
            FinishedCallback();
        }
    }

    public void SetPlaySe(int se_id)
    {
        mPlaySeId = se_id;
    }

    public void SetVoiceId(int voice_id)
    {
        mVoiceId = voice_id;
    }

    public void SetCharacterLogIconId(int id)
    {
        mCharacterLogIconId = id;
    }
}
