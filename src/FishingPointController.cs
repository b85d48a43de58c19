/*
 * Fishing spot that offers a fishing command and a ground bait command, and owns the spot's ground
 * bait state and one fish silhouette effect. GetLevel turns the stored bait level into the fishing
 * level. It expires bait that has run past its duration and sends the reset to the farm data.
 * ShowFishSilhouette and HideFishSilhouette manage the silhouette effect. Update times it so that
 * a run-away effect never plays within three seconds of the silhouette appearing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// 釣りポイントコントローラー
/// </summary>
[RequireComponent( typeof( Collider ) )]
public class FishingPointController : CustomActionPointController
{
	[SerializeField]
	int mId;

	[SerializeField]
	int mFishingPointId;

	GroundBaitModel mGroundBaitModel;
	EffectController mFishSilhouetteEffect = null;
	int mFishSilhouetteEffectId = -1;

	float mTime = 0f;
	bool mIsRunAwayFish = false;

	/// <summary>
	/// 釣り場IDのゲッター
	/// </summary>
	public int FishingPointId
	{
		get { return mFishingPointId; }
	}

	/// <summary>
	/// 初期化済みメソッド
	/// </summary>
	void Awake()
	{
		// mCustomActions pairs with mCommands by index: fishing has no custom action, and ground
		// bait plays the Seed00 player action.
		mCommands = new ICommand[]
			{
				new FishingCommand( this ),
				new GroundBaitCommand( this ),
			};

		mCustomActions = new ICustomAction[][]
			{
				null,
				new ICustomAction[]
				{
					new CustomActionPlayerAction( Define.Action.Id.Seed00,true ),
				},
			};

		// Falls back to a fresh GroundBaitModel for mId when the farm holds none, so GetLevel and
		// GroundBait have a model to work on.
		mGroundBaitModel = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetFishingPointGroundBait(mId);

		if ( mGroundBaitModel == null )
		{
			mGroundBaitModel = new GroundBaitModel( mId );
		}
	}

	void Update()
	{
		if ( mFishSilhouetteEffect == null )
		{
			return;
		}

		// The timer only advances while a silhouette effect exists, and it is reset to 0 when a
		// new silhouette is created.
		mTime += Time.deltaTime;

		// 魚が遠ざかる状態
		if ( mIsRunAwayFish && mTime >= 3f )
		{// 3秒経ったら遠ざかるエフェクトを再生
			HideFishSilhouette( true );
		}
	}

	/// <summary>
	/// 釣り場のレベルを取得
	/// </summary>
	public int GetLevel()
	{
		TimeModel now_time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		UsingGadgetModel using_gadget = SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget( Define.Item.ID_GOODLUCK_MOON );

		// ギャッジット効果:特殊竿使用中であれば、最大レベルで釣りが行われる
		if ( using_gadget != null )
		{
			// Returns before the bait check, so expired bait is not reset while the gadget is in
			// use.
			return 4;
		}

		// 集魚剤の効果時間チェック
		if ( mGroundBaitModel.LevelUpTime != null
			 && mGroundBaitModel.LevelUpTime.GetDiffDateTimeMinutes( now_time ) >= Define.Fishing.GROUND_BAIT_DURATION )
		{// 経過時間分戻す
			mGroundBaitModel.ResetLevel();
			// サーバーに送信
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UpdateFishingPointGroundBait( mGroundBaitModel );
		}

		return ( mGroundBaitModel.Level );
	}

	/// <summary>
	/// 集魚剤使用
	/// </summary>
	public void GroundBait( int item_id )
	{
		int level = Define.Fishing.GetGroundBaitLevel( item_id );
		mGroundBaitModel.SetLevel( level, SingletonMonoBehaviour<UserManager>.Instance.User.Time );
		// サーバーに送信
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UpdateFishingPointGroundBait( mGroundBaitModel );
	}

	public void ShowFishSilhouette( int silhouette_id, Vector3 pos, Action callback = null )
	{
		if 
			( mFishSilhouetteEffect != null )
		{
			mFishSilhouetteEffect.Remove();
			mFishSilhouetteEffect = null;
		}

		if ( silhouette_id != -1 )
		{
			// A -1 from either the silhouette id or its effect mapping means no silhouette is
			// shown, and the callback then runs at once.
			mFishSilhouetteEffectId = Define.Fishing.GetFishSilhouetteEffectId( silhouette_id );

			if ( mFishSilhouetteEffectId != -1 )
			{
				SingletonMonoBehaviour<EffectFactory>.Instance.Create(
					mFishSilhouetteEffectId,
					( EffectController effect ) =>
					{
						mTime = 0f;
						mFishSilhouetteEffect = effect;

						if ( effect != null )
						{
							effect.SetPosition( pos );
							effect.Play( true );
						}
							
						if ( callback != null )
						{
							callback();
						}
					} );

				return;
			}
		}

		if ( callback != null )
		{
			callback();
		}
	}

	/// <summary>
	/// シルエット非表示
	/// </summary>
	public void HideFishSilhouette( bool is_run_away )
	{
		if ( mFishSilhouetteEffect == null )
		{
			return;
		}

		// 遠ざかるモーション
		if ( is_run_away && mFishSilhouetteEffectId != -1 )
		{
			// 出現してから3秒以内に消す要求が来たらフラグだけ立てておき、
			// 3秒経った時点でエフェクトを再生する
			if ( mTime < 3f )
			{
				// Update calls HideFishSilhouette(true) again once mTime reaches 3 seconds; until
				// then the silhouette stays visible.
				mIsRunAwayFish = true;
				return;
			}

			Vector3 effect_pos = mFishSilhouetteEffect.transform.position;
			// The run-away effect id is the silhouette effect id plus one, and it is played where
			// the silhouette stood.
			SingletonMonoBehaviour<EffectFactory>.Instance.Create(
				mFishSilhouetteEffectId + 1,
				( EffectController effect ) =>
				{
					if ( effect != null )
					{
						effect.SetPosition( effect_pos );
						effect.Play( true );
					}
				} );

			mIsRunAwayFish = false;
		}

		if ( mFishSilhouetteEffect != null )
		{
			mFishSilhouetteEffect.Remove();
			mFishSilhouetteEffect = null;
		}
	}

	/// <summary>
	/// セットグランドベイト
	/// </summary>
	public void SetGroundBait( int id )
	{
		// Reloads the bait state for mId from the farm data and creates a new model when none
		// exists.
		mGroundBaitModel = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetFishingPointGroundBait( mId );

		if ( mGroundBaitModel == null )
		{
			mGroundBaitModel = new GroundBaitModel( mId );
		}
	}
	
	/// <summary>
	/// セットフィッシングポイントID
	/// 怪しいの魚用。
	/// </summary>
	public void SetFishingPointId( int id )
	{
		// Changes only the id exposed by FishingPointId; mId, which keys the bait data, keeps its
		// serialized value.
		mFishingPointId = id;
	}
}
