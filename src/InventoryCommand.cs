/// <summary>
/// インベントリを開くコマンド
/// </summary>
public class InventoryCommand : AbstractCommand
{
    //========================================
    // コンストラクタ(cretaor)
    //========================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public InventoryCommand() { }

    //========================================
    // メソッド(public)
    //========================================
    /// <summary>
    /// 実行して反応データを生成する
    /// </summary>
    /// <param name="response">反応データ</param>
    /// <returns>成否</returns>
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        // This always succeeds. The inventory opens with no validity check.
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Inventory, null);
        return true;
    }

    /// <summary>
    /// キーコンフィグのボタン番号を取得する
    /// </summary>
    /// <returns></returns>
    public override int GetButton()
    {
        return (int)Define.System.KeyConfig.ConfigIndexEnum.Inventory;
    }

    /// <summary>
    /// コマンドを実行できる状態を取得する
    /// </summary>
    /// <returns>コマンドを実行できる状態</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.UI;
    }
}
