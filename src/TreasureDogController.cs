/*
 * Controls the dog that runs to the point the whistle chooses. Initialize spawns the dog unit and
 * loads its AnimalModel, whose affection rate the BG controller reads. SetChaseTarget sends the
 * dog toward an offset of the target and blocks further chases through CanChase. Chasing is
 * allowed again once ArrivedCallback has turned the dog to face the target and marked the spot on
 * the UI, or when EndChase cancels the run.
 */
using UnityEngine;

public class TreasureDogController : MonoBehaviour
{

    //------------------------------------------------------------
    // Serialize Field
    //------------------------------------------------------------
    [SerializeField]
    private NavMeshAgentController mAgentController;

    //------------------------------------------------------------
    // Field
    //------------------------------------------------------------
    private UnitController mUnitController;
    private AnimalModel mAnimalModel;
    private Vector3 mChaseTarget;
    private TreasureUIController mUIController;
    private bool mCanChase;

    //------------------------------------------------------------
    // Property
    //------------------------------------------------------------
    public IUnitController UnitController { get { return mUnitController; } }
    public INavMeshAgentController NavMeshAgentController { get { return mAgentController; } }
    public AnimalModel AnimalModel { get { return mAnimalModel; } }
    public bool CanChase { get { return mCanChase; } }

    //------------------------------------------------------------
    // Method
    //------------------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="ui_controller"></param>
    public void Initialize(TreasureUIController ui_controller)
    {
        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateAnimal(100, transform);
        mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

        // Looks up the user's own animal with id 100; if the user has none, a new model is built,
        // so AnimalModel is set either way.
        var animal = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(new int[] { 100 });  // 犬のモデル取得

        if (animal.Length == 0)
            mAnimalModel = new AnimalModel(0, 100, SingletonMonoBehaviour<UserManager>.Instance.User.Time);
        else
            mAnimalModel = animal[0];

        mUIController = ui_controller;
        mCanChase = true;
    }

    /// <summary>
    /// 移動先の決定
    /// </summary>
    /// <param name="target"></param>
    public void SetChaseTarget(Vector3 target)
    {
        // 目的地に対するオフセットを加算
        mChaseTarget = target + Define.Treasure.DESTINATION_OFFSET;

        // The destination is the target plus DESTINATION_OFFSET; ArrivedCallback subtracts the
        // offset again to face the original target.
        mAgentController.GoToDestination(new Vector3[] { mChaseTarget }, ArrivedCallback);
        mUnitController.PlayAction(Define.Action.Id.Run, Define.Action.TRANSITION_DURATION);
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(3000300);

        // Blocks new chases until the dog arrives or EndChase runs.
        mCanChase = false;
    }

    public void InitPosition()
    {
        // Sets the position directly and clears the route, leaving mCanChase as it was.
        transform.localPosition = Define.Treasure.DOG_DEFAULT_POS;
        mAgentController.ClearDestination();
    }

    public void EndChase()
    {
        mAgentController.ClearDestination();
        mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

        mCanChase = true;
    }

    private void ArrivedCallback()
    {
        mAgentController.LookAt(mChaseTarget - Define.Treasure.DESTINATION_OFFSET, () => 
        {
            // After turning, the dog idles and plays its arrival sound, and the UI marks
            // mChaseTarget, the offset point where the dog stopped. Only then may it chase again.
            mUnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(3000301);
            // 犬が目的にたどり着いたことを示すマーカー表示
            mUIController.SetIndicator(mChaseTarget);
            mCanChase = true;
        });
    }
}
