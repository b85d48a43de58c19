using UnityEngine;

/// <summary>
/// One villager on the farm: joins its unit (from UnitFactory), its navigation agent and the AI
/// task executor that carries out its routine, and offers the talk, present and work commands.
/// </summary>
public class NpcController : MonoBehaviour, ICommandHolderObject
{
	private static readonly float FADE_TIME = 0.2f;	// 表示切り替えのフェード時間

	[SerializeField]
	private NavMeshAgentController mAgentController = null;	// ナビメッシュエージェントコントローラー

	private UnitController mUnitController = null;			// ユニットコントローラー
	private NpcModel mNpcModel = null;						// NPCのモデルデータ
	private NpcAITaskExecutor mAITaskExecutor = null;		// AIタスクの実行者
	private ICommand[] mCommands = null;					// 扱うコマンド配列
	private FootStepController mFootStepController = null;	// 足音

	private bool mIsStay = false;			// 一時停止中か
	private bool mIsAgentStayed = false;	// 一時停止でエージェントを止めたか
	private bool mIsMovePrev = false;		// 前フレームで移動していたか
	private bool mIsVisible = true;			// 表示しているか
	private bool mShouldApplyFootStep = false;

	public int Id { get { return mNpcModel != null ? mNpcModel.Id : -1; } }

