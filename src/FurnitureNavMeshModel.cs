/*
 * Stores a snapshot of a furniture object's transform and NavMeshObstacle shape, together with the
 * id of its map, as plain serializable values. The constructor copies the position, rotation,
 * obstacle size and obstacle center. SetTransform and SetObstacle can refresh these values later
 * from live components. No reference to the components themselves is kept.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
public class FurnitureNavMeshModel : INullableModel
{
    [SerializeField]
    private Vector3 mPosition;

    [SerializeField]
    private Quaternion mRotation;

    [SerializeField]
    private Vector3 mObstacleSize;

    [SerializeField]
    private Vector3 mObstacleCenter;

    [SerializeField]
    private int mMapId = -1;

    public FurnitureNavMeshModel( Transform transform , NavMeshObstacle obstacle , int map_id )
    {
        this.SetTransform( transform );
        this.SetObstacle( obstacle );
        this.mMapId = map_id;
    }

    public Vector3 Position
    {
        get
        {
            return this.mPosition;
        }
    }

    public Quaternion Rotation
    {
        get
        {
            return this.mRotation;
        }
    }

    public Vector3 ObstacleSize
    {
        get
        {
            return this.mObstacleSize;
        }
    }

    public Vector3 ObstacleCenter
    {
        get
        {
            return this.mObstacleCenter;
        }
    }

    public int MapId
    {
        get
        {
            return this.mMapId;
        }
    }

    public void SetTransform( Transform transform )
    {
        // Takes the world-space position and rotation, not the local ones.
        this.mPosition = transform.position;
        this.mRotation = transform.rotation;
    }

    public void SetObstacle( NavMeshObstacle obstacle )
    {
        // size and center are taken from the obstacle as given, which places them in the
        // obstacle's local space.
        this.mObstacleSize = obstacle.size;
        this.mObstacleCenter = obstacle.center;
    }

    public bool IsNull()
    {
        return false;
    }

    public void CleanupNullModel()
    {
    }
}
