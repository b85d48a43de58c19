using UnityEngine;


/// <summary>
/// 床コントローラー
/// </summary>
public class FloorChipController : MonoBehaviour,ICommandHolderObject
{
	FloorChipModel mFloorChipModel;

	ICommand[] mCommands;

	BoxCollider mCollider;

	/// <summary>
	/// IDを取得する
	/// </summary>
	public int Id { get { return mFloorChipModel.Id; } }

	/// <summary>
	/// タイプを取得する
	/// </summary>
	public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Floor; } }

	/// <summary>
	/// ローカルポジションを取得する
	/// </summary>
	public Vector3 LocalPosition { get { return this.transform.localPosition; } }

	/// <summary>
	/// 命令配列を取得する
	/// </summary>
	public ICommand[] Commands { get { return mCommands; } }

	/// <summary>
	/// ユニットコントローラーを取得する
	/// </summary>
	public IUnitController UnitController { get { return null; } }

	/// <summary>
	/// NavMeshオブジェクトコントローラーを取得する
	/// </summary>
	public INavMeshAgentController NavMeshAgentController { get { return null; } }

	/// <summary>
	/// データモデルのゲッター
	/// </summary>
	public FloorChipModel ChipModel
	{
		get { return mFloorChipModel; }
	}

	/// <summary>
	/// The BoxCollider is read once here, so a collider added later is not seen.
	/// </summary>
	public void Initialize( FloorChipModel model, ICommand[] command )
	{
		mFloorChipModel = model;
		mCommands = command;
		mCollider = this.gameObject.GetComponent<BoxCollider>();
	}

	/// <summary>
	/// 床の大きさを取得する
	/// </summary>
	public float GetColliderSize()
	{
		if ( mCollider == null )
		{
			return 0;
		}
		return mCollider.size.x;
	}

	/// <summary>
	/// 床のアウトラインを表示する
	/// </summary>
	public void ShowOutline()
	{
	}

	/// <summary>
	/// 床のアウトラインを非表示にする
	/// </summary>
	public void HideOutline()
	{
	}
}
