using UnityEngine;


/// <summary>
/// 床チップオブジェクト
/// </summary>
public class FloorChipObject : MonoBehaviour
{
	[SerializeField]
	int mFloorChipId;

	/// <summary>
	/// 床チップIDプロパティ
	/// </summary>
	public int FloorChipId
	{
		get { return mFloorChipId; }
		set { mFloorChipId = value; }
	}
}
