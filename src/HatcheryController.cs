/*
 * Represents one hatchery slot whose egg state lives in the user's farm data, keyed by the index
 * given to Initialize. Initialize stores that index and the parent animal id. It then installs a
 * single egg-placing command whose last custom action shows the egg object, and syncs the object's
 * visibility through UpdateState. SetHatchEgg and UnSetHatchEgg only write farm data and do not
 * touch the egg object; UpdateState refreshes it from the saved flag.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// 孵卵器。
/// </summary>
[RequireComponent(typeof(Collider))]
public class HatcheryController : CustomActionPointController
{
    // Properties.
    public Transform EggPositionAnchor
    {
        get
        {
            return mEggPositionAnchor;
        }
    }

    public Vector3 PutEggPosition
    {
        get
        {
            // The serialized offset is added to the world position without rotation or scale. For
            // example, a position of (1,0,2) with an offset of (0,0.5,0) gives (1,0.5,2), however
            // the hatchery is rotated.
            return transform.position + mPutEggCentorPosition;
        }
    }

    public int Index
    {
        get
        {
            return mIndex;
        }
    }

    public int ParentAnimalId
    {
        get
        {
            return mParentAnimalId;
        }
    }

    public bool IsSetHatchEgg
    {
        get
        {
            // Read from farm data on every access, so it reflects SetHatchEgg and UnSetHatchEgg at
            // once.
            return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetIsSetHatchEgg(mIndex);
        }
    }

    public bool IsStayOnEgg
    {
        get
        {
            return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetIsStayOnEgg(mIndex);
        }
    }


    // Public.

    // Private.
    [SerializeField]
    private Transform mEggPositionAnchor = null;

    // 卵を表示するプレハブ
    [SerializeField]
    private GameObject mEggObject = null;

    [SerializeField]
    private Vector3 mPutEggCentorPosition = Vector3.zero;


    /// <summary>
    /// Stays 0 until Initialize runs, so earlier reads of IsSetHatchEgg or IsStayOnEgg query slot
    /// 0.
    /// </summary>
    private int mIndex = 0;
    private int mParentAnimalId = 0;


    // Functions.
    public void Initialize(int index, int parent_animal_id)
    {
        mIndex = index;
        mParentAnimalId = parent_animal_id;

        // 卵を置く
        mCommands = new ICommand[1]
        {
            new HatchEggCommand(this),
        };
        mCustomActions = new ICustomAction[][]
        {
            new ICustomAction[3]
            {
                new CustomActionPlayerAction(Define.Action.Id.BagOut, 0, true),
                new CustomActionPlayerAction(Define.Action.Id.Idle, false),
                // 卵の状態を変更するアクションフック。
                new CustomActionSwitchObjcetActive(mEggObject, true, true),
            },
        };

        UpdateState();
    }

    public bool SetHatchEgg()
    {
        return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetHatchEgg(mIndex);
    }

    public bool UnSetHatchEgg()
    {
        return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UnSetHatchEgg(mIndex);
    }

    public void UpdateState()
    {
        // 卵が置かれている状態を保持していたら表示
        if (IsSetHatchEgg)
        {
            // The egg object is optional; without it, only the saved flag drives state.
            if (mEggObject != null)
            {
                SystemUtility.Activate(mEggObject);
            }
        }
        else
        {
            if (mEggObject != null)
            {
                SystemUtility.Deactivate(mEggObject);
            }
        }
    }
}
