/*
 * Sets up one feed trough from saved farm state when Initialize is called with its index. A filled
 * trough gets no commands and shows its feed object. An empty trough gets a single slop command
 * and hides the object, and that command's last custom action turns the object back on.
 */
using UnityEngine;

/// <summary>
/// 餌桶コントローラ。
/// </summary>
[RequireComponent(typeof(Collider))]
public class FeedTroughController : CustomActionPointController
{
    // Properties.

    // Public.

    // Private.
    // 餌桶ID
    [SerializeField]
    private Define.Animal.FeedTroughIdEnum mId = Define.Animal.FeedTroughIdEnum.None;
    // 餌桶インデックス
    private int mIndex = -1;
    // 餌状態オブジェクト
    [SerializeField]
    private GameObject mSwitchFeedObject = null;


    // Functions.

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="index">餌桶インデックス。</param>
    public void Initialize(int index)
    {
        mIndex = index;

        // Saved state is looked up by the serialized id together with the index stored just above,
        // so mIndex must be assigned first.
        bool is_filled = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetIsFeedTroughFilled((int)mId, mIndex);

        // 餌が入っていないときはコマンドをもつ
        if (is_filled)
        {
            // With null arrays the trough offers the player nothing until Initialize runs again.
            mCommands = null;
            mCustomActions = null;
            SystemUtility.Activate(mSwitchFeedObject);
        }
        else
        {
            mCommands = new ICommand[]
            {
                new SlopFeedCommand((int)mId, mIndex),
            };
            mCustomActions = new ICustomAction[][]
            {
                new ICustomAction[3]
                {
                     new CustomActionPlayerAction(Define.Action.Id.BagOut, 0, true),
                     new CustomActionPlayerAction(Define.Action.Id.Idle, false),
                     // エサの状態を変更するアクションフック。
                     new CustomActionSwitchObjcetActive(mSwitchFeedObject, true, true)
                },
            };
            SystemUtility.Deactivate(mSwitchFeedObject);
        }
    }
}
