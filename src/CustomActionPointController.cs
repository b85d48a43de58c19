/*
 * Command holder for a custom action point. Initialize supplies nav mesh obstacles, commands and a
 * parallel jagged array where mCustomActions[i] lists the actions for mCommands[i].
 * GetCustomActions finds a command's position and returns that row. SetCancelAction and
 * SetPlayAction toggle the cancel flag. The holder reports a fixed id and type, no unit or agent
 * controller, and its outline methods do nothing.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary> カスタムアクション </summary>
public class CustomActionPointController : MonoBehaviour, ICommandHolderObject
{
	//============================================================
	// 変数
	//============================================================
	protected ICommand[] mCommands;
	/// <summary>
	/// Needs a row for each entry of mCommands, since GetCustomActions indexes it by command
	/// position.
	/// </summary>
	protected ICustomAction[][] mCustomActions;
	private bool mIsCancelAction;

	private NavMeshObstacle[] mNavMeshObstacles;

	//============================================================
	// プロパティ
	//============================================================
	public int Id { get { return -1; } }
	public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.CustomActionPoint; } }
	/// <summary>
	/// Returns transform.position, which is the world-space position.
	/// </summary>
	public Vector3 LocalPosition { get { return transform.position; } }
	public ICommand[] Commands { get { return mCommands; } }
	public IUnitController UnitController { get { return null; } }
	public INavMeshAgentController NavMeshAgentController { get { return null; } }

	/// <summary> アクションをキャンセルするか(ドアのように開け続けてしまうものはキャンセルして閉じるアクションを) </summary>
	public bool IsCancelAction { get { return mIsCancelAction; } }

	//============================================================
	// メソッド
	//============================================================

	/// <summary> 初期化 </summary>
	/// <param name="obstacles"> nevmesh </param>
	/// <param name="command"> こうどうめ </param>
	/// <param name="actions"> アクションいろいろ </param>
	public void Initialize(NavMeshObstacle[] obstacles, ICommand[] command, ICustomAction[][] actions)
	{
		mNavMeshObstacles = obstacles;
		mCommands = command;
		mCustomActions = actions;
	}

	public void SetNavMeshObstaclesEnabled(bool enabled)
	{
		if(mNavMeshObstacles != null)
		{
			for (int i = 0; i < mNavMeshObstacles.Length; i++)
			{
				// A null array is skipped; otherwise each obstacle gets the same enabled state.
				mNavMeshObstacles[i].enabled = enabled;
			}
		}
	}

	/// <summary> アクション取得 </summary>
	/// <param name="command"> 指定のコマンド </param>
	public ICustomAction[] GetCustomActions(ICommand command)
	{
		if (mCustomActions == null)
		{
			return null;
		}

		// Array.IndexOf matches with Equals, so the command object from mCommands must be passed.
		// A command not in the list returns null.
		int index = System.Array.IndexOf(mCommands, command);
		if (index == -1)
		{
			return null;
		}

		return mCustomActions[index];
	}

	/// <summary> キャンセルアクションフラグ設定(厳密にはキャンセルアクション、プレイアクション行動でモデルゲージの表示がかわる) </summary>
	public void SetCancelAction()
	{
		mIsCancelAction = true;
	}

	/// <summary> プレイアクションフラグ設定(厳密にはキャンセルアクション、プレイアクション行動でモデルゲージの表示がかわる) </summary>
	public void SetPlayAction()
	{
		mIsCancelAction = false;
	}

	/// <summary>
	/// Empty, so outline calls from CollisionDetector have no effect on this object.
	/// </summary>
	public void ShowOutline(){}
	public void HideOutline(){}
}
