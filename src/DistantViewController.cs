using UnityEngine;

/// <summary>
/// 遠方ビュー適用クラス。
/// カメラの相対位置に対してオブジェクトの座標を動かします。
/// </summary>
public class DistantViewController : MonoBehaviour {
	/// <summary>
	/// Camera position that gives zero displacement; the offset is measured from this point.
	/// </summary>
	[SerializeField] Vector3 mCameraOriginPos = Vector3.zero;	//カメラ初期座標(カメラの相対位置の基準になる)
	[SerializeField] float mDeviateX;	//x軸方向のずれ
	[SerializeField] float mDeviateY;	//y軸方向のずれ

	Vector3 mOriginPos = Vector3.zero;	//対象の初期座標
	Transform mTransformCamera;			//カメラのトランスフォーム

	// Use this for initialization
	void Start () {
		// カメラオブジェクトのトランスフォームを取得、自身の座標を保存
		mTransformCamera = Camera.main.transform;
		mOriginPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

		// Stays null if Camera.main was missing at Start; in that case the object never moves.
		if (mTransformCamera == null) { return; }

		//カメラの位置に対して、どれだけ座標をずらすか
		Vector3 cameraToObject = mTransformCamera.position - mCameraOriginPos;
		/* 上下左右に6度ほど傾けてカメラを配置したとき、見て欲しいところが均一のパララックス量になる
		 * →これにあわせて、自身の傾きに対してカメラの差分を回転させ、値を調整する */
		//Y軸方向の回転
		cameraToObject = Quaternion.Euler(Vector3.up * -transform.rotation.eulerAngles.y) * cameraToObject;
		//X軸方向の回転
		cameraToObject = Quaternion.Euler(Vector3.right * -transform.rotation.eulerAngles.x) * cameraToObject;

		//対象の座標を調整
		transform.localPosition = mOriginPos +
			(Vector3.right * cameraToObject.x * mDeviateX) + (Vector3.up * cameraToObject.y * mDeviateY);
	}
}
