/*
 * Hosts a roaming animal in the scene. Initialize builds its unit through UnitFactory, sets the
 * NavMesh agent from the animal master data, creates the PatrolAnimalAIExecutor and starts
 * interval cry sounds. Each frame, Update copies the transform back into the model and ticks the
 * executor unless Stay has paused it. It also picks the walk or idle animation from the agent's
 * movement unless the executor is dormant. Awake hooks the agent's off-mesh link callback so that
 * crossing into another map updates the model's map id and mutes cries away from the user's
 * current map.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

public class PatrolAnimalController : MonoBehaviour, ICommandHolderObject
{
    // Public.
    public int Id
    {
        get
        {
            // -1 stands for no model assigned yet.
            return mPatrolAnimalModel == null ? -1 : mPatrolAnimalModel.Id;
        }
    }

    public Define.Object.TypeEnum Type
    {
        get
        {
            return Define.Object.TypeEnum.Animal;
        }
    }

    public Vector3 LocalPosition
    {
        get
        {
            return transform.localPosition;
        }
    }

    public ICommand[] Commands
    {
        get;
        private set;
    }

    public IUnitController UnitController
    {
        get
        {
            return mUnitController;
        }
    }

    public INavMeshAgentController NavMeshAgentController
    {
        get
        {
            return mAgentController;
        }
    }

    public int CurrentMapId
    {
        get
        {
            return mPatrolAnimalModel == null ? -1 : mPatrolAnimalModel.CurrentMapId; 
        }
    }

    public PatrolAnimalAIExecutor PatrolAIExecutor
    {
        get
        {
            return mPatrolAnimalAIExecutor;
        }
    }


    // Private.
    [SerializeField]
    private NavMeshAgentController mAgentController = null;

    // ユニットコントローラ
    private UnitController mUnitController = null;

    [SerializeField]
    private IntervalPlaySoundController mIntervalPlaySoundController = null;

    // パトロール動物モデル
    private PatrolAnimalModel mPatrolAnimalModel = null;
    // パトロール挙動
    private PatrolAnimalAIExecutor mPatrolAnimalAIExecutor = null;


    /// <summary>
    /// Set by Stay and cleared by Resume. While it is true the executor is not ticked, but walk and
    /// idle selection in Update continues.
    /// </summary>
    private bool mIsStay = false;

    private Define.Action.Id mMoveAction = Define.Action.Id.Walk;


    // Function.
	public void Initialize(PatrolAnimalModel patrol_animal)
    {
        mPatrolAnimalModel = patrol_animal;

        // With a null model nothing else is built, and Update skips the executor and the animation
        // selection.
        if(mPatrolAnimalModel == null)
        {
            return;
        }

        gameObject.AddComponent<AgentSlipPastController>();


        // ユニットコントローラの生成
        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateAnimal(mPatrolAnimalModel.AnimalId, transform);


        // 経路設定
        if(mAgentController != null)
        {
            // 経路半径
            mAgentController.SetAgentRadius(Define.Animal.GetNavmeshAgentRadius(mPatrolAnimalModel.AnimalId));
            // 速度
            mAgentController.SetSpeed(mPatrolAnimalModel.AnimalMaster.Speed);

            // 回転
            transform.localRotation = mPatrolAnimalModel.Rotation;
        }

        // The executor's constructor warps the agent and may start a pattern at once, so agent
        // radius, speed and rotation are set before it is created.
        mPatrolAnimalAIExecutor = new PatrolAnimalAIExecutor(mPatrolAnimalModel, mUnitController, mAgentController, mIntervalPlaySoundController);


        if(mIntervalPlaySoundController != null)
        {
            mIntervalPlaySoundController.Initialize(Define.Animal.GetCrySoundIds(mPatrolAnimalModel.AnimalId));
            mIntervalPlaySoundController.SetIntervalTime(10, 60);
        }
    }

    // 自動行動時にマップ切り替えが入った場合の処理
    public void ChangedMap(int map_id)
    {
        mPatrolAnimalModel.SetCurrentMapId(map_id);
        // Cries stay enabled only while the animal is on the map the user is on.
        SetCrySoundEnable(map_id == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);
    }

    public void SetCrySoundEnable(bool is_enable)
    {
        if (mIntervalPlaySoundController == null)
        { 
            return;
        }

        mIntervalPlaySoundController.enabled = is_enable;
    }

    public void ResetAcceptActions()
    {
        // Actions are accepted only when the animal shares the user's current map; otherwise the
        // unit suspends them.
        if (CurrentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Id)
        {
            UnitController.ResumeAcceptingActions();
        }
        else
        {
            UnitController.SuspendAcceptingActions();
        }
    }


    public void Stay()
    {
        mIsStay = true;

        if(mAgentController != null)
        {
            mAgentController.Stay();
        }
    }

    public void Resume()
    {
        mIsStay = false;

        if (mAgentController != null)
        {
            mAgentController.Resume();
        }
    }


    public void ShowOutline()
    {
    }
    public void HideOutline()
    {
    }


    void Awake()
    {
        // ドアを自動開閉のせいぎょを行う。
        NavMeshAgentController.SetAutoControlDoor(true);

        // マップ切り替えが行われたときの割り込み処理
        mAgentController.OnOffMeshLinkCallback += (int from_map_id, int to_map_id) =>
        {
            // マップ切り替えコールバック
            ChangedMap(to_map_id);
        };
    }

    /// <summary>
    /// PlayAction is requested every frame. Dormancy from a sleep step is what keeps the sleep
    /// animations from being replaced by walk or idle.
    /// </summary>
    void Update()
    {
        if (mPatrolAnimalModel != null)
        {
            // 座標を同期
            mPatrolAnimalModel.Position = transform.localPosition;
            // Written back every frame, so the model holds the last placement, which the
            // executor's constructor warps to on the next Initialize.
            mPatrolAnimalModel.Rotation = transform.localRotation;
        }

        // Stay halts only pattern timing here; the agent itself is paused separately through
        // mAgentController.Stay.
        if (mPatrolAnimalAIExecutor != null && !mIsStay)
        {
            // 挙動を実行
            mPatrolAnimalAIExecutor.Update(Time.deltaTime);
        }

        // 挙動がないときはアクションを適応
        if (mPatrolAnimalAIExecutor != null && !mPatrolAnimalAIExecutor.IsDormancy)
        {
            // 移動制御
            if (mAgentController.IsMove())
            {
                // 移動アクション
                mUnitController.PlayAction(mMoveAction, Define.Action.TRANSITION_DURATION);
            }
            else
            {
                // 待機アクション
                mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
            }
        }
    }

}
