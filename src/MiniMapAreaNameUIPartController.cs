/*
 * Shows one area's name on the mini-map, looked up from the area master. It shows a door icon when
 * the user's door area list contains that area, and switches between a normal and a selected look
 * by playing one of two animator states.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミニマップのエリア名コントローラー
/// </summary>
public class MiniMapAreaNameUIPartController : UIPartController
{
    /// <summary>
    /// ノーマルアニメーションのハッシュ
    /// </summary>
    private static readonly int NORMAL_ANIMATION_HASH = UnityEngine.Animator.StringToHash("UI_Minimap_AreaName_01_01");

    /// <summary>
    /// 選択アニメーションのハッシュ
    /// </summary>
    private static readonly int SELECT_ANIMATION_HASH = UnityEngine.Animator.StringToHash("UI_Minimap_AreaName_01_02");

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField]
    private Animator mAnimator;

    /// <summary>
    /// 名前のテキスト
    /// </summary>
    [SerializeField, Tooltip("名前のテキスト")]
    private Text mNameText;

    /// <summary>
    /// ワープアイコン
    /// </summary>
    [SerializeField]
    private GameObject mDoorIcon;

    /// <summary>
    /// エリアを設定します。
    /// </summary>
    /// <param name="area_id"></param>
    public void SetArea(int area_id)
    {
        // With no text assigned, or an area id the master does not know, the label is left
        // untouched and the method returns early.
        if (mNameText == null)
        {
            return;
        }

        AreaMasterModel areaMasterModel = SingletonMonoBehaviour<MasterManager>.Instance.AreaMaster.GetArea(area_id);
        if (areaMasterModel == null)
        {
            return;
        }

        mNameText.text = TextUtility.GetMapName(areaMasterModel.NameId);

        // ワープドアがなかったら何もしない
        if (SingletonMonoBehaviour<UserManager>.Instance.User.DokodemoDoor == null ||
            mDoorIcon == null)
        {
            return;
        }

        // ワープドアの配列を調べる
        int[] pass_ids = SingletonMonoBehaviour<UserManager>.Instance.User.DokodemoDoor.DokodemoDoorAreaIdArray;
        if (pass_ids == null)
        {
            return;
        }

        // The icon is only ever activated here, never hidden, so an area without a door keeps
        // whatever active state the icon already had.
        if (System.Array.IndexOf(pass_ids, area_id) != -1)
        {
            // ワープドアがあるエリアなのでアイコンを表示する
            SystemUtility.Activate(mDoorIcon);
        }
    }

    /// <summary>
    /// ノーマル状態にします。
    /// </summary>
    public void ToNormal()
    {
        // Both state switches do nothing when no animator is assigned.
        if (mAnimator != null)
        {
            mAnimator.Play(NORMAL_ANIMATION_HASH);
        }
    }

    /// <summary>
    /// 選択状態にします。
    /// </summary>
    public void ToSelect()
    {
        if (mAnimator != null)
        {
            mAnimator.Play(SELECT_ANIMATION_HASH);
        }
    }
}
