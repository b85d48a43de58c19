/*
 * Shows the farm top UI's area name text when a unit enters this object's collider, and hides it
 * when a unit leaves. The UI controller is looked up from the UI manager on the first enter and
 * then cached. An exit only hides the text once an earlier enter has found the controller.
 */
using UnityEngine;

/// <summary>
/// エリアエントリが出すポップアップ
/// </summary>
[RequireComponent(typeof(Collider))]
public class AreaNamePopup : MonoBehaviour, ICollisionExecuteObject
{
    /// <summary>マップの名称のIDリストから欲しいID.</summary>
    [SerializeField]
    private int mMapTextId;

    /// <summary>TRUEの場合ずっと開いたままになる.</summary>
    [SerializeField]
    private bool mIsOpenForever;

    /// <summary>FarmTopUIController</summary>
    private FarmTopUIController mFarmTopUIController;

    public void OnEnterExecute(Transform executor_tran, IUnitController executor_unit)
    {
        // Entries with no unit controller are ignored. Entries are also ignored while no farm top
        // UI controller can be found, and the lookup is retried on the next entry.
        if (executor_unit == null || !CheckFarmTopUIController())
        {
            return;
        }
        mFarmTopUIController.ShowAreaText(mMapTextId, mIsOpenForever);
    }

    public void OnExitExecute(Transform executor_tran, IUnitController executor_unit)
    {
        if (executor_unit == null || mFarmTopUIController == null)
        {
            return;
        }
        mFarmTopUIController.HideAreaText();
    }

    /// <summary>
    /// FarmTopUIControllerの確認.
    /// </summary>
    /// <returns>true,false</returns>
    private bool CheckFarmTopUIController()
    {
        if (mFarmTopUIController == null)
        {
            // The cast yields null if the registered controller is not a FarmTopUIController,
            // which also counts as not found.
            mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
        }
        return mFarmTopUIController != null;
    }
}
