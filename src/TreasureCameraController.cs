/*
 * Keeps the camera at a fixed distance and angle from a target point and aims it there.
 * SetLookAtPos adds Define.System.Camera.LOOK_AT_OFFSET and, only when the result has changed,
 * calls UpdatePosition. UpdatePosition turns a backward vector of length LENGTH by ROTATION and
 * puts the camera at the target plus that vector.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class TreasureCameraController : MonoBehaviour, IMainCameraController
{
    //------------------------------------------------------------
    // Field
    //------------------------------------------------------------

    private Transform mTransform;
    private Camera mCamera;

    private Vector3 mLookAtPosBase;
    private Vector3 mLookAtPos;

    //------------------------------------------------------------
    // Property
    //------------------------------------------------------------
    public Vector3 LookAtPos { get { return mLookAtPos; } }
    public float OrthographicSize { get { return mCamera.orthographicSize; } }
    /// <summary>
    /// Height of the offset that SetLookAtPos adds to every target.
    /// </summary>
    public float LookAtOffsetHeight { get { return Define.System.Camera.LOOK_AT_OFFSET.y; } }

    //------------------------------------------------------------
    // Method
    // Mono
    //------------------------------------------------------------

    void Awake()
    {
        mTransform = transform;
        mCamera = GetComponent<Camera>();
    }

    //------------------------------------------------------------
    // Method
    // Public
    //------------------------------------------------------------
    /// <summary>
    /// 注視先の設定.
    /// </summary>
    public void SetLookAtPos(Vector3 pos)
    {
        pos += Define.System.Camera.LOOK_AT_OFFSET;

        // Comparing with the stored base skips rebuilding the transform when the target has not
        // moved.
        if (mLookAtPosBase != pos)
        {
            mLookAtPosBase = pos;
            UpdatePosition();
        }
    }

    //------------------------------------------------------------
    // Method
    // Private
    //------------------------------------------------------------
    private void UpdatePosition()
    {
        mLookAtPos = mLookAtPosBase;

        Quaternion rotation = Quaternion.Euler(Define.System.Camera.ROTATION);

        // カメラのローカル座標を取得する為の行列を仮想定義.
        Matrix4x4 matrix = Matrix4x4.identity;
        // Zero translation and unit scale make this a pure rotation, so MultiplyPoint3x4 only
        // turns the vector.
        matrix.SetTRS(Vector3.zero, rotation, Vector3.one);

        Vector3 direction = matrix.MultiplyPoint3x4(new Vector3(0.0f, 0.0f, -Define.System.Camera.LENGTH));

        mTransform.localPosition = mLookAtPos + direction;
        // After the move, LookAt points the camera back along that vector at the target.
        mTransform.LookAt(mLookAtPos);
    }
}
