/*
 * Loads cooking tool rows from a binary TextAsset into a static dictionary keyed by tool ID and
 * serves lookups from it. Setup parses each row as five length-prefixed int fields, stores it,
 * then sets Length and the ready flag. GetData is valid only after Setup. Clear must run before a
 * second Setup can reload.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System;

/*****************************************************************************************
*  @file      Cooking_Tool_Data.cs
*  @brief     調理道具データ.
*  @date      2017/10/09 Mon
*  ※注意！！! 自動生成ファイルなので書き換え禁止です！
******************************************************************************************/

public static class CCookingToolData
{
	/// <summary>
	/// Setup reads these five fields in this order, so the data file's columns must follow the same
	/// order.
	/// </summary>
	public struct SCookingToolData
	{	
		public int mId;							//!< 調理器具ID
		public int mNameId;						//!< 名称テキストID
		public int mDescriptionId;				//!< 説明文テキストID
		public int mAnchorId;					//!< アンカーID
		public int mSoundId;					//!< 再生するSEのID
	};

	/// <summary>
	/// This is null until Setup runs and after Clear; Setup's guard depends on that null.
	/// </summary>
	public static Dictionary<int, SCookingToolData> mCookingToolDataStructDic;
	private static bool mIsSetupEnd = false;

    public static int Length { get; private set; }

	/**
	 * @brief	ID指定して、一つ分のデータ読み込み
	 */
	public static SCookingToolData GetData( int id )
	{
		SCookingToolData data = new SCookingToolData();
		// A miss leaves data as a zeroed struct, so an unknown ID returns mId 0 with all IDs 0.
		// Before Setup, the null dictionary makes this call throw.
		if( !mCookingToolDataStructDic.TryGetValue( id, out data))
		{
            Debug.LogError( "Error: ID[" + id + "] not exist!");
            // Debug.Break pauses the editor only after the error has been logged, and the zeroed
            // value is still returned.
            Debug.Break();
		}
		return data;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	public static void Clear()
	{
		mIsSetupEnd = false;
		// Requires a loaded dictionary; calling this before Setup or after a previous Clear throws
		// on null.
		mCookingToolDataStructDic.Clear();
		mCookingToolDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// Returns false for a null or destroyed asset, or when data is already loaded, without
		// changing what is stored.
		if( !textAsset || null != mCookingToolDataStructDic )
		{
			return false;
		}

		mCookingToolDataStructDic = new Dictionary<int,SCookingToolData>();

		using( MemoryStream tMemoryStream = new MemoryStream( textAsset.bytes ) )
		using ( BinaryReader tBinaryReader = new BinaryReader( tMemoryStream ) )
		{
			byte[] mReadByte = null;
			int readByteSize = -1;

			try
			{
				// The loop stops only through the EndOfStreamException raised when ReadInt16 finds
				// no bytes left.
				while( true )
				{
					SCookingToolData data = new SCookingToolData();
				
					data = new SCookingToolData();

					
					
							
					// Each field is a 16-bit length plus that many bytes; Getint needs at least
					// four of them.
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mNameId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mDescriptionId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mAnchorId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mSoundId = Getint( mReadByte );

					// A duplicate mId makes Add throw, and that exception escapes Setup with the
					// flag still false.
					mCookingToolDataStructDic.Add( data.mId, data );
				}
			}
			catch( EndOfStreamException )
			{
			}
		}

		Length = mCookingToolDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	/// <summary>
	/// Takes the first four bytes as an int in native byte order.
	/// </summary>
	private static int Getint( byte[] readByte )
	{
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static string Getstring( byte[] readByte )
	{
		string str = System.Text.Encoding.UTF8.GetString( readByte );
		// A lone NUL decodes to "\0" and is mapped to null.
		return str == "\0" ? null : str;
	}

	private static float Getfloat( byte[] readByte )
	{
		return BitConverter.ToSingle( readByte, 0 );
	}

	private static double Getdouble( byte[] readByte )
	{
		return BitConverter.ToDouble( readByte, 0 );
	}

	private static short Getshort( byte[] readByte )
	{
		return BitConverter.ToInt16( readByte, 0 );
	}

	private static ushort Getushort( byte[] readByte )
	{
		return BitConverter.ToUInt16( readByte, 0 );
	}

	private static int Getenum( byte[] readByte )
	{
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static int Getbit( byte[] readByte )
	{
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static bool Getbool( byte[] readByte )
	{
		return BitConverter.ToBoolean( readByte, 0 );
	}

}
