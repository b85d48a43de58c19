/*
 * Sets up and runs one horse race. Start picks the horses and CPU strengths, lays random hurdles
 * and carrots on the lanes, and wires the UI, input and render delegates. It then enters the
 * difficulty state. Per-frame updates and button events go to the current state, and states switch
 * through ChangeState. The horse controllers call back for tuning rates, hurdles per lane and free
 * lanes.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseRaceContentsController : MonoBehaviour
{
	[SerializeField]
	private int mStraightGoalTime;

	[SerializeField]
	private int mCarrotAppearRate;

	[SerializeField]
	private int[] mCpuSpeedRate;

	[SerializeField]
	private int[] mHurdleAvoidRate;

	[SerializeField]
	private int[] mJumpSuccessRate;

	[SerializeField]
	private int mAccelerateRate;

	[SerializeField]
	private int mDecelerateRate;

	[SerializeField]
	private Define.HorseRace.StrengthEnum mCpu1Level;

	[SerializeField]
	private Define.HorseRace.StrengthEnum mCpu2Level;

	[SerializeField]
	private HorseRaceBGController mBGController;

	[SerializeField]
	private HorseRacePlayerController mPlayerController;

	[SerializeField]
	private HorseRaceEnemyController mEnemy1Controllers;

	[SerializeField]
	private HorseRaceEnemyController mEnemy2Controllers;

	[SerializeField]
	private HorseRaceCameraController mCameraController;

	[SerializeField]
	private SetupRenderingController mSetupRenderingController;

	[SerializeField]
	private OutlinePostEffectController mOutlinePostEffectController;

	[SerializeField]
	private ColorToneController mColorToneController;

	[SerializeField]
	private ShadowPropertyController mShadowPropertyController;

	[SerializeField]
	private TopPostEffectController mTopPostEffectController;

	[SerializeField]
	private GameObject mGoalColliderController;

	[SerializeField]
	private HorseRaceHurdleController mHurdleBase;

	[SerializeField]
	private HorseRaceCarrotController mCarrotBase;

	/// <summary>
	/// The five states are indexed by StateEnum values 0 to 4 through ChangeState.
	/// </summary>
	private IMiniGameState[] mState = new IMiniGameState[5];

	private IMiniGameState mCurrentState;

	private HorseRaceUIController mUIController;

	private HorseRaceHorseController[] mHorseControllers;

	/// <summary>
	/// One hurdle list per lane: 0 left, 1 center, 2 right.
	/// </summary>
	private List<HorseRaceHurdleController>[] mHurdleList = new List<HorseRaceHurdleController>[3];

	private List<HorseRaceCarrotController> mCarrotList = new List<HorseRaceCarrotController>();

	/// <summary>
	/// Shared by reference with the play and result UI states, which read the ranking order from
	/// it.
	/// </summary>
	private List<HorseRaceHorseController> mRankingSortList = new List<HorseRaceHorseController>();

	private ItemFactory mItemFactory;

	private float mRaceTime;

	[SerializeField]
	protected int mJumpSE = -1;

	[SerializeField]
	protected int mDashSE = -1;

	[SerializeField]
	protected int mHurdleBreakSE = -1;

	[SerializeField]
	protected int mCollideWithHurdleSE = -1;

	[SerializeField]
	protected int mCollideWithHorseSE = -1;

	[SerializeField]
	protected int mGetCarrotSE = -1;

	[SerializeField]
	protected int mStartSE = -1;

	[SerializeField]
	protected int mGoalSE = -1;

	[SerializeField]
	protected int mResultSE = -1;

	public int StraightGoalTime => mStraightGoalTime;

	public int CarrotAppearRate => mCarrotAppearRate;

	public int AccelerateRate => mAccelerateRate;

	public int DecelerateRate => mDecelerateRate;

	public int JumpSE => mJumpSE;

	public int DashSE => mDashSE;

	public int HurdleBreakSE => mHurdleBreakSE;

	public int CollideWithHurdleSE => mCollideWithHurdleSE;

	public int CollideWithHorseSE => mCollideWithHorseSE;

	public int GetCarrotSE => mGetCarrotSE;

	public int StartSE => mStartSE;

	public int GoalSE => mGoalSE;

	public int ResultSE => mResultSE;

	public float RaceTime
	{
		get
		{
			return mRaceTime;
		}
		set
		{
			mRaceTime = value;
		}
	}

	public int CpuSpeedRate(Define.HorseRace.StrengthEnum strength)
	{
		return mCpuSpeedRate[(int)strength];
	}

	public int HurdleAvoidRate(Define.HorseRace.StrengthEnum strength)
	{
		return mHurdleAvoidRate[(int)strength];
	}

	public int JumpSuccessRate(Define.HorseRace.StrengthEnum strength)
	{
		return mJumpSuccessRate[(int)strength];
	}

	private void Start()
	{
		bool flag = SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode;
		// The seed comes from real time, so layouts and CPU choices differ between runs.
		Random.InitState((int)Time.realtimeSinceStartup);
		if (flag)
		{
			// Practice mode races the player alone.
			mHorseControllers = new HorseRaceHorseController[1]
			{
				mPlayerController
			};
		}
		else
		{
			mHorseControllers = new HorseRaceHorseController[3]
			{
				mPlayerController,
				mEnemy1Controllers,
				mEnemy2Controllers
			};
		}
		for (int i = 0; i < mHorseControllers.Length; i++)
		{
			// Initial Rank is the array index, player first.
			mHorseControllers[i].Rank = i;
			mRankingSortList.Add(mHorseControllers[i]);
		}
		mBGController.Initialize(flag);
		// The UI measures progress against the practice length in practice mode and the full
		// course otherwise.
		HorseRaceUIController.Argument argument = new HorseRaceUIController.Argument(mHorseControllers, flag ? mBGController.PracticeLength : mBGController.CourseLength);
		mUIController = (SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.HorseRaceUI, argument) as HorseRaceUIController);
		mState[0] = new HorseRaceStateDifficulty(ChangeState);
		mState[1] = new HorseRaceStateCountdown(ChangeState);
		mState[2] = new HorseRaceStatePlay(ChangeState, this, mHorseControllers, mRankingSortList);
		mState[3] = new HorseRaceStateResult(ChangeState, this);
		mState[4] = new HorseRaceStateResultUI(mRankingSortList);
		mCurrentState = mState[0];
		mCurrentState.BeginCallback();
		// 101 is passed as the animal id for all three horses.
		int num = 101;
		// Without a recorded time both CPUs are Weak. Otherwise one is Strong and the other Weak,
		// chosen at random.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.HorseRaceRecord == 0f)
		{
			mCpu1Level = Define.HorseRace.StrengthEnum.Weak;
			mCpu2Level = Define.HorseRace.StrengthEnum.Weak;
		}
		else
		{
			mCpu1Level = ((Random.Range(0, 2) != 0) ? Define.HorseRace.StrengthEnum.Strong : Define.HorseRace.StrengthEnum.Weak);
			mCpu2Level = ((mCpu1Level != Define.HorseRace.StrengthEnum.Strong) ? Define.HorseRace.StrengthEnum.Strong : Define.HorseRace.StrengthEnum.Weak);
		}
		// Rider ids are 131 to 133 (Range's upper bound is exclusive). The second rider stays 131
		// unless the first drew 131, in which case it is redrawn until different. For example, a
		// first draw of 133 leaves 131, and a first draw of 131 rerolls to 132 or 133.
		int num2 = 131 + Random.Range(0, 3);
		int num4 = 131;
		for (; num2 == num4; num4 = 131 + Random.Range(0, 3))
		{
		}
		mPlayerController.Initialize(num, mBGController, mUIController);
		mEnemy1Controllers.Initialize(num, num2, mBGController, mCpu1Level, mUIController);
		mEnemy2Controllers.Initialize(num, num4, mBGController, mCpu2Level, mUIController);
		mUIController.SetupIndicatorIcon();
		mItemFactory = new ItemFactory();
		for (int j = 0; j < mHurdleList.Length; j++)
		{
			mHurdleList[j] = new List<HorseRaceHurdleController>();
			mHurdleList[j].Clear();
		}
		// Lane patterns: rows 0 to 2 block one lane, rows 3 to 5 block two, and row 6 blocks all
		// three.
		bool[,] array = new bool[7, 3]
		{
			{
				true,
				false,
				false
			},
			{
				false,
				true,
				false
			},
			{
				false,
				false,
				true
			},
			{
				true,
				true,
				false
			},
			{
				false,
				true,
				true
			},
			{
				true,
				false,
				true
			},
			{
				true,
				true,
				true
			}
		};
		mHurdleBase.transform.position = new Vector3(0f, 0f, 0f);
		string[] array2 = new string[3]
		{
			"lane_left_{0}",
			"lane_center_{0}",
			"lane_right_{0}"
		};
		// Rows 1 to 5 pick patterns 0 to 2 (one hurdle). Rows 6 to 13 pick 0 to 5 (one or two).
		// Rows 14 to 17 pick 3 to 6 (two or three).
		for (int k = 1; k <= 17; k++)
		{
			int num3 = 0;
			if (k <= 5)
			{
				num3 = Random.Range(0, 3);
			}
			else if (k <= 13)
			{
				num3 = Random.Range(0, 6);
			}
			else if (k <= 17)
			{
				num3 = Random.Range(3, 7);
			}
			for (int l = 0; l < 3; l++)
			{
				if (array[num3, l])
				{
					GameObject laneObject = GameObject.Find(string.Format(array2[l], k));
					// Only lane points at or before the goal line get a hurdle. In practice mode
					// the moved goal drops the later rows.
					if (laneObject.transform.position.x <= mBGController.GoalLineTransform.position.x)
					{
						HorseRaceHurdleController horseRaceHurdleController = Object.Instantiate(mHurdleBase, laneObject.transform);
						horseRaceHurdleController.Initialize();
						mHurdleList[l].Add(horseRaceHurdleController);
					}
				}
				else
				{
					// Each free lane gets a carrot with CarrotAppearRate percent chance; a rate of
					// 30 passes for draws 0 to 29.
					if (Random.Range(0, 100) >= CarrotAppearRate)
					{
						continue;
					}
					GameObject laneObject2 = GameObject.Find(string.Format(array2[l], k));
					if (!(laneObject2.transform.position.x > mBGController.GoalLineTransform.position.x))
					{
						HorseRaceCarrotController horseRaceCarrotController = Object.Instantiate(mCarrotBase, laneObject2.transform);
						horseRaceCarrotController.Initialize(mItemFactory);
						mCarrotList.Add(horseRaceCarrotController);
					}
				}
			}
		}
		// The templates are hidden once all copies are made.
		SystemUtility.Deactivate(mHurdleBase);
		SystemUtility.Deactivate(mCarrotBase);
		string[] id = new string[2]
		{
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5061_0000),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5062_0000)
		};
		// The first button entry is movement, the second is button 12, matched by index to the two
		// texts.
		int[][] commands = new int[2][]
		{
			Define.MiniGameCommon.GetMovementButtons(),
			new int[1]
			{
				12
			}
		};
		mUIController.SetButtonInfomations(id, commands);
		mUIController.UpdateIndicator();
		SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback += InputButtonDownCallback;
		SingletonMonoBehaviour<InputManager>.Instance.InputButtonUpCallback += InputButtonUpCallback;
		mOutlinePostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
		mTopPostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
		mShadowPropertyController.SetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture);
		mShadowPropertyController.SetLightVPMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix);
		mShadowPropertyController.UpdateTargets();
		Vector3 vector = new Vector3(1.5f, 0f, 0f);
		// The goal collider sits 1.5 units past the goal line along x.
		mGoalColliderController.transform.localPosition = mBGController.GoalLineTransform.position + vector;
		if (SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode)
		{
			// In practice the enemies were initialized above but are hidden here.
			SystemUtility.Deactivate(mEnemy1Controllers);
			SystemUtility.Deactivate(mEnemy2Controllers);
		}
	}

	private void Update()
	{
		mCurrentState.Update();
	}

	private void ChangeState(Define.HorseRace.StateEnum state)
	{
		// The old state always ends before the new one begins.
		mCurrentState.EndCallback();
		mCurrentState = mState[(int)state];
		mCurrentState.BeginCallback();
	}

	private void InputButtonDownCallback(InputButtonModel buttons)
	{
		mCurrentState.InputButtonDownCallback(buttons);
	}

	private void InputButtonUpCallback(InputButtonModel buttons)
	{
		mCurrentState.InputButtonUpCallback(buttons);
	}

	public HorseRaceHurdleController[] GetHurdles(int lane_no)
	{
		// Returns null for a lane outside 0 to 2. Otherwise it returns a copy of the list in
		// creation order, row 1 first.
		if (lane_no < 0 || mHurdleList.Length <= lane_no)
		{
			return null;
		}
		return mHurdleList[lane_no].ToArray();
	}

	/// <summary>
	/// Returns the lanes 0 to 2 that no horse's LineNo currently occupies, in ascending order.
	/// </summary>
	public int[] FindEmptyLanes()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < 3; i++)
		{
			bool flag = true;
			foreach (HorseRaceHorseController horseRaceHorseController in mHorseControllers)
			{
				if (horseRaceHorseController.LineNo == i)
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				list.Add(i);
			}
		}
		return list.ToArray();
	}

	public void DestroyCarrot()
	{
		// Carrots are deactivated, not removed, so the list keeps them.
		for (int i = 0; i < mCarrotList.Count; i++)
		{
			mCarrotList[i].DestroyObj();
		}
	}
}
