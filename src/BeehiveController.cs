/*
 * Tracks one beehive's BeehiveModel and keeps a single attached effect in step with it: a BeeIn
 * effect while the bees gather, and a HoneyIn effect once honey is ready. StartBeekeeping stamps
 * the user's current time and a full honey count. CanCollectHoney compares the elapsed minutes
 * against an interval. CollectHoney spends one honey and restarts the timer until the count
 * reaches zero. Each effect swap calls RemoveEffect first, and mEffectController is assigned only
 * inside the EffectFactory callbacks, so the hive tracks one effect parented under its transform.
 */
using UnityEngine;


/// <summary>
/// 養蜂箱コントローラー
/// </summary>
public class BeehiveController : MonoBehaviour
{
	EffectController mEffectController;

	BeehiveModel mBeehiveModel;

	/// <summary>
	/// データモデルのゲッター
	/// </summary>
	public BeehiveModel BeehiveModel
	{
		get { return mBeehiveModel; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// Only clears the references; SetupCondition or StartBeekeeping must bind a model before
		// the hive reports bees or honey.
		mEffectController = null;
		mBeehiveModel = null;
	}

	/// <summary>
	/// 養蜂箱の状態を設定
	/// </summary>
	public void SetupCondition(BeehiveModel beehive_model)
	{
		SetupBeehive(beehive_model);
	}

	/// <summary>
	/// 養蜂箱を設置する
	/// </summary>
	/// <param name="beehive_model">BeehiveModel</param>
	public void StartBeekeeping( BeehiveModel beehive_model )
	{
		// 多重設置防止
		if ( IsBeeSet() )
		{// 設置中は処理をスルー
			return;
		}

		mBeehiveModel = beehive_model;
		// A non-default start time is what IsBeeSet treats as bees being placed, so this
		// assignment is what blocks a second placement.
		mBeehiveModel.StartBeekeepingTime = new TimeModel( SingletonMonoBehaviour<UserManager>.Instance.User.Time );	// 現在の時間を設定
		// Starting at the full count makes CanCollectHoney use BEEKEEPING_INTERVAL_FIRST for the
		// first wait.
		mBeehiveModel.HoneyCount = Define.Furniture.COLLECTABLE_HONEY_COUNT;

		// 手に持っているアイテムを減らす
		if ( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand( 1 ) )
		{
		}

		RemoveEffect();	// 既存のエフェクトを破棄しておく
		// 蜜集め開始エフェクトを再生
		SingletonMonoBehaviour<EffectFactory>.Instance.Create( (int)Define.Effect.Id.BeeIn,
			( EffectController effect )=>
			{
				mEffectController = effect;
				mEffectController.transform.SetParent( this.transform, false );
			} );
	}

	/// <summary>
	/// 養蜂箱から蜜を回収する
	/// </summary>
	public void CollectHoney()
	{
		if ( !CanCollectHoney() )
		{// 蜜が溜まっていない
			return;
		}

		RemoveEffect();	// 既存のエフェクトを破棄しておく

		// 蜜の数を減らす
		--mBeehiveModel.HoneyCount;

		// Example: from the full count, the first collect leaves COLLECTABLE_HONEY_COUNT - 1 and
		// restarts the timer, so the next wait uses BEEKEEPING_INTERVAL_SECOND; the collect that
		// reaches 0 takes the else branch.
		if ( mBeehiveModel.HoneyCount > 0 )
		{// 蜜が残っている場合は採蜜時間をリセット
			mBeehiveModel.StartBeekeepingTime = new TimeModel( SingletonMonoBehaviour<UserManager>.Instance.User.Time );	// 現在の時間を設定
			// 蜜集め開始エフェクトを再生
			SingletonMonoBehaviour<EffectFactory>.Instance.Create( (int)Define.Effect.Id.BeeIn,
				( EffectController effect )=>
				{
					mEffectController = effect;
					mEffectController.transform.SetParent( this.transform, false );
				} );
		}
		else
		{// 蜜がない状態なので、初期化しておく
			// A default TimeModel makes IsBeeSet return false, so the hive can be stocked again
			// through StartBeekeeping.
			mBeehiveModel.StartBeekeepingTime = new TimeModel();
			mBeehiveModel.HoneyCount = 0;
		}
	}

	/// <summary>
	/// ハチが配置されているかどうか
	/// </summary>
	public bool IsBeeSet()
	{
		if ( mBeehiveModel == null )
		{
			return false;
		}

		TimeModel start_time = mBeehiveModel.StartBeekeepingTime;

		if ( start_time == null )
		{
			return false;
		}
		
		// 蜂が設置されていない場合は値が初期化されている
		return !start_time.IsDefault();
	}

	/// <summary>
	/// 蜜集めモード変更処理
	/// </summary>
	/// <returns>蜜集めモードの変更処理に成功したかどうか</returns>
	public bool TryChangeCollectHoneyMode()
	{
		// どうやっても蜜集めモードに変えられない場合は終了
		if ( !CanCollectHoney() )
		{
			return false;
		}

		// モードは一方通行にする
		if ( mEffectController != null )
		{
			// Only a tracked BeeIn effect is swapped for HoneyIn; with HoneyIn already showing or
			// no effect tracked, the method returns false and changes nothing.
			if ( mEffectController.Id == (int)Define.Effect.Id.BeeIn )
			{
				RemoveEffect();	// 既存のエフェクトを破棄しておく
				// 蜜集めモードにするエフェクトを再生
				SingletonMonoBehaviour<EffectFactory>.Instance.Create( (int)Define.Effect.Id.HoneyIn,
					( EffectController effect ) =>
					{
						mEffectController = effect;
						mEffectController.transform.SetParent( this.transform, false );
					} );
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 蜜を集められるかどうか
	/// </summary>
	public bool CanCollectHoney()
	{
		if ( !IsBeeSet() )
		{// ハチが設置されていない場合
			return false;
		}

		int diff_time = mBeehiveModel.StartBeekeepingTime.GetDiffDateTimeMinutes( SingletonMonoBehaviour<UserManager>.Instance.User.Time );
		// The first harvest after StartBeekeeping waits BEEKEEPING_INTERVAL_FIRST minutes; once
		// HoneyCount is below the full count, every later harvest waits
		// BEEKEEPING_INTERVAL_SECOND.
		int max_time = mBeehiveModel.HoneyCount == Define.Furniture.COLLECTABLE_HONEY_COUNT ? Define.Furniture.BEEKEEPING_INTERVAL_FIRST : Define.Furniture.BEEKEEPING_INTERVAL_SECOND;

		if ( diff_time >= max_time )
		{// 蜜集めが終わった場合
			return true;
		}

		return false;
	}

	/// <summary>
	/// 各状態にあったエフェクトを再生する
	/// </summary>
	/// <param name="beehive_model"></param>
	private void SetupBeehive( BeehiveModel beehive_model )
	{
		// The model is stored even when no bees are set; in that case the method returns before
		// touching any existing effect.
		mBeehiveModel = beehive_model;

		if ( !IsBeeSet() )
		{
			return;
		}

		RemoveEffect();	// 既存のエフェクトを破棄しておく
		
		// Picks the effect from the saved state, so a hive whose timer ran out while the scene was
		// not shown comes up with HoneyIn directly.
		if ( CanCollectHoney() )
		{
			SingletonMonoBehaviour<EffectFactory>.Instance.Create(
				(int)Define.Effect.Id.HoneyIn,
				(EffectController effect_controller) =>
					{
						mEffectController = effect_controller;
						mEffectController.transform.SetParent(this.transform, false);
					}
				);
		}
		else
		{
			SingletonMonoBehaviour<EffectFactory>.Instance.Create(
				(int)Define.Effect.Id.BeeIn,
				(EffectController effect_controller) =>
					{
						mEffectController = effect_controller;
						mEffectController.transform.SetParent(this.transform, false);
					}
				);
		}
	}

	/// <summary>
	/// エフェクトを削除する
	/// </summary>
	public void RemoveEffect()
	{
		// Destroys the effect's GameObject and drops the reference, so a repeated call does
		// nothing.
		if ( mEffectController != null )
		{
			GameObject.Destroy( mEffectController.gameObject );
			mEffectController = null;
		}
	}
}