	public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Npc; } }

	public Vector3 LocalPosition { get { return transform.localPosition; } }

	public ICommand[] Commands { get { return mCommands; } }

	public IUnitController UnitController { get { return mUnitController; } }

	public INavMeshAgentController NavMeshAgentController { get { return mAgentController; } }

	public INpcAITaskExecutor AITaskExecutor { get { return mAITaskExecutor; } }

	public NpcModel NpcModel { get { return mNpcModel; } }

	/// <summary>
	/// Builds the villager at its saved place and starts its routine from its saved AI.
	/// </summary>
	public void Initialize(NpcModel npc)
	{
		mNpcModel = npc;
		if (mNpcModel == null)
		{
			return;
		}

		mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter(mNpcModel.Id, 0, transform);
		mFootStepController = gameObject.AddComponent<FootStepController>();

		if (mNpcModel.Master != null)
		{
			mAgentController.SetSpeed(mNpcModel.Master.Speed);
		}

		// Pause is only held while the farm holds the villagers still, so a saved one is dropped.
		mNpcModel.Status = BitUtility.Off(mNpcModel.Status, Define.Character.Npc.AI.StatusEnum.Pause);

		mAgentController.Warp(mNpcModel.Position, false);
		transform.localRotation = mNpcModel.Rotation;

		// The work command outranks talk on the same button while the villager works.
		mCommands = new ICommand[]
		{
			new NpcWorkCommand(mNpcModel),
			new NpcTalkCommand(mNpcModel, CanAcceptActions),
			new NpcPresentCommand(mNpcModel, mUnitController, CanAcceptActions),
		};

		// The executor may warp the villager to its private hook and start the first task at once.
		mAITaskExecutor = new NpcAITaskExecutor(mNpcModel, mUnitController, mAgentController);
		// Told of every status change, so a task held back by Pause goes on after Resume.
		mNpcModel.AddObserver(mAITaskExecutor);

		mIsMovePrev = false;
		ResetAcceptActions();
	}

	/// <summary>
	/// Holds the villager still: its agent stops and its next task waits.
	/// </summary>
	public void Stay()
	{
		if (mNpcModel == null || mIsStay)
		{
			return;
		}

		mIsStay = true;
		mNpcModel.Status = BitUtility.On(mNpcModel.Status, Define.Character.Npc.AI.StatusEnum.Pause);

		// A seated or sleeping villager has its agent off and nothing to stop.
		mIsAgentStayed = mAgentController.IsEnabled();
		if (mIsAgentStayed)
		{
			mAgentController.Stay();
		}
	}

	/// <summary>
	/// Lets the villager go on with its routine.
	/// </summary>
	public void Resume()
	{
		if (mNpcModel == null || !mIsStay)
		{
			return;
		}

		mIsStay = false;

		// The agent goes back to what it was doing before the pause is lifted, since lifting it may
		// start the next task, which must not be overridden.
		if (mIsAgentStayed)
		{
			mAgentController.Resume();
			mIsAgentStayed = false;
		}

		mNpcModel.Status = BitUtility.Off(mNpcModel.Status, Define.Character.Npc.AI.StatusEnum.Pause);
	}

	/// <summary>
	/// Takes actions only while on the player's map; shows or hides the villager at once to match.
	/// </summary>
	public void ResetAcceptActions()
	{
		if (mNpcModel == null || mUnitController == null)
		{
			return;
		}

		UpdateAcceptingActions();
		SetVisible(IsShown(), 0.0f);
	}

	/// <summary>
	/// Villagers show no outline.
	/// </summary>
	public void ShowOutline()
	{
	}

	public void HideOutline()
	{
	}

	private void Awake()
	{
		if (mAgentController == null)
		{
			mAgentController = GetComponent<NavMeshAgentController>();
		}

		mAgentController.SetAutoControlDoor(true);

		// Crossing a link between maps moves the villager to the map it enters.
		mAgentController.OnOffMeshLinkCallback += (int from_map_id, int to_map_id) =>
		{
			if (mNpcModel != null)
			{
				mNpcModel.CurrentMapId = to_map_id;
				UpdateAcceptingActions();
			}
		};
	}

	private void Update()
	{
		if (mNpcModel == null || mUnitController == null)
		{
			return;
		}

		// The model follows what the agent and the tasks have done.
		mNpcModel.Position = transform.localPosition;
		mNpcModel.Rotation = transform.localRotation;

		UpdateMoveAction();

		bool is_shown = IsShown();
		if (is_shown != mIsVisible)
		{
			SetVisible(is_shown, FADE_TIME);
		}
	}

	private void LateUpdate()
	{
		// Applied here, after FootStepController has registered itself in its Start.
		if (mShouldApplyFootStep && mFootStepController != null)
		{
			if (mIsVisible)
			{
				mFootStepController.Enable();
			}
			else
			{
				mFootStepController.Disable();
			}
			mShouldApplyFootStep = false;
		}
	}

	private void OnDestroy()
	{
		// The model outlives the scene, so its executor must stop listening with this villager.
		if (mNpcModel != null && mAITaskExecutor != null)
		{
			mNpcModel.RemoveObserver(mAITaskExecutor);
		}
	}

	/// <summary>
	/// Walks while the agent moves and stands when it stops. The tasks play every other action,
	/// so Idle is played only over a walk that is still showing.
	/// </summary>
	private void UpdateMoveAction()
	{
		bool is_move = mAgentController.IsMove();
		if (is_move == mIsMovePrev)
		{
			return;
		}

		mIsMovePrev = is_move;
		if (is_move)
		{
			mUnitController.PlayAction(Define.Action.Id.Walk, Define.Action.TRANSITION_DURATION);
		}
		else if (mUnitController.IsPlaying(Define.Action.Id.Walk))
		{
			mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
		}
	}

	private void UpdateAcceptingActions()
	{
		if (mUnitController == null)
		{
			return;
		}

		if (IsOnCurrentMap())
		{
			mUnitController.ResumeAcceptingActions();
		}
		else
		{
			mUnitController.SuspendAcceptingActions();
		}
	}

	private void SetVisible(bool is_visible, float fade_time)
	{
		mIsVisible = is_visible;
		if (is_visible)
		{
			mUnitController.FadeIn(fade_time);
		}
		else
		{
			mUnitController.FadeOut(fade_time);
		}
		mShouldApplyFootStep = true;
	}

	private bool IsOnCurrentMap()
	{
		return mNpcModel.CurrentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;
	}

	/// <summary>
	/// A villager is seen only on the player's map and only while it has not disappeared.
	/// </summary>
	private bool IsShown()
	{
		return IsOnCurrentMap() && !BitUtility.Has(mNpcModel.Status, Define.Character.Npc.AI.StatusEnum.Disappear);
	}

	/// <summary>
	/// The talk and present commands are offered only for a villager the player can see.
	/// </summary>
	private bool CanAcceptActions()
	{
		return mNpcModel != null && IsShown();
	}
}
