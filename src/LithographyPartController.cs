/*
 * Owns one puzzle part: it loads the part's model prefab as a child, finds its selection light,
 * and then eases its local position and Y rotation toward targets set by the Lithography states.
 * SetNextPosition, SetNextRotation, SetActiveSelectLight and ReturnDefaultPosition set the targets
 * and raise CanMove or CanRotate. Update steps toward the targets and clears each flag once its
 * target is reached, so the states can read the flags to tell whether a move or turn is still
 * running.
 */
using UnityEngine;

public class LithographyPartController : MonoBehaviour {

	private static readonly string PART_PATH_PREFIX = "Prefabs/Mgitem/pre_mgitem_30";
	private static readonly string CHOICE_OBJECT_NAME = "icon_light_";
	/// <summary>
	/// Units per second; at 60 frames per second each step is about 1.33 units.
	/// </summary>
	private static readonly float MOVE_SPEED = 80f;
	/// <summary>
	/// Degrees per second, so one 90-degree turn takes 0.125 seconds.
	/// </summary>
	private static readonly float ROTATE_SPEED = 720f;

	[SerializeField] private float mDefaultRotationY = 0f;

	private Vector3 mDefaultPosition;

	private GameObject mSelectObject;

	private float mRotationY;
	private Vector3 mNextPosition;
	private Quaternion mNextRotation;
	private bool mCanMove;
	private bool mCanRotate;

	public Vector3 DefaultPosition { get { return mDefaultPosition; } }
	public float RotationY { get { return mRotationY; } }
	public bool CanMove  { get { return mCanMove; } }
	public bool CanRotate { get { return mCanRotate; } }

	public void Initialize(int index, LithographyUIController ui_controller) {
		// The array index is multiplied by 10 and padded to two digits, so index 2 appends "20",
		// index 0 appends "00" and index 10 appends "100".
		GameObject partObject = SystemUtility.CreateGameObject(PART_PATH_PREFIX + (index *= 10).ToString("00"), transform);
		// If the prefab fails to load, the rest of the setup is skipped and the default position
		// and rotation stay unset.
		if(partObject == null) { return; }

		// 選択されているときのライトエフェクトを取得
		for(int i = 0; i < partObject.transform.childCount; i++) {
			// If several children match the prefix, the last one found is used.
			Transform child = partObject.transform.GetChild(i);
			if(child.name.StartsWith(CHOICE_OBJECT_NAME)) {
				mSelectObject = child.gameObject;
			}
		}

		if(mSelectObject != null) {
			SystemUtility.Deactivate(mSelectObject);
		}

		// 初期化
		mDefaultPosition = mNextPosition = transform.position;
		// The default rotation also becomes the current and target rotation, so a new part starts
		// idle and upright.
		mRotationY = mDefaultRotationY;
		transform.localRotation = mNextRotation = Quaternion.Euler(0f, mDefaultRotationY, 0f);
		mCanMove = mCanRotate = false;
	}

	public void SetActiveSelectLight(bool is_select) {
		if(is_select) {
			SystemUtility.Activate(mSelectObject);
			transform.localScale = Define.Lithography.SNAP_SCALE;
			// Selection lifts the target by SNAP_OFFSET from wherever the target currently points.
			mNextPosition += Define.Lithography.SNAP_OFFSET;

		} else if(!is_select) {
			SystemUtility.Deactivate(mSelectObject);
			transform.localScale = Define.Lithography.IDLE_SCALE;
			// The offset is removed only when both the current position and the target differ from
			// the default, so callers that use ReturnDefaultPosition first keep the part headed
			// exactly to its default.
			if(transform.localPosition != mDefaultPosition && mNextPosition != mDefaultPosition) {
				mNextPosition -= Define.Lithography.SNAP_OFFSET;
			}
		}

		mCanMove = true;
	}

	public void ReturnDefaultPosition() {
		SetNextPosition(mDefaultPosition);
		SetNextRotation(mDefaultRotationY);
	}

	public void SetNextPosition(Vector3 next_pos) {
		mNextPosition = next_pos;
		mCanMove = true;
	}

	public void SetNextRotation(float next_rotate) {
		mRotationY = next_rotate;
		mNextRotation = Quaternion.Euler(0f, mRotationY, 0f);
		mCanRotate = true;
	}

	private void Update() {
		// Idle parts do no work.
		if(!mCanMove && !mCanRotate) { return; }

		if(transform.localPosition != mNextPosition) {
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mNextPosition, Time.deltaTime * MOVE_SPEED);
		} else {
			// The flag is cleared on the first frame that starts with the part already at its
			// target, which is one frame after it arrives.
			mCanMove = false;
		}

		if(transform.localRotation != mNextRotation) {
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, mNextRotation, Time.deltaTime * ROTATE_SPEED);
		} else {
			mCanRotate = false;
		}
	}
}
