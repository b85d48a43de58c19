/// <summary>
/// 雪だるまを作るコマンドを表すクラス
/// </summary>
public class MakeSnowmanCommand : AbstractCommand
{
    /// <summary>
    /// 雪だるまの制御クラス
    /// </summary>
    private SnowballController mController;

    /// <summary>
    /// ナビメッシュエージェントの制御クラス
    /// </summary>
    private NavMeshAgentController mAgentController;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="controller">雪だるまの制御クラス</param>
    /// <param name="agent">ナビメッシュエージェントの制御クラス</param>
    public MakeSnowmanCommand(SnowballController controller, NavMeshAgentController agent)
    {
        mController = controller;
        mAgentController = agent;
    }

    /// <summary>
    /// コマンドを実行する
    /// </summary>
    /// <param name="response">結果</param>
    /// <returns>実行に成功したか</returns>
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        if (IsValid())
        {
            // Success only arms collision detection; the snowman itself is built elsewhere.
            mController.EnableCollisionDetector();
            return true;
        }

        return false;
    }

    /// <summary>
    /// コマンドの優先度を表す値を返す
    /// </summary>
    /// <returns>優先度</returns>
    public override int GetPriority()
    {
        return 50;
    }

    /// <summary>
    /// コマンドの名前を返す
    /// </summary>
    /// <returns>コマンドの名前</returns>
    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5060_0000);
    }

    /// <summary>
    /// コマンドを使用するために必要なボタンを返す
    /// </summary>
    /// <returns>ボタン名</returns>
    public override int GetButton()
    {
        return 12;
    }

    /// <summary>
    /// コマンドの状態を返す
    /// <para>農場シーンのステートによってコマンドが有効かどうかが変化するため、ListCommandDebug()で印字するためだけに使用している</para>
    /// </summary>
    /// <returns>コマンドの状態</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.MakeSnowman;
    }

    /// <summary>
    /// コマンドが有効かどうか返すメソッド
    /// </summary>
    /// <returns>有効かどうか</returns>
    public override bool IsValid()
    {
        int area_mask;
        mAgentController.GetNavMeshArea(mController.transform.position, -1, out area_mask);
        // The NavMesh area under the snowball must overlap the allowed mask, and only in winter.
        int area = area_mask & Define.Snowman.PERMISSION_AREA;
        return area > 0 && UserManager.Instance.User.Time.Season == Define.Time.SeasonEnum.Winter;
    }
}
