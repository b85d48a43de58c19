/*
 * One diggable ground tile of the treasure field. It stores the buried item kind, whether it can
 * still be dug and the score callback, and exposes a single dig command. Awake builds its hidden
 * outline mark and the command, Initialize resets the tile for a new layout, SetBorn assigns an
 * item, and DigExecute scores it, shows a hole and stops further digging.
 */
using UnityEngine;

public class TreasureGroundChipController : MonoBehaviour, ICommandHolderObject
{
    //-------------------------------
    // 選ばれたランダム配置
    //-------------------------------
    private Define.Treasure.BornEnum mBorn; // 埋まっているものの格納
    private int mId;
    private ICommand[] mDigCommands;
    private bool mCanDig;
    private System.Action<int> mAddScoreCallback;
    private GroundSpriteController mGroundSprite;
    private GameObject mGroundMark;

    //------------------------------------------------------------
    // Property
    //------------------------------------------------------------
    public Define.Treasure.BornEnum Born { get { return mBorn; } }
    /// <summary>
    /// Index assigned by TreasureBGController; it matches the tile's position in that controller's
    /// chip list.
    /// </summary>
    public int Id { get { return mId; } }
    public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Ground; } }
    public Vector3 LocalPosition { get { return transform.localPosition; } }
    public ICommand[] Commands { get { return mDigCommands; } }
    public IUnitController UnitController { get { return null; } }
    public INavMeshAgentController NavMeshAgentController { get { return null; } }
    public bool CanDig { get { return mCanDig; } set { mCanDig = value; } }

    //------------------------------------------------------------
    // Method
    //------------------------------------------------------------
    public void Initialize(int id, System.Action<int> callback)
    {
        mId = id;
        mBorn = Define.Treasure.BornEnum.None;
        // TreasureDigCommand.CanExecute and the BG search with is_not_hole both check this flag.
        mCanDig = true;
        mAddScoreCallback = callback;
        SystemUtility.Deactivate(mGroundMark);
        mGroundSprite.UpdateSprite(Define.Ground.TypeEnum.Flat, -1);
    }

    public void DigExecute()
    {
        // 掘られたので、加算、穴突き画像に変更
        mAddScoreCallback(Define.Treasure.GetBornScore(mBorn));
        // Score is added for whatever is buried, None included, before the tile becomes a hole.
        // Afterwards mCanDig false stops ShowOutline from showing the mark again.
        mGroundSprite.UpdateSprite(Define.Ground.TypeEnum.MiniGameHole, -1);
        mCanDig = false;
        SystemUtility.Deactivate(mGroundMark);
    }

    
    public void SetBorn(Define.Treasure.BornEnum born)
    {
        mBorn = born;
    }

    public void HideOutline()
    {
        SystemUtility.Deactivate(mGroundMark);
    }

    public void ShowOutline()
    {
        if (mCanDig == false)
            return;

        SystemUtility.Activate(mGroundMark);
    }

    #region MonoBehaviour Message

    private void Awake()
    {
        mGroundSprite = GetComponentInChildren<GroundSpriteController>();

        mGroundMark = SingletonMonoBehaviour<GroundFactory>.Instance.CreateGroundRangeMark();
        mGroundMark.transform.SetParent(transform, false);
        // The mark is scaled to one grid cell and turned 90 degrees about X to lie flat on the
        // ground, and stays hidden until ShowOutline.
        mGroundMark.transform.localScale *= Define.Ground.GRID_SIZE;
        mGroundMark.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        SystemUtility.Deactivate(mGroundMark);

        mDigCommands = new ICommand[]
        {
            new TreasureDigCommand(this)
        };
    }

    #endregion

}
