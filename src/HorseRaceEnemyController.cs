/*
 * CPU horse built on the shared horse controller. Initialize names it by rider id, registers its
 * eight states, and scales its run speed by its strength's rate from the contents controller.
 * CalcMove adds up forward distance, and IsChangeLane reports when 33 units have passed.
 * ChangeLane then picks a side move from its lane, free lanes and hurdle positions, and resets the
 * count.
 */
using UnityEngine;

public class HorseRaceEnemyController : HorseRaceHorseController
{
	private float mMoveLength;

	private float mChangeLaneCheckLength = 33f;

	public void Initialize(int animal_id, int rider_id, HorseRaceBGController bg_controller, Define.HorseRace.StrengthEnum strength, HorseRaceUIController ui_controller)
	{
		Initialize(animal_id, bg_controller, ui_controller);
		// Ids 131 to 133 have their own names; any other id gets a fallback name.
		switch (rider_id)
		{
		case 131:
			Name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1404_0010);
			break;
		case 132:
			Name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1404_0011);
			break;
		case 133:
			Name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1404_0012);
			break;
		default:
			Name = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1404_0013);
			break;
		}
		// Keys 4 to 6 reuse the player's jump and lane-move states.
		States.Add(0, new HorseRaceEnemyStateIdle(this));
		States.Add(1, new HorseRaceEnemyStateRun(mContentsController, this));
		States.Add(2, new HorseRaceEnemyStateAcc(mContentsController, this));
		States.Add(3, new HorseRaceEnemyStateDec(this));
		States.Add(4, new HorseRacePlayerStateJump(mContentsController, this));
		States.Add(5, new HorseRacePlayerStateMoveRight(this));
		States.Add(6, new HorseRacePlayerStateMoveLeft(this));
		States.Add(7, new HorseRaceHorseStateStop(this));
		mCurrentState = States.GetValue(0);
		mCurrentState.BeginCallback();
		mBlinkTime = 0f;
		mMoveLength = 0f;
		Strength = strength;
		// A rate of 20 multiplies RunSpeed by 1.2; a rate of 0 leaves it unchanged.
		RunSpeed *= (100f + (float)mContentsController.CpuSpeedRate(Strength)) / 100f;
		AccSpeed *= 1f;
		DecSpeed *= 1f;
		SetupRider((Define.Character.Id)rider_id);
		int[] array = new int[3]
		{
			201041310,
			201041320,
			201041330
		};
		// Only rider ids 131 to 133 index this table.
		IconId = array[rider_id - 131];
	}

	private void Update()
	{
		if (mCurrentState != null)
		{
			mCurrentState.Update();
			SyncRiderPosition();
			// While DecTime is positive the render flips every 0.05 seconds; afterwards it is
			// forced back on.
			if (DecTime > 0f)
			{
				mBlinkTime += Time.deltaTime;
				if (mBlinkTime >= 0.05f)
				{
					mBlinkTime = 0f;
					ReverseRender();
				}
			}
			else if (!IsRendererOn())
			{
				ReverseRender(force_on: true);
			}
		}
	}

	public override void CalcMove()
	{
		Vector3 position = base.transform.position;
		base.CalcMove();
		// Only the x advance from the base CalcMove counts toward the lane-change distance.
		mMoveLength += base.transform.position.x - position.x;
	}

	public bool IsChangeLane()
	{
		return mMoveLength >= mChangeLaneCheckLength;
	}

	public void ChangeLane()
	{
		switch (LineNo)
		{
		case 0:
			// Key 5 is used from lane 0 and key 6 from lane 2, so each edge lane moves toward the
			// center.
			ChangeState(5);
			break;
		case 1:
		{
			int[] array3 = mContentsController.FindEmptyLanes();
			// With exactly one free lane the horse heads for it, key 6 toward lane 0 and key 5
			// toward lane 2.
			if (array3.Length == 1)
			{
				ChangeState((array3[0] == 0) ? 6 : 5);
				break;
			}
			float x = base.transform.position.x;
			float num2 = float.MaxValue;
			float num3 = float.MaxValue;
			HorseRaceHurdleController[] array4 = mContentsController.GetHurdles(0);
			foreach (HorseRaceHurdleController horseRaceHurdleController in array4)
			{
				float x2 = horseRaceHurdleController.transform.position.x;
				// Nearest hurdle ahead in each outer lane; float.MaxValue if none, which wins the
				// comparison against a real hurdle.
				if (x2 > x)
				{
					num2 = x2;
					break;
				}
			}
			array4 = mContentsController.GetHurdles(2);
			foreach (HorseRaceHurdleController horseRaceHurdleController2 in array4)
			{
				float x3 = horseRaceHurdleController2.transform.position.x;
				if (x3 > x)
				{
					num3 = x3;
					break;
				}
			}
			// Equal distances, including no hurdle in either lane, pick a side at random.
			// Otherwise the lane whose next hurdle is farther ahead wins: lane 0 via key 6, lane 2
			// via key 5.
			if (num2 == num3)
			{
				ChangeState((Random.Range(0, 2) != 0) ? 5 : 6);
			}
			else if (num2 > num3)
			{
				ChangeState(6);
			}
			else
			{
				ChangeState(5);
			}
			break;
		}
		case 2:
			ChangeState(6);
			break;
		}
		// The count restarts after every decision, so the next check comes 33 units later.
		mMoveLength = 0f;
	}
}
