/*
 * Marks a scene position as an obstacle of the kind chosen in the inspector, Tree by default. It
 * turns that choice into an ObstacleModel with that id at the transform's world position at the
 * time of the call.
 */
using UnityEngine;

public class ObstacleLocator : MonoBehaviour
{
	//==============================================================================
	// SerializeField
	//==============================================================================
	[SerializeField]
	private Define.Obstacle.Id mId = Define.Obstacle.Id.Tree;


	//==============================================================================
	// プロパティ
	//==============================================================================
	public Define.Obstacle.Id Id
	{
		get { return mId; }
		set { mId = value; }
	}


	//==============================================================================
	// publics
	//==============================================================================
	public ObstacleModel CreateObstacleModel()
	{
		return new ObstacleModel((int)mId, transform.position);
	}
}
