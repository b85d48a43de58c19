/*
 * Exposes this object's Camera through IMainCameraController, giving the orthographic size of the
 * Camera cached in Awake and a look-at height offset of zero.
 */
using UnityEngine;

public class TitleCameraController : MonoBehaviour, IMainCameraController {

	// カメラのコンポーネント
	private Camera mCamera;

	void Awake() {
		mCamera = GetComponent<Camera>();
	}

	public Vector3 LookAtPos { get; private set; }
	private Vector3 mLookAtPosBase;

	public float OrthographicSize {
		get {
			return mCamera.orthographicSize;
		}
	}

	public float LookAtOffsetHeight {
		get {
			return 0.0f;
		}
	}
}
