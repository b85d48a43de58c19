/*
 * Loads the horse race background and measures the course from its startline and goalline objects.
 * In practice mode it pulls the goal line and two surfaces back along x to make a shorter course,
 * and hides the long lane lines. The measured lengths and the goal transform are exposed for the
 * race setup.
 */
using UnityEngine;

public class HorseRaceBGController : MonoBehaviour
{
	private static readonly string BG_PATH = "Prefabs/Mgbg/pre_mgbg_500";

	[SerializeField]
	private float mCourseLength = 100f;

	private float mPracticeLength;

	private Transform mGoalLineTransform;

	public float CourseLength => mCourseLength;

	public float PracticeLength => mPracticeLength;

	public Transform GoalLineTransform => mGoalLineTransform;

	public void Initialize(bool is_practice)
	{
		SystemUtility.CreateGameObject(BG_PATH, base.transform);
		GameObject gameObject = GameObject.Find("startline");
		GameObject gameObject2 = GameObject.Find("goalline");
		mGoalLineTransform = gameObject2.transform;
		// The serialized default is overwritten by the actual start-to-goal distance.
		mCourseLength = Vector3.Distance(gameObject.transform.position, gameObject2.transform.position);
		if (!is_practice)
		{
			return;
		}
		Vector3 position = gameObject2.gameObject.transform.position;
		// The shift is half the course plus 0.65. For a course of 100 the goal moves 50.65 back
		// along x, so a course laid along x becomes about 49.35.
		float num = mCourseLength / 2f + 0.65f;
		gameObject2.gameObject.transform.position = new Vector3(position.x - num, position.y, position.z);
		mPracticeLength = Vector3.Distance(gameObject.transform.position, gameObject2.transform.position);
		GameObject gameObject3 = null;
		gameObject3 = GameObject.Find("polySurface91");
		position = gameObject3.gameObject.transform.position;
		// Both surfaces move by the same amount as the goal line, so they stay aligned with it.
		gameObject3.gameObject.transform.position = new Vector3(position.x - num, position.y, position.z);
		gameObject3 = GameObject.Find("polySurface92");
		position = gameObject3.gameObject.transform.position;
		gameObject3.gameObject.transform.position = new Vector3(position.x - num, position.y, position.z);
		gameObject3 = GameObject.Find("lane_line_long1");
		SystemUtility.Deactivate(gameObject3);
		gameObject3 = GameObject.Find("lane_line_long2");
		SystemUtility.Deactivate(gameObject3);
	}
}
