/*
 * Stores a map id, which stays -1 until it is set.
 */
using UnityEngine;

public class FurnitureNavMeshObstacleController : MonoBehaviour
{
  private int mMapId = -1;
  public int MapId { get { return mMapId; } set { mMapId = value; } }
}
