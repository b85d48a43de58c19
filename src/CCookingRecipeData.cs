/*
 * Loads cooking recipe rows from a binary TextAsset into a static dictionary keyed by recipe ID
 * and answers lookups by ID. Setup must run once before GetData. It reads each row as a run of
 * length-prefixed fields in a fixed order, stores the finished rows, records the count in Length
 * and raises the setup flag. Clear drops the dictionary and the flag so that a later Setup can
 * load again. The private converters turn one field's raw bytes into a value, and Setup uses
 * Getint for every column.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System;

/*****************************************************************************************
*  @file      Cooking_Regular_Data.cs
*  @brief     料理レギュラーデータ.
*  @date      2017/10/09 Mon
*  ※注意！！! 自動生成ファイルなので書き換え禁止です！
******************************************************************************************/

public static class CCookingRecipeData
{
	/// <summary>
	/// Setup fills these thirteen fields in exactly this order, each from its own length-prefixed
	/// chunk, so the binary file must hold its columns in the same order. An all-zero value of this
	/// struct is also what GetData hands back for an unknown ID.
	/// </summary>
	public struct SCookingRecipeData
	{	
		public int mId;							//!< レシピID
		public int mItemId;						//!< アイテムID（料理アイテムのIDが入る）
		public int mCookingToolId;				//!< 調理器具ID
		public int mMaterialItemId1;			//!< アイテムID（料理工程１）
		public int mMaterialItemFoodGroup1;		//!< 食材グループID（料理工程１）
		public int mMaterialItemId2;			//!< アイテムID（料理工程２）
		public int mMaterialItemFoodGroup2;		//!< 食材グループID（料理工程２）
		public int mMaterialItemId3;			//!< アイテムID（料理工程３）
		public int mMaterialItemFoodGroup3;		//!< 食材グループID（料理工程３）
		public int mMaterialItemId4;			//!< アイテムID（料理工程４）
		public int mMaterialItemFoodGroup4;		//!< 食材グループID（料理工程４）
		public int mMaterialItemId5;			//!< アイテムID（料理工程５）
		public int mMaterialItemFoodGroup5;		//!< 食材グループID（料理工程５）
	};

	/// <summary>
	/// This is null until Setup runs and null again after Clear, and Setup treats that null as its
	/// "not loaded yet" test.
	/// </summary>
	public static Dictionary<int, SCookingRecipeData> mCookingRecipeDataStructDic;
	private static bool mIsSetupEnd = false;

    /// <summary>
    /// Length is assigned only when Setup reaches its end; Clear does not reset it, so it keeps the
    /// last loaded count.
    /// </summary>
    public static int Length { get; private set; }

	/**
	 * @brief	ID指定して、一つ分のデータ読み込み
	 */
	public static SCookingRecipeData GetData( int id )
	{
		// TryGetValue overwrites this with the stored row, or with a zeroed struct on a miss, so
		// an unknown ID yields mId 0 and every other field 0. Called before Setup or after Clear,
		// the lookup throws NullReferenceException on the null dictionary.
		SCookingRecipeData data = new SCookingRecipeData();
		if( !mCookingRecipeDataStructDic.TryGetValue( id, out data))
		{
            Debug.LogError( "Error: ID[" + id + "] not exist!");
            // Debug.Break pauses the editor after the log, and the zeroed row is still returned to
            // the caller.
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
		// This assumes Setup has created the dictionary; calling Clear before Setup, or twice in a
		// row, throws on the null field.
		mCookingRecipeDataStructDic.Clear();
		// Nulling the field is what lets the guard in Setup pass again for a reload.
		mCookingRecipeDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// Uses Unity's bool conversion to reject a null or destroyed asset, and rejects a second
		// load while a dictionary exists. Both cases return false and leave the current data as it
		// is.
		if( !textAsset || null != mCookingRecipeDataStructDic )
		{
			return false;
		}

		// The dictionary is created before parsing, so if the parse throws, a non-null dictionary
		// remains and blocks another Setup until Clear.
		mCookingRecipeDataStructDic = new Dictionary<int,SCookingRecipeData>();

		using( MemoryStream tMemoryStream = new MemoryStream( textAsset.bytes ) )
		using ( BinaryReader tBinaryReader = new BinaryReader( tMemoryStream ) )
		{
			byte[] mReadByte = null;
			int readByteSize = -1;

			try
			{
				// The file carries no row count. Each pass reads one row, and the loop ends only
				// when ReadInt16 throws EndOfStreamException at the end of the bytes, which the
				// empty catch swallows.
				while( true )
				{
					SCookingRecipeData data = new SCookingRecipeData();
				
					data = new SCookingRecipeData();

					
					
							
					// Each field is a signed 16-bit length followed by that many bytes. For
					// example, prefix 4 and then bytes 07 00 00 00 gives a four-byte array that
					// Getint reads as 7 on a little-endian machine.
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mItemId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mCookingToolId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemId1 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemFoodGroup1 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemId2 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemFoodGroup2 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemId3 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemFoodGroup3 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemId4 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemFoodGroup4 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemId5 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mMaterialItemFoodGroup5 = Getint( mReadByte );

					// The row is added only after all thirteen fields are read, so a row cut short
					// by the end of the stream is dropped. A repeated mId makes Add throw
					// ArgumentException, which is not caught, so Setup exits with mIsSetupEnd
					// still false.
					mCookingRecipeDataStructDic.Add( data.mId, data );
				}
			}
			catch( EndOfStreamException )
			{
			}
		}

		Length = mCookingRecipeDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	/// <summary>
	/// Reads bytes 0 to 3 in the machine's byte order and ignores any extra bytes; an array shorter
	/// than four bytes makes BitConverter throw.
	/// </summary>
	private static int Getint( byte[] readByte )
	{
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static string Getstring( byte[] readByte )
	{
		string str = System.Text.Encoding.UTF8.GetString( readByte );
		// A field that decodes to a single NUL character comes back as null instead of a
		// one-character string.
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
		// Returns true when byte 0 is non-zero and false when it is zero.
		return BitConverter.ToBoolean( readByte, 0 );
	}

}
