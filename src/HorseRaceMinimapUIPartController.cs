/*
 * Shows race progress on a minimap. Initialize creates one indicator per horse inside the matching
 * mIndicators slot, marks horse 0 as the player and hides unused slots. UpdateIndicator then
 * places each slot horizontally by the share of the course that horse has covered.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorseRaceMinimapUIPartController : UIPartController {
	/// <summary>
	/// Horizontal span of the track in anchored-position units; a horse at the finish is placed at
	/// x = 300.
	/// </summary>
	private const float HORSE_CONTROLLERLIST_WIDTH = 300f;

	[SerializeField]
	private RectTransform[] mIndicators = null;
	[SerializeField]
	private Text mStartText = null;
	[SerializeField]
	private Text mGoalText = null;

    private HorseRaceIndicatorUIPartController[] mIndicatorUIPartController;
	private HorseRaceHorseController[] mHorseControllers;

	private float mCourseLength;

	public void Initialize(HorseRaceHorseController[] horse_controllers, float course_length) {

        // Needs mIndicators to have at least as many slots as there are horses, since slot i
        // parents indicator i.
        mIndicatorUIPartController = new HorseRaceIndicatorUIPartController[horse_controllers.Length];
        for (int i = 0; i < mIndicatorUIPartController.Length; ++i)
        {
            mIndicatorUIPartController[i] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.HorseRacingIndicator, mIndicators[i].transform) as HorseRaceIndicatorUIPartController;
            mIndicatorUIPartController[i].Initialize(i == 0);
        }
        mCourseLength = course_length;
        mHorseControllers = horse_controllers;

        // プレイヤーを含む馬の数に合わせて、ゴールラインのインジケータを出す。
        for (int i = 0; i < mIndicators.Length; ++i)
        {
            if (i >= mHorseControllers.Length)
            {
                SystemUtility.Deactivate(mIndicators[i].gameObject);
            }
        }
        mStartText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1404_0005);
        mGoalText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1404_0006);
    }

    /// <summary>
    /// x = 300 * Mileage / course length, with y kept. For example, 50 of 100 gives x = 150. The
    /// course length must be non-zero.
    /// </summary>
    public void UpdateIndicator() {
		float course_length = mCourseLength;
		for(int i=0; i < mHorseControllers.Length; ++i) {
			float mileage = mHorseControllers[i].Mileage;
			Vector2 pos = mIndicators[i].anchoredPosition;
			pos.x = HORSE_CONTROLLERLIST_WIDTH * (mileage / course_length);
			mIndicators[i].anchoredPosition = new Vector2(pos.x, pos.y);
		}
	}

	/// <summary>
	/// Separate from Initialize and uses each horse's IconId for its indicator.
	/// </summary>
	public void SetupIndicatorIcon() {
        for (int i = 0; i < mHorseControllers.Length; ++i) {
            mIndicatorUIPartController[i].SetIcon(mHorseControllers[i].IconId);
        }
	}
}
