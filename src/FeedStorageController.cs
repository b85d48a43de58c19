/*
 * Configures a feed storage point in Awake with commands for checking, taking out and putting in
 * feed, all keyed by the serialized id. mCustomActions runs parallel to mCommands: entry i lists
 * the player animations for command i, and the check command has none (null).
 */
using UnityEngine;

/// <summary>
/// 餌箱コントローラ。
/// </summary>
[RequireComponent(typeof(Collider))]
public class FeedStorageController : CustomActionPointController
{
    // Properties.

    // Public.

    // Private.
    // 餌箱ID
    [SerializeField]
    private Define.Animal.FeedTroughIdEnum mId = Define.Animal.FeedTroughIdEnum.None;


    // Functions.

    void Awake()
    {
        // The serialized enum is passed to all three commands as an int; if it is left at None,
        // every command gets None's value.
        int id = (int)mId;

        // コマンドの設定
        mCommands = new ICommand[3]
        {
            // 飼料の確認
            new CheckFeedStorageCommand(id),
            // 飼料をとる
            new TakeOutFeedCommand(id, this),
            // 飼料をいれる
            new PutInFeedCommand(id, this),
        };

        // 各コマンドのカスタムアクションを設定
        mCustomActions = new ICustomAction[3][]
        {
            // 飼料の確認
            null,
            // 飼料をとる
            new ICustomAction[3]
            {
                new CustomActionPlayerAction(Define.Action.Id.Lift, 0, true),
                new CustomActionPlayerAction(Define.Action.Id.BagIn, 0, true),
                new CustomActionPlayerAction(Define.Action.Id.Idle, false),
            },
            // 飼料をいれる
            new ICustomAction[2]
            {
                new CustomActionPlayerAction(Define.Action.Id.BagOut, 0, true),
                new CustomActionPlayerAction(Define.Action.Id.Idle, false),
            },
        };
    }

}
