using UnityEngine;

/// <summary>
/// 障害物の衝突コントローラー
/// </summary>
public class HorseRaceHurdleCollision : MonoBehaviour
{
	/// <summary>
	/// Nothing is done on stay; the horse side handles all hurdle contact.
	/// </summary>
	[SerializeField]
	private HorseRaceHurdleController mHurdleController = null;

	/// <summary>
	/// 衝突中コールバック
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
	}
}
