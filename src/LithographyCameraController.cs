/*
 * Wraps the scene Camera as the main camera: Awake caches the required Camera, OrthographicSize
 * reads from it, and the look-at height offset is always zero.
 */
using UnityEngine;

/// <summary>
/// カメラの管理クラス
/// </summary>
[RequireComponent( typeof( Camera ) )]
public class LithographyCameraController : MonoBehaviour, IMainCameraController
{
  private Camera mCamera;
  
  public Vector3  LookAtPos { get; private set; }

  public float OrthographicSize { get { return this.mCamera.orthographicSize; } }

  public float LookAtOffsetHeight { get { return 0.0f; } }

  // Awake
  private void Awake ()
  {
    this.mCamera = this.GetComponent<Camera>();
  }

  // Update
  private void Update ()
  {
    // 処理なし
  }
}
