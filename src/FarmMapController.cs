using UnityEngine;

/// <summary>
/// 通常時の畑マップを制御するクラス
/// </summary>
public class FarmMapController : MonoBehaviour
{
    /// <summary>
    /// カメラのポジション指定時の情報
    /// </summary>
    [System.Serializable]
    public class CameraLimitParameter
    {
        /// <summary>
        /// Camera size at which this set of limits applies. The Min and Max sets hold the two ends
        /// of the zoom range.
        /// </summary>
        public float mCameraSize = 0.0f;       // カメラサイズ
        public float mPositionXMin = 0.0f;     // カメラの移動範囲：X最小
        public float mPositionXMax = 0.0f;     // カメラの移動範囲：X最大
        public float mPositionZMin = 0.0f;     // カメラの移動範囲：Z最小
        public float mPositionZMax = 0.0f;     // カメラの移動範囲：Z最大
        /// <summary>
        /// Copies every field, so changing the copy leaves the serialized source unchanged.
        /// </summary>
        public CameraLimitParameter(CameraLimitParameter parameter)
        {
            mCameraSize = parameter.mCameraSize;
            mPositionXMin = parameter.mPositionXMin;
            mPositionXMax = parameter.mPositionXMax;
            mPositionZMin = parameter.mPositionZMin;
            mPositionZMax = parameter.mPositionZMax;
        }

        public CameraLimitParameter()
        {
        }
    }

    // カメラのポジション指定を有効にするかどうか
    [SerializeField]
    private bool mIsCameraPositionLimitEnable = false;

    // カメラのサイズが最小時のパラメータ
    [SerializeField]
    private CameraLimitParameter mCameraLimitSizeMin = new CameraLimitParameter();

    // カメラのサイズが最大時のパラメータ
    [SerializeField]
    private CameraLimitParameter mCameraLimitSizeMax = new CameraLimitParameter();

    public bool IsCameraPositionLimitEnable
    {
        get
        {
            return mIsCameraPositionLimitEnable;
        }
    }

    /// <summary>
    /// Returns the serialized instance itself, so callers that change it change the map's settings.
    /// </summary>
    public CameraLimitParameter CameraLimitSizeMin
    {
        get
        {
            return mCameraLimitSizeMin;
        }
    }

    public CameraLimitParameter CameraLimitSizeMax
    {
        get
        {
            return mCameraLimitSizeMax;
        }
    }  
}
