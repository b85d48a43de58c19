/*
 * Runs the seed maker as a maker command that accepts any crop in hand and yields 3 seeds per
 * crop. Execute and CanExecute set the ingredient to the held item and take the made item from the
 * crop master's seed item id before delegating to the base class.
 */
using UnityEngine;

/// <summary>
/// マシーンにアイテムを入れ種を作成するコマンドを表すクラス
/// </summary>
public class SeedMakerCommand : MakerCommand
{
    /// <summary>
    /// 加工された際に得られるアイテムの数
    /// </summary>
    private const int MADE_ITEM_COUNT = 3;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="maker">マシーンの制御クラス</param>
    public SeedMakerCommand(MakerController maker) : base(maker, -1, -1, 3)
    {

    }

    /// <summary>
    /// コマンドを実行する
    /// </summary>
    /// <param name="response">結果</param>
    /// <returns>実行に成功したか</returns>
    public override bool Execute(out ResponseModel response)
    {
        ItemModel item = UserManager.Instance.User.Inventory.GetItemInHand();
        mIngredientItemId = item.Id;
        // A CropModel is built from the item's crop id and quality only to reach its master; a
        // crop without a master gives -1 as the made item.
        CropModel crop = new CropModel(item.Master.CropId, item.Quality);
        mMadeItemId = crop.Master == null ? -1 : crop.Master.SeedItemId;

        return base.Execute(out response);
    }

    /// <summary>
    /// コマンド使用の際に警告なしで実行できるかを返すメソッド
    /// </summary>
    /// <returns>コマンド使用の際に警告なしで実行できるかどうか</returns>
    public override bool CanExecute()
    {
        ItemModel item = UserManager.Instance.User.Inventory.GetItemInHand();
        mIngredientItemId = item.Id;
        CropModel crop = new CropModel(item.Master.CropId, item.Quality);
        mMadeItemId = crop.Master == null ? -1 : crop.Master.SeedItemId;

        return base.CanExecute();
    }

    /// <summary>
    /// コマンドが有効かどうか返すメソッド
    /// </summary>
    /// <returns>有効かどうか</returns>
    public override bool IsValid()
    {
        // Any held item that IsCrop accepts makes the command valid, replacing the base class's id
        // comparison.
        return Define.Item.IsCrop(UserManager.Instance.User.Inventory.GetItemIdInHand());
    }
}
