/*
 * Abstract base for characters: stores id, position and rotation, resolves the character master
 * lazily from MasterManager and reads the display name through it. IsNull treats any id of zero or
 * below as empty; subclasses may override it and CleanupNullModel.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// キャラクターモデル
/// 
/// </summary>
[Serializable]
public abstract class CharacterModel : Subject, INullableModel
{
	[SerializeField]
	private int mId;

	[SerializeField]
	private Vector3 mPosition;

	[SerializeField]
	private Quaternion mRotation;
	
	/// <summary>
	/// Not serialized; fetched again from mId on first use.
	/// </summary>
	private CharacterMasterModel mMaster;

	public CharacterModel( int id )
	{
		mId = id;
	}


	public int Id { get { return mId; } }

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

	public string Name
	{
		get { return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Master.NameId ); }
	}

	public CharacterMasterModel Master
	{
		get
		{
			if( mMaster == null )
			{
				mMaster = SingletonMonoBehaviour<MasterManager>.Instance.CharacterMaster.GetCharacter( mId );
			}

			return mMaster;
		}
	}



	public virtual bool IsNull()
	{
		return Id <= 0;
	}

	public virtual void CleanupNullModel()
	{
	}
}
