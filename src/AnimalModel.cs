/*
 * Holds one animal's saved state and applies the daily care rules to it. Interaction methods such
 * as Talk, Snack, Brush, Harvest and UseMedicine raise affection and change stress. FinishDay
 * applies the end-of-day penalties, recovery, harvest reset and growth check. StepGrazingCount and
 * StepSickCount apply a change on every sixth step. Affection and stress only change through
 * AddAffection and AddStress, which clamp them and derive the harvest item, sickness and death
 * flags. Pregnancy runs from Pregnant through GetCanConfinement to Confinement, and master data is
 * fetched lazily from the MasterManager singleton.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// 
/// アニメルモデル
/// 
/// </summary>
[Serializable]
public class AnimalModel : INullableModel
{
	[SerializeField]
	private int mId = -1;

	[SerializeField]
	private int mAnimalId = -1;

	/// <summary>
	/// Not serialized, so it is null after loading and Master fetches it again from mAnimalId.
	/// </summary>
	private AnimalMasterModel mMaster;

	[SerializeField]
	private string mNickName;

	[SerializeField]
	private Vector3 mPosition;

	[SerializeField]
	private Quaternion mRotation;

	[SerializeField]
	private int mAge;

	[SerializeField]
	private TimeModel mBirthDayTime;

	[SerializeField]
	private bool mIsTalked;

	[SerializeField]
	private bool mHasSnack;

	[SerializeField]
	private bool mIsBrushed;

	[SerializeField]
	private bool mIsHarvested;

	[SerializeField]
	private bool mIsGrazing;

	[SerializeField]
	private bool mIsSick;

	[SerializeField]
	private bool mIsTakeSick;

	[SerializeField]
	private bool mIsUseMedicine;

	/// <summary>
	/// Not serialized, so after a load it stays false until FinishDay sets it again.
	/// </summary>
	private bool mIsGrowUp;

	[SerializeField]
	private bool mIsPregnant;

	[SerializeField]
	private bool mIsDead;

	[SerializeField]
	private int mVictoryCount;

	[SerializeField]
	private bool mIsSleep;

	[SerializeField]
	private int mAffectionDegree;

	[SerializeField]
	private int mStressValue;

	[SerializeField]
	private int mCurrentMapId = -1;

	[SerializeField]
	private int mBarnHookId = -1;

	[SerializeField]
	private int mPregnantHookId = -1;

	[SerializeField]
	private TimeModel mHasFeedTime;

	[SerializeField]
	private TimeModel mNotTalkCountStartTime;

	[SerializeField]
	private TimeModel mHarvestedTime;

	[SerializeField]
	private TimeModel mGrazingCountStartTime;

	[SerializeField]
	private int mGrazingCount;

	[SerializeField]
	private int mSickCount;

	[SerializeField]
	private TimeModel mPregnantTime;

	/// <summary>
	/// Hour of the last CheckSleepTime evaluation; -1 forces the next call to recompute, and
	/// Pregnant and Confinement reset it to that.
	/// </summary>
	[SerializeField]
	private int mLatestCheckSleepHour = -1;

	/// <summary>
	/// Cached harvest item, replaced by CheckHarvestItem whenever its id or quality no longer
	/// matches the affection state.
	/// </summary>
	[SerializeField]
	private ItemModel mHarvestItem;

	[SerializeField]
	private bool mIsDisappear;

	/// <summary>
	/// These three flags are not serialized and fall back to true after a load until
	/// CleanupNullModel recomputes the first two.
	/// </summary>
	private bool mIsEnableStress = true;

	private bool mIsEnableGrazing = true;

	private bool mIsEnableUpdate = true;

	public AnimalModel( int id, int animal_id, TimeModel now_time )
	{
		mId = id;
		mAnimalId = animal_id;

		mNickName = string.Empty;
		mMaster = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal( animal_id );
		mNotTalkCountStartTime = new TimeModel( now_time );
		mHasFeedTime = new TimeModel( now_time );

		mBirthDayTime = new TimeModel( now_time );

		// Master must already be set here, because CheckHarvestItem reads it.
		CheckHarvestItem();

		// Animal id 102 gets neither grazing nor stress changes; every other id gets both.
		mIsEnableGrazing = mIsEnableStress = !( mAnimalId == 102 );
	}

	public int Id
	{
		get { return mId; }
	}
	public int AnimalId
	{
		get { return mAnimalId; }
	}
	public AnimalMasterModel Master
	{
		get
		{
			// Lazy lookup, needed because the field is not serialized.
			if( mMaster == null )
			{
				mMaster = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal( mAnimalId );
			}

			return mMaster;
		}
	}
	public string Name
	{
		get
		{
			return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Master.NameId );
		}
	}
	public string NickName
	{
		get { return mNickName; }
	}
	public Vector3 Position
	{
		get { return mPosition; }
		set { mPosition = value; }
	}
	public Quaternion Rotation
	{
		get { return mRotation; }
		set { mRotation = value; }
	}
	public int Age
	{
		get { return mAge; }
	}
	public Define.Time.SeasonEnum BirthSeason
	{
		get { return mBirthDayTime.OriginalSeason; }
	}
	public int BirthDay
	{
		get { return mBirthDayTime.Day; }
	}

	public float MoveSpeed
	{
		get { return Master.Speed; }
	}
	public bool IsTalked
	{
		get { return mIsTalked; }
		set
		{
			mIsTalked = value;
		}
	}
	public bool HasSnack
	{
		get { return mHasSnack; }
		set
		{
			mHasSnack = value;
		}
	}
	public bool IsBrushed
	{
		get { return mIsBrushed; }
		set
		{
			mIsBrushed = value;
		}
	}
	public bool IsHarvested
	{
		get { return mIsHarvested; }
	}
	public bool IsGrazing
	{
		get { return mIsGrazing; }
	}
	public bool IsSick
	{
		get { return mIsSick; }
		
	}
	public bool IsTakeSick
	{
		get { return mIsTakeSick; }
	}
	public bool IsUseMedicine
	{
		get { return mIsUseMedicine; }
	}
	public bool IsGrowUp
	{
		get { return mIsGrowUp; }
	}

	public bool IsPregnant
	{
		get { return mIsPregnant; }
	}

	public bool IsDead
	{
		get { return mIsDead; }
	}

	public int VictoryCount
	{
		get { return mVictoryCount; }
	}

	public bool IsVictory
	{
		get { return mVictoryCount > 0; }
	}

	public bool CanHarvest
	{
		// Harvest is blocked while already harvested, while pregnant, or at stress 50 or above,
		// the same threshold IsGoodHealth uses.
		get { return !mIsHarvested && !mIsPregnant && mStressValue < 50; }
	}

	public bool CanPregnant
	{
		get { return Master.PregnancyDays > -1 && !mIsPregnant; }
	}

	private bool IsSpecialHarvest
	{
		// True only with at least one victory and an affection rate of exactly 20.
		get { return IsVictory && AffectionDegreeRate == 20; }
	}

	public int AffectionDegreeRate
	{
		get
		{
			// The maximum affection maps straight to MAX_AFFECTION_DEGREE_RATE; any other value is
			// divided by the conversion rate with integer division, plus one, so an affection of 0
			// gives rate 1.
			return mAffectionDegree == Define.Animal.MAX_AFFECTION_DEGREE ? Define.Animal.MAX_AFFECTION_DEGREE_RATE
				: mAffectionDegree / Define.Animal.AFFECTION_DEGREE_CONVERSION_RATE + 1;
		}
	}

	public int StressValue
	{
		get { return mStressValue; }
	}

	public int CurrentMapId
	{
		get { return mCurrentMapId; }
	}

	public int BarnHookId
	{
		get { return mBarnHookId; }
	}

	public int PregnantHookId
	{
		get { return mPregnantHookId; }
	}

	public bool IsDisappear
	{
		get { return mIsDisappear; }
	}

	public int GatheringId
	{
		// Uses the special gathering id only when IsSpecialHarvest holds and the master defines
		// one (not -1).
		get { return IsSpecialHarvest && Master.SpecialGatheringId != -1 ? Master.SpecialGatheringId : Master.GatheringId; }
	}
	public bool IsGoodHealth
	{
		get { return mStressValue < 50; }
	}

	public bool IsEnableUpdate
	{
		get { return mIsEnableUpdate; }
		set { mIsEnableUpdate = value; }
	}

	public bool IsNull()
	{
		return Id == -1;
	}

	public void CleanupNullModel()
	{
		// Restores the non-serialized enable flags after loading, using the same rule as the
		// constructor.
		mIsEnableGrazing = mIsEnableStress = !( mAnimalId == 102 );
	}

	public void SetNickName( string nickname )
	{
		mNickName = nickname;
	}

	public void SetDisappear( bool is_disappear )
	{
		mIsDisappear = is_disappear;
		// Disappearing clears the map and grazing state; reappearing leaves them unchanged, so
		// SetCurrentMapId has to be called again.
		if( mIsDisappear )
		{
			mCurrentMapId = -1;
			mIsGrazing = false;
		}
	}
		/// <summary>
		/// 会話する
		/// </summary>
		/// <returns>stringの返り値メッセージ</returns>
		public ResponseModel Talk()
		{
			// 会話していなかったら
			if (!mIsTalked)
			{
				// Changes apply only while mIsTalked is false; the flag is set through the
				// IsTalked property and cleared by ResetFlags.
				AddAffection(mAnimalId == 102
					? 4
					: 2);

				AddStress(Define.Animal.GetTalkAddStressValue(mAnimalId));
			}

			// The reply is chosen from the stress value after the change above.
			string text = TalkMessage;

			return new ResponseModel(text, 100);

		}

		/// <summary>
		/// エサをあげる
		/// </summary>
		public void Feed( TimeModel now_time )
	{
		// Stores a new TimeModel built from now_time's fields rather than keeping the caller's
		// instance.
		mHasFeedTime = new TimeModel( now_time.Year, now_time.Season, now_time.Day, now_time.DayOfWeek, now_time.Hour, now_time.Minute );
	}
	/// <summary>
	/// おやつをあげる
	/// </summary>
	public void Snack()
	{
		// Applies only while mHasSnack is false; the flag is set through the HasSnack property.
		if( !mHasSnack )
		{
			AddAffection( mAnimalId == 102 ? 4 : 1 );
			AddStress( -4 );
		}
	}
	/// <summary>
	/// ブラッシングする
	/// </summary>
	public void Brush()
	{
		if( !mIsBrushed )
		{
			AddAffection( 2 );
			AddStress( -4 );
		}
	}

	/// <summary>
	/// 薬を使用する
	/// </summary>
	public void UseMedicine()
	{
		// Works once per day and only on a sick animal. Sickness ends only if stress falls to 49
		// or below, e.g. 95 drops to 45, but 100 drops to 50 and the animal stays sick.
		if( mIsSick && !mIsUseMedicine )
		{
			mIsUseMedicine = true;

			AddAffection( 1 );
			AddStress( -50 );
		}
	}
	/// <summary>
	/// 収穫する
	/// </summary>
	/// <param name="now_time"></param>
	/// <returns>収穫したアイテム、出来ない場合はnull</returns>
	public ItemModel Harvest( TimeModel now_time )
	{
		// The affection gain runs before the return, and AddAffection calls CheckHarvestItem, so
		// the returned item already reflects the new affection and may be a fresh higher-quality
		// instance.
		if( CanHarvest )
		{
			mIsHarvested = true;

			AddAffection( 2 );
			AddStress( -4 );

			mHarvestedTime = new TimeModel( now_time.Year, now_time.Season, now_time.Day, now_time.DayOfWeek, now_time.Hour, now_time.Minute );

			return mHarvestItem;
		}

		return null;
	}
	/// <summary>
	/// 妊娠させる
	/// </summary>
	public void Pregnant( TimeModel now_time )
	{
		if( !CanPregnant )
		{
			return;
		}

		mIsPregnant = true;
		mPregnantTime = new TimeModel( now_time );
		// Resetting the sleep cache makes the next CheckSleepTime call switch to the pregnant
		// sleep pattern.
		mLatestCheckSleepHour = -1;
	}
	/// <summary>
	/// 出産させる
	/// </summary>
	/// <param name="born_animal_id">生まれるアニマルID</param>
	/// <param name="inherited_affection">引き継がれる親愛度</param>
	/// <param name="is_cancel">順延されたかどうか</param>
	public void Confinement( out int born_animal_id, out int inherited_affection, bool is_cancel = false )
	{
		// The outputs keep -1 and 0 when the animal is not pregnant.
		born_animal_id = -1;
		inherited_affection = 0;

		if( !mIsPregnant )
		{
			return;
		}

		mIsPregnant = false;
		mPregnantTime = null;
		mLatestCheckSleepHour = -1;

		born_animal_id = Define.Animal.GetBornAnimalId( mAnimalId );
		// The newborn inherits a third of the parent's affection, rounded up: 10 gives 4.
		inherited_affection = Mathf.CeilToInt( mAffectionDegree / 3f );

		// Restarts the not-talked penalty window from the user's current game time.
		TimeModel now_time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		mNotTalkCountStartTime = new TimeModel( now_time.Year, now_time.Season, now_time.Day, now_time.DayOfWeek, now_time.Hour, now_time.Minute );

		// A cancelled confinement skips the achievement check.
		if( !is_cancel )
		{
			SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckConfinement( born_animal_id );
		}
	}
	/// <summary>
	/// 出産出来るかのチェック
	/// </summary>
	public bool GetCanConfinement( TimeModel now_time )
	{
		// Animal id 114 never passes this check.
		if( mAnimalId == 114 )
		{
			return false;
		}

		// Ready once the minutes since mPregnantTime reach PregnancyDays full days; Pregnant sets
		// mPregnantTime whenever it sets mIsPregnant.
		return
			mIsPregnant && !( mPregnantTime.GetDiffDateMinutes( now_time ) < Master.PregnancyDays * Define.Time.CALC_DAY_MINUTES );
	}
	public ItemModel GetHarvestItem()
	{
		return CanHarvest ? mHarvestItem : null;
	}
	/// <summary>
	/// Clears the once-per-day interaction flags and sleep state; harvest and sickness are handled
	/// by FinishDay and AddStress instead.
	/// </summary>
	public void ResetFlags()
	{
		mIsTalked = false;
		mIsBrushed = false;
		mHasSnack = false;
		mIsSleep = false;
		mIsUseMedicine = false;
	}

	public void EndTakeSick()
	{
		mIsTakeSick = false;
	}

	public void FinishDay( TimeModel now_time )
	{
		// Age is recomputed from calendar years before the early return, so it updates even for a
		// disappeared animal.
		mAge = now_time.Year - mBirthDayTime.Year;

		if( mIsDisappear )
		{
			return;
		}

		// 会話していなかったらペナルティー
		if( mIsTalked )
		{
			// A talk that day restarts the window. Without one, the penalty repeats every day once
			// NOT_TALK_PENALTY_MINUTES have passed since the last talk, but never while pregnant.
			mNotTalkCountStartTime = new TimeModel( now_time.Year, now_time.Season, now_time.Day, now_time.DayOfWeek, now_time.Hour, now_time.Minute );
		}
		else if( mNotTalkCountStartTime.GetDiffDateMinutes(now_time) >= Define.Animal.NOT_TALK_PENALTY_MINUTES && !mIsPregnant )
		{
			AddAffection( mAnimalId == 102
				? -1
				: -1 );

			AddStress( 4 );
		}


		// Non-livestock animals stop here, so feeding, harvest reset and growth only apply to
		// livestock.
		if( !Define.Animal.IsLiveStock( mAnimalId ) )
		{
			return;
		}

		// エサをあげていなかったらペナルティー
		if( !mIsGrazing && ( mHasFeedTime == null || mHasFeedTime.GetDiffDateMinutes( now_time ) >= Define.Time.CALC_DAY_MINUTES ) )
		{
			AddAffection( -5 );
			AddStress( 50 );
		}
		// エサをあげてたらちょっと回復
		else
		{
			AddAffection( 2 );
			AddStress( -4 );

			mHasFeedTime = null;
		}

		// 収穫していたら
		if( mIsHarvested )
		{
			// A HarvestInterval of 0 frees the harvest every day; otherwise the animal waits that
			// many days since mHarvestedTime.
			if( Master.HarvestInterval == 0
				|| mHarvestedTime.GetDiffDateMinutes( now_time ) >= Master.HarvestInterval * Define.Time.CALC_DAY_MINUTES )
			{
				mIsHarvested = false;
			}
		}

		// A GrowthDays of -1 means the animal never grows; this only raises the flag, and GrowUp
		// performs the change.
		if( Master.GrowthDays != -1 && mBirthDayTime.GetDiffDateMinutes( now_time ) >= Master.GrowthDays * Define.Time.CALC_DAY_MINUTES )
		{
			mIsGrowUp = true;
		}
	}

	public void AddAffection( int value )
	{
		// Clamped to 0..MAX_AFFECTION_DEGREE, then the harvest item is refreshed because its
		// quality and special status depend on affection.
		mAffectionDegree = Mathf.Min( Define.Animal.MAX_AFFECTION_DEGREE, Mathf.Max( 0, mAffectionDegree + value ) );

		CheckHarvestItem();
	}
	public void AddStress( int value )
	{
		// Stress is ignored when disabled, and increases are ignored during pregnancy; decreases
		// still apply.
		if( !mIsEnableStress || mIsPregnant && value > 0 )
		{
			return;
		}

		// Clamped to 0..500; reaching 500 marks death and skips the sickness update.
		mStressValue = Mathf.Min( 500, Mathf.Max( 0, mStressValue + value ) );

		if( mStressValue >= 500 )
		{
			mIsDead = true;

			return;
		}
		else
		{
			mIsDead = false;
		}

		// Sickness starts at 60 and ends only at 49 or below, so stress from 50 to 59 keeps the
		// current state. Becoming sick resets the sick and grazing counters.
		if( mIsSick )
		{
			if( mStressValue <= 49 )
			{
				mIsSick = false;
				mIsTakeSick = false;
			}
		}
		else if( mStressValue >= 60 )
		{
			mIsSick = true;
			mIsTakeSick = true;
			mSickCount = 0;
			mGrazingCount = 0;
		}
	}

	public void StepGrazingCount( int hour, int minute, bool is_rainy )
	{
		if( !mIsGrazing )
		{
			return;
		}

		// Every sixth step applies one batch of grazing changes, computed from the window start
		// time, the weather and the livestock type, then starts a new window.
		++mGrazingCount;

		if( mGrazingCount == 6 )
		{
			mGrazingCount = 0;

			int add_affection, add_stress;
			Define.Animal.GetGrazingAddValue( mGrazingCountStartTime, is_rainy, Define.Animal.IsLiveStock( mAnimalId ), out add_affection, out add_stress );

			AddAffection( add_affection );
			AddStress( add_stress );

			mGrazingCountStartTime = new TimeModel( hour, minute );
		}
	}

	public void GrazingWhenDisaster()
	{
		if( !mIsGrazing )
		{
			return;
		}

		// Only grazing animals are hit, and the counter restarts so the next batch needs six new
		// steps.
		mGrazingCount = 0;

		AddAffection( -20 );
		AddStress( 20 );
	}

	public void StepSickCount()
	{
		if( !mIsSick )
		{
			return;
		}

		// Every sixth step while sick adds 1 stress.
		++mSickCount;

		if( mSickCount == 6 )
		{
			mSickCount = 0;

			AddAffection( 0 );
			AddStress( 1 );
		}
	}

	public void SetCurrentMapId( int map_id, int hour, int minute )
	{
		mCurrentMapId = map_id;

		// If the map is unknown, the id is still stored but grazing stays unchanged.
		MapMasterModel map_master = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.GetMap( map_id );
		if( map_master == null )
		{
			return;
		}
		SetGrazing( map_master.IsOutdoor, hour, minute );
	}

	public void GrowUp()
	{
		// -1 means no grown form exists; then nothing changes, including mIsGrowUp.
		int animal_id = Define.Animal.GetGrowUpAnimalId( mAnimalId );
		if( animal_id != -1 )
		{
			mAnimalId = animal_id;
			mIsGrowUp = false;

			// Master and harvest item are refreshed for the new id.
			mMaster = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal( animal_id );
			CheckHarvestItem();
		}
	}

	public void SetBarnHookId( int hook_id )
	{
		mBarnHookId = hook_id;
	}
	public void SetPregnantHookId( int hook_id )
	{
		mPregnantHookId = hook_id;
	}

	public bool CheckSleepTime( int hour )
	{
		// The result is cached per hour, so repeated calls in the same hour return the stored
		// flag.
		if( hour == mLatestCheckSleepHour )
		{
			return mIsSleep;
		}
		mLatestCheckSleepHour = hour;

		// 22:00-5:00までは絶対寝てる
		if( TimeUtility.IsHourWithinRange( hour, 22, 5 ) )
		{
			mIsSleep = true;
		}
		else if( mIsPregnant )
		{
			// 朝5:00は起きる
			if( hour == Define.Time.MORNING )
			{
				mIsSleep = false;
			}
			else if( hour % 3 == 0 )
			{
				mLatestCheckSleepHour = hour;
				mIsSleep = ( hour / 3 ) % 2 == 1;// 3時間刻みで起きたり寝たり
			}
		}
		else
		{
			// A non-pregnant animal is awake outside the night range.
			mIsSleep = false;
		}

		return mIsSleep;
	}

	public void IncreaseVictoryCount()
	{
		++mVictoryCount;
	}

	private void SetGrazing( bool is_grazing, int hour, int minute )
	{
		// Animals with grazing disabled ignore map changes. Entering an outdoor map restarts the
		// grazing window and counter.
		if( !mIsEnableGrazing )
		{
			return;
		}

		mIsGrazing = is_grazing;
		if( mIsGrazing )
		{
			mGrazingCountStartTime = new TimeModel( hour, minute );
			mGrazingCount = 0;
		}
	}

	private void CheckHarvestItem()
	{
		// Animals without a harvest item keep mHarvestItem as it is.
		if( Master.HarvestItemId == -1 )
		{
			return;
		}

		int item_id = Master.HarvestItemId;
		if( Master.SpecialHarvestItemId != -1 && IsSpecialHarvest )
		{
			item_id = Master.SpecialHarvestItemId;
		}
		// Quality is half the affection rate, rounded up: rate 5 gives 3.
		int quality = Mathf.CeilToInt( AffectionDegreeRate / 2f );

		// A new item is created only when the id or quality changes; otherwise the same instance
		// is kept.
		if( mHarvestItem == null || mHarvestItem.Id != item_id || mHarvestItem.Quality != quality )
		{
			mHarvestItem = new ItemModel( item_id, quality, 1, -1 );
		}
	}

	private string TalkMessage
	{
		get
		{
			string message = string.Empty;

			// Text is chosen by stress band (below 50, 50 to 59, 60 to 499); at 500 the message
			// stays empty. The nickname fills the format placeholder.
			if( mStressValue < 50 )
			{
				message = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0019 );
			}
			else if( mStressValue < 60 )
			{
				message = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0020 );
			}
			else if( mStressValue < 500 )
			{
				message = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0021 );
			}

			return string.Format( message, mNickName );
		}
	}
}
