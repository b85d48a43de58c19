/*
 * Runs the mill as a maker command whose ingredient is either corn or wheat in hand. The base
 * class starts with -1 ids, so Execute and CanExecute first read the hand item and set the
 * ingredient, the product and the per-batch count before delegating. Corn makes 10 of
 * ID_ANIMAL_FEED_2 per ingredient, and wheat makes 1 of ID_WHEAT_FLOUR.
 */
using UnityEngine;

/// <summary>
/// マシーンにアイテムを入れ、アイテムを作成するコマンドを表すクラス
/// </summary>
public class MillMakerCommand : MakerCommand
{
    /// <summary>
    /// 加工された際に得られるアイテムの数
    /// </summary>
    private const int MADE_ITEM_COUNT = 10;

    /// <summary>
    /// 小麦から加工した際に得られるアイテムの数
    /// </summary>
    private const int WHEAT_MADE_COUNT = 1;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="maker">マシーンの制御クラス</param>
    public MillMakerCommand(MakerController maker) : base(maker, -1, -1, 10)
    {

    }

    /// <summary>
    /// コマンドを実行する
    /// </summary>
    /// <param name="response">結果</param>
    /// <returns>実行に成功したか</returns>
    public override bool Execute(out ResponseModel response)
    {
        // The ids are refreshed here because the base Execute uses them; the overridden IsValid it
        // calls checks for corn or wheat instead of comparing with the -1 ingredient.
        mIngredientItemId = UserManager.Instance.User.Inventory.GetItemIdInHand();
        mMadeItemId = GetMadeItemId(mIngredientItemId);

        return base.Execute(out response);
    }

    /// <summary>
    /// コマンド使用の際に警告なしで実行できるかを返すメソッド
    /// </summary>
    /// <returns>コマンド使用の際に警告なしで実行できるかどうか</returns>
    public override bool CanExecute()
    {
        mIngredientItemId = UserManager.Instance.User.Inventory.GetItemIdInHand();
        mMadeItemId = GetMadeItemId(mIngredientItemId);

        return base.CanExecute();
    }

    /// <summary>
    /// コマンドが有効かどうか返すメソッド
    /// </summary>
    /// <returns>有効かどうか</returns>
    public override bool IsValid()
    {
        int item_id = UserManager.Instance.User.Inventory.GetItemIdInHand();
        return item_id == Define.Item.ID_CORN || item_id == Define.Item.ID_WHEAT;
    }

    /// <summary>
    /// 指定したアイテムのIDから加工した際に得られるアイテムのIDを出力する
    /// <para>失敗していた場合-1を返す</para>
    /// </summary>
    /// <param name="item_id">指定するアイテムのID</param>
    /// <returns>加工した際に得られるアイテムのID（失敗していた場合-1）</returns>
    private int GetMadeItemId(int item_id)
    {
        switch (item_id)
        {
            case Define.Item.ID_CORN:
                {
                    // SetMadeItemCount also recomputes the maximum number of selectable batches,
                    // so this switch must run before the base logic; corn uses 10 per batch.
                    SetMadeItemCount(MADE_ITEM_COUNT);
                    return Define.Item.ID_ANIMAL_FEED_2;
                }
            case Define.Item.ID_WHEAT:
                {
                    SetMadeItemCount(WHEAT_MADE_COUNT);
                    return Define.Item.ID_WHEAT_FLOUR;
                }
        }

        // Any other id yields -1 and leaves the per-batch count unchanged.
        return -1;
    }
}
