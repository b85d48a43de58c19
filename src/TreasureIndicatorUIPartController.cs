/*
 * Marks a world position on the UI: SetIndicator stores the position, shows the indicator and
 * restarts its animation.
 */
using UnityEngine;

public class TreasureIndicatorUIPartController : UIPartController
{
	private static readonly int ANIMATION_HASH = Animator.StringToHash("UI_TreasureHunt_Indicator_01_01");

	[SerializeField]
	private Animator mAnimator = null;

	private Vector3 mPosition;

	public void Initialize()
	{
		Hide();
	}

	public void SetIndicator(Vector3 pos)
	{
    mPosition = pos;
    transform.position = UIUtility.WorldToUIPosition(mPosition, Camera.main, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera());
		Show();
		mAnimator.PlayInFixedTime(ANIMATION_HASH, 0, 0.0f);
	}

  void Update()
  {
    // Projected again each frame, so the marker stays on the point while the main camera moves.
    transform.position = UIUtility.WorldToUIPosition(mPosition, Camera.main, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera());
  }
}
