/// <summary>
/// 原材料置場を開くコマンド
/// </summary>
public class MaterialStoringSiteCommand : AbstractCommand
{
    //========================================
    // コンストラクタ(cretaor)
    //========================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MaterialStoringSiteCommand() { }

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
        // No follow-up response is produced; the command works by opening a UI directly.
        response = null;

        if (this.IsValid())
        {
            // This opens the same Chest UI type that ChestCommand opens with no argument. Here it
            // receives the user's material storage through ChestUIController.Argument1, together
            // with a true flag.
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Chest, new ChestUIController.Argument1(
                    SingletonMonoBehaviour<UserManager>.Instance.User.MaterialStorage, true));
            return true;
        }
        return false;
    }

    /// <summary>
    /// コマンド名を取得する
    /// </summary>
    /// <returns>コマンド名</returns>
    public override string GetCommandName()
    {
        // 「原材料置場を開く」
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5047_0000);
    }

    /// <summary>
    /// キーコンフィグのボタン番号を取得する
    /// </summary>
    /// <returns></returns>
    public override int GetButton()
    {
        // Bound to the decision button, like the chest and cooking commands.
        return (int)Define.System.KeyConfig.ConfigIndexEnum.Decision;
    }

    /// <summary>
    /// コマンドを実行できる状態を取得する
    /// </summary>
    /// <returns>コマンドを実行できる状態</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        // Returns the UI farm state, the same state the chest and inventory commands use.
        return Define.Scene.Farm.StateEnum.UI;
    }

    /// <summary>
    /// 実行可能かチェックを行う
    /// </summary>
    /// <returns>成否</returns>
    public override bool IsValid()
    {
        return true;
    }
}
