/*
 * Inspector component holding one warp point's settings: its trigger collider, destination map id,
 * destination position and facing, plus an off-mesh-link end position. Create copies the collider
 * and the three destination values into a WarpPointModel. FarmManager.SetupWarpPoints calls it
 * once for each such component under a map root.
 */
using UnityEngine;

/// <summary>
/// ポイント生成クラス
/// </summary>
public class WarpPointCreator : MonoBehaviour
{
	//----------public変数----------
	//----------private, protected変数----------

	//----------SerializeField変数----------
	//衝突判定
	[SerializeField]
	Collider mCollider;
	/// <summary>
	/// This collider is what FarmManager raycasts downward against; a null collider makes that
	/// point undetectable.
	/// </summary>
	public Collider Collider
	{
		get
		{
			return mCollider;
		}
		set
		{
			mCollider = value;
		}
	}

	//移動先		
	[SerializeField]
	int mDestinationMapId;
	public int DestinationMapId
	{
		get
		{
			return mDestinationMapId;
		}
		set
		{
			mDestinationMapId = value;
		}
	}

	//移動先の座標
	[SerializeField]
	Vector3 mDestinationPosition;
	public Vector3 DestinationPosition
	{
		get
		{
			return mDestinationPosition;
		}
		set
		{
			mDestinationPosition = value;
		}
	}

	//移動先の向き
	[SerializeField]
	Vector3 mDestinationDirection;
	public Vector3 DestinationDirection
	{
		get
		{
			return mDestinationDirection;
		}
		set
		{
			mDestinationDirection = value;
		}
	}

    //オフメッシュリンク終点の中心座標
    [SerializeField]
    Vector3 mOffMeshLinkEndCenterPosition;
    public Vector3 OffMeshLinkEndCenterPosition
    {
        get
        {
            return mOffMeshLinkEndCenterPosition;
        }
        set
        {
            mOffMeshLinkEndCenterPosition = value;
        }
    }
    //--------------------------------------------------------------//
    //----------public関数
    //--------------------------------------------------------------//
    /// <summary>
    /// 生成
    /// </summary>
    public WarpPointModel Create()
    {
		// Values are copied at call time, so later Inspector or property changes do not reach
		// models that already exist.
		return new WarpPointModel(mCollider, mDestinationMapId, mDestinationPosition, mDestinationDirection);
	}

	//----------private, protected関数----------

}
