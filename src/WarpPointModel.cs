/*
 * Fixed description of a warp: the trigger collider plus the destination map id, position and
 * look-at point, all set at construction.
 */
using UnityEngine;

public class WarpPointModel {
  public const float COLLIDE_SQR_MAGNITUDE = 0.01f;
  private Collider mCollider;
  private int mDestinationMapId;
  private Vector3 mDestinationPosition;
  private Vector3 mDestinationLookAtPosition;

  public WarpPointModel(Collider collider, int dest_map_id, Vector3 dest_pos, Vector3 dest_dir) {
    mCollider = collider;
    mDestinationMapId = dest_map_id;
    mDestinationPosition = dest_pos;
    // The look-at point is stored as an absolute position, dest_pos plus dest_dir; e.g. position
    // (1,0,2) and direction (0,0,1) give (1,0,3).
    mDestinationLookAtPosition = dest_pos + dest_dir;
  }

  public Collider Collider {
    get { return mCollider; }
  }

  public int DestinationMapId {
    get { return mDestinationMapId; }
  }

  public Vector3 DestinationPosition {
    get { return mDestinationPosition; }
  }

  public Vector3 DestinationLookAtPosition {
    get { return mDestinationLookAtPosition; }
  }
}
