/*
 * Represents a ground tile overgrown with weeds: it offers a chargeable mow command and a pick-up
 * command, shows the weed sprite on the tile's gathering sprite object and toggles that object's
 * outline. Both commands receive the change-type callback, the mow command also receives the
 * charge callback, and the other callbacks are not used.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// 雑草が生えている畑を扱うクラス。
/// </summary>
public class WeedyGround : IGround
{
    /// <summary>
    /// コマンド群
    /// </summary>
    private ICommand[] mCommands;

    /// <summary>
    /// 草を表示するスプライトの制御クラス
    /// </summary>
    private GatheringSpriteController mGatheringSpriteController;

    /// <summary>
    /// アウトラインの表示を制御するクラス
    /// </summary>
    private OutlineObjectController mOutlineObjectController;

    /// <summary>
    /// 畑のデータを初期化する
    /// </summary>
    /// <param name="parent">生成したオブジェクトの親</param>
    /// <param name="ground">畑のデータ</param>
    /// <param name="change_type_callback">畑のタイプを変更する際に呼ばれるコールバック</param>
    /// <param name="spawned_gathering_callback">採取物を生成した際に呼ばれるコールバック</param>
    /// <param name="updated_grounds_callback">畑のデータを更新した際に通知するコールバック</param>
    /// <param name="executed_charge_command_callback">チャージコマンドを実行した際に通知するコールバック</param>
    public void Initialize(Transform parent, GroundModel ground, Action change_type_callback, Action spawned_gathering_callback, Action updated_grounds_callback, Action<GroundModel, int, Type> executed_charge_command_callback, Action<WarpPointModel, bool, Action> moving_map_callback)
    {
        mCommands = new ICommand[]
        {
            new GroundMowWeedCommand(ground, change_type_callback, executed_charge_command_callback),
            new GroundGetWeedCommand(ground, change_type_callback)
        };

        // The sprite object is searched for among the parent's children, inactive ones included.
        // It is turned once to the camera's rotation and set to the weed sprite, and its outline
        // controller is taken from the same object.
        mGatheringSpriteController = parent.GetComponentInChildren<GatheringSpriteController>(true);
        mGatheringSpriteController.transform.rotation = Camera.main.transform.rotation;
        mGatheringSpriteController.UpdateSprite(Define.Gathering.ID_WEED, true);
        mOutlineObjectController = mGatheringSpriteController.GetComponent<OutlineObjectController>();
    }

    /// <summary>
    /// 畑の状態を終了する
    /// </summary>
    public void Dispose()
    {
        // The sprite object is only deactivated, not destroyed, because it was found in the
        // parent's hierarchy rather than created here.
        SystemUtility.Deactivate(mGatheringSpriteController);
    }

    /// <summary>
    /// 畑のコマンド群を返す
    /// </summary>
    /// <returns>畑のコマンド群</returns>
    public ICommand[] GetCommands()
    {
        return mCommands;
    }

    /// <summary>
    /// 畑のスプライトを更新する
    /// </summary>
    public void UpdateSprite()
    {

    }

    /// <summary>
    /// アウトラインを表示する
    /// </summary>
    public void ShowOutline()
    {
        if (mOutlineObjectController != null)
        {
            // The controller is enabled before Show, while HideOutline leaves it enabled.
            mOutlineObjectController.enabled = true;
            mOutlineObjectController.Show();
        }
    }

    /// <summary>
    /// アウトラインを非表示にする
    /// </summary>
    public void HideOutline()
    {
        if (mOutlineObjectController != null)
        {
            mOutlineObjectController.Hide();
        }
    }

    /// <summary>
    /// 範囲ゲージを表示することができるかどうかを返すメソッド
    /// </summary>
    /// <returns>表示できるかどうか</returns>
    public bool CanActivateRangeMark()
    {
        // Weedy tiles always allow the range mark, unlike obstacle tiles.
        return true;
    }
}
