/*
 * Tracks a character's current and maximum stamina, serialized by Unity. Consume and Recover move
 * Now within a clamp whose floor depends on the consumption flag, and the recovery methods also
 * refresh a cached tired-state index. TryGetTiredActionValue compares that cache with the current
 * state and reports one action and log text per change. The empty state is a separate flag that
 * only RecoverFully clears.
 */
using System;
using UnityEngine;

[Serializable]
public class StaminaModel : INullableModel
{
	[SerializeField]
	private int mNow;
	[SerializeField]
	private int mMax;
	[SerializeField]
	private bool mIsEmpty;

	[SerializeField]
	private bool mCanConsume = true;
	[SerializeField]
	private int mTiredStateIndex = -1;

	public int Now { get { return this.mNow; } }
	public int Max { get { return this.mMax; } }
	/// <summary>
	/// Empty() can set the flag while Now stays above zero, so both conditions are checked.
	/// </summary>
	public bool IsEmpty { get { return this.mIsEmpty || this.mNow == 0; } }
	public bool IsLow { get { return this.mNow < this.mMax * Define.Character.Stamina.TIREDNESS_RATE; } }
	public bool IsFull { get { return this.mNow == this.mMax; } }

	public bool CanConsume { get { return this.mCanConsume; } }

	public StaminaModel()
	{
		this.mNow = this.mMax = Define.Character.Stamina.DEFAULT_MAX;
	}

	public bool IsNull()
	{
		return false;
	}

	public void CleanupNullModel(){
	}

	/// <summary>
	///	最大値増加 
	/// </summary>
	/// <param name="value">増加量</param>
	public void RaiseMax( int value )
	{
		// Now is not raised along with the maximum, so IsFull becomes false until stamina is
		// recovered.
		this.mMax	+= value;
	}
	
	/// <summary>
	/// スタミナ消費
	/// </summary>
	/// <param name="value">消費量</param>
	public void Consume( int value )
	{
		// With consumption disabled, the floor is the current value, so nothing is taken: Now 30
		// minus 10 gives 20, which is clamped back to 30.
		int now_min		= this.CanConsume ? 0 : this.mNow;
		this.mNow			-= value;
		this.mNow			= Mathf.Clamp( this.mNow, now_min, this.mMax );
	}
	
	/// <summary>
	///	強制的にスタミナ切れ状態にする
	/// </summary>
	public void Empty()
	{
		this.mIsEmpty	= true;
	}

	/// <summary>
	/// スタミナ回復
	/// </summary>
	/// <param name="value">回復量</param>
	public void Recover( int value )
	{
		int now_min		= this.CanConsume ? 0 : this.mNow;
		this.mNow			+= value;
		this.mNow			= Mathf.Clamp( this.mNow, now_min, this.mMax );

		// Caching the index here means a later TryGetTiredActionValue reports no change for this
		// recovery.
		this.mTiredStateIndex	= this.GetTiredStateIndex();
	}

	/// <summary>
	///	全回復
	/// </summary>
	public void RecoverFully()
	{
		this.mIsEmpty	= false;
		this.mNow				= this.mMax;

		this.mTiredStateIndex	= this.GetTiredStateIndex();
	}

	/// <summary>
	///	睡眠によるスタミナ回復
	/// </summary>
	public void RecoverWithSleep( int hour, int minute )
	{
		int time	= TimeUtility.ConvertTimeToElapsedMinutes( hour, minute );
		if( time < TimeUtility.ConvertTimeToElapsedMinutes( Define.Time.LATE_NIGHT, 0 ) )
		{
			this.RecoverFully();
		}
		else if( time < TimeUtility.ConvertTimeToElapsedMinutes( Define.Time.MIDNIGHT, 0 ) )
		{
			// Partial recovery is truncated to an int and does not clear the empty flag; for
			// example, Max 100 with a rate of 0.5 restores 50.
			this.Recover( (int)( this.mMax * Define.Character.Stamina.RecoveryRate.LATE_NIGHT ) );
		}
		else if( time < TimeUtility.ConvertTimeToElapsedMinutes( Define.Time.DAWN, 0 ) )
		{
			this.Recover( (int)( this.mMax * Define.Character.Stamina.RecoveryRate.MIDNIGHT ) );
		}
		else
		{
			this.Recover( (int)( this.mMax * Define.Character.Stamina.RecoveryRate.DAWN ) );
		}
	}

	/// <summary>
	/// 疲労状態の情報を返す
	/// </summary>
	/// <returns></returns>
	public bool TryGetTiredActionValue( out Define.Action.Id action_id, out int log_text_id )
	{
		action_id	= Define.Action.Id.None;
		log_text_id	= -1;
		int new_tired_state	= this.GetTiredStateIndex();
		if( new_tired_state == mTiredStateIndex )
		{
			return false;
		}
		else
		{
			this.mTiredStateIndex	= new_tired_state;
			action_id							= Define.Character.Player.TIRED_ACTIONS[ this.mTiredStateIndex ];
			log_text_id						= Define.Character.Player.TIRED_LOG_TEXT_IDS[ this.mTiredStateIndex ];
			return true;
		}
	}

	/// <summary>
	///	限界以上のスタミナを使う行動は全部消費
	/// </summary>
	public void EnableConsumption()
	{
		this.mCanConsume	= true;
	}

	/// <summary>
	///	限界以上のスタミナを使う行動は出来なくする 
	/// </summary>
	public void DisbleConsumption()
	{
		this.mCanConsume	= false;
	}

	/// <summary>
	/// 疲労値に応じて、プレイヤー状態定義からindexを返す
	/// </summary>
	/// <returns></returns>
	private int GetTiredStateIndex()
	{
		// Returns one less than the position of the first threshold that Now exceeds. With
		// thresholds 50, 20, 0 and Now 30, the loop stops at 1 and returns 0. Now 60 returns -1,
		// and Now at or below every value returns the last index.
		int i	= 0;
		for( ; i < Define.Character.Player.TIRED_STAMINA_VALUES.Length; i++ )
		{
			if( this.mNow > Define.Character.Player.TIRED_STAMINA_VALUES[i] )
			{
				break;
			}
		}
		return i - 1;
	}
}
