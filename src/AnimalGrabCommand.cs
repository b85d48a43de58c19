/// <summary>
/// 持ち上げ処理コマンド
/// </summary>
public class AnimalGrabCommand : AbstractCommand {
    AnimalModel mAnimal;// 対象家畜

    /// <summary>
    /// 対象の家畜が必要なため、そのデータを受け取る
    /// </summary>
    /// <param name="animal">対象家畜</param>
    public AnimalGrabCommand( AnimalModel animal ) {
        mAnimal = animal;
    }

    /// <summary>
    /// コマンド実行
    /// </summary>
    public override bool Execute( out ResponseModel response ) {
        // 使わなきゃnull入れてtrue返す
        response = null;
        return true;
    }

    /// <summary>
    /// 表示名を返す
    /// </summary>
    public override string GetCommandName() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5016_0000 );
    }

    /// <summary>
    /// ボタンを取得
    /// </summary>
    /// <returns>ボタンID</returns>
    public override int GetButton() {
        return 27;
    }

    /// <summary>
    /// コマンド実行時に設定するステートを取得
    /// </summary>
    /// <returns>ステート</returns>
    public override Define.Scene.Farm.StateEnum GetState() { return Define.Scene.Farm.StateEnum.AnimalGrab;}

    /// <summary>
    /// 注意メッセージの取得
    /// </summary>
    /// <returns>セットするメッセージ</returns>
    public override string GetWarningMessage() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0052);
    }

    /// <summary>
    /// コマンドが利用可能かどうかを取得
    /// 妊娠中なら表示させない
    /// </summary>
    /// <returns>利用可能フラグ</returns>
    public override bool IsValid()
    {
        // Commands are not offered for a pregnant animal or when no animal is given.
        return mAnimal != null && !mAnimal.IsPregnant;
    }
}
