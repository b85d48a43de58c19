/*
 * Stores a cooking tool's id and a proficiency that starts at 1 and is capped at MAX_PROFICIENCY,
 * reporting it as a rate scaled by RATE_VALUE. The tool master is fetched lazily for the name and
 * description.
 */
using System;
using UnityEngine;


/// <summary>
/// 
/// 調理器具モデル
/// 
/// </summary>
[Serializable]
public class CookingToolModel : INullableModel
{
	private const int MAX_PROFICIENCY = 200; 	//!< 都合で200を使用
	/// <summary>
	/// Both operands are integers, so the quotient is truncated before it is converted to float.
	/// </summary>
	static private readonly float RATE_VALUE =  MAX_PROFICIENCY / Define.Item.MAX_QUALITY;

	[SerializeField]
	private int mId = -1;

	[SerializeField]
	private int mProficiency = 1;

	private CookingToolMasterModel mMaster;

	public CookingToolModel( int id )
	{
		mId = id;
	}

	public int Id { get { return mId; } }
	public CookingToolMasterModel Master
	{
		get
		{
			if( mMaster == null )
			{
				mMaster = SingletonMonoBehaviour<MasterManager>.Instance.CookingToolMaster.GetCookingToolData( mId );
			}

			return mMaster;
		}
	}

	public string Name { get { return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Master.NameId ); } }
	public string Description { get { return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Master.DescriptionId ); } }

	/// <summary>
	/// Rounds up, so any proficiency above a multiple of RATE_VALUE moves to the next rate.
	/// </summary>
	public int ProficiencyRate { get { return Mathf.CeilToInt( mProficiency / RATE_VALUE ); } }

	public bool IsNull()
	{
		return Id <= 0;
	}

	public void CleanupNullModel()
	{
	}

	//!< 熟練度を上げる
	public void AddProficiency( int value )
	{
		// Once at the cap, every change is ignored, including negative ones.
		if( mProficiency == MAX_PROFICIENCY )
		{
			return;
		}

		int current_proficiency = mProficiency + value;
		// A change that would go below zero is dropped entirely rather than clamped, while one
		// that passes the cap is clamped to it.
		if( current_proficiency < 0 )
		{
			return;
		}
		if( current_proficiency > MAX_PROFICIENCY )
		{
			current_proficiency = MAX_PROFICIENCY;
		}

		mProficiency = current_proficiency;
	}
}
