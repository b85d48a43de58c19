/*
 * Loads image-bearing end-credit rows from a binary TextAsset into a static dictionary keyed by
 * ID. Setup reads four length-prefixed int fields per row until the data ends, stores each row,
 * then sets Length and the ready flag. GetData looks rows up after that. Clear resets the loader
 * so Setup can load again.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System;

/*****************************************************************************************
*  @file      EndRoll01_Data.cs
*  @brief     エンドロール用のマスターデータ（画像専用）.
*  @date      2017/10/09 Mon
*  ※注意！！! 自動生成ファイルなので書き換え禁止です！
******************************************************************************************/

public static class CEndRoll01Data
{
	/// <summary>
	/// Setup reads mId, mImageId, mTitleTextId and mNameTextId in this order, which fixes the
	/// file's column order.
	/// </summary>
	public struct SEndRoll01Data
	{	
		public int mId;							//!< ID
		public int mImageId;					//!< 画像ID
		public int mTitleTextId;				//!< 名称テキストID
		public int mNameTextId;					//!< 役職テキストID
	};

	/// <summary>
	/// This is null before Setup and after Clear; Setup's guard relies on that.
	/// </summary>
	public static Dictionary<int, SEndRoll01Data> mEndRoll01DataStructDic;
	private static bool mIsSetupEnd = false;

    public static int Length { get; private set; }

	/**
	 * @brief	ID指定して、一つ分のデータ読み込み
	 */
	public static SEndRoll01Data GetData( int id )
	{
		SEndRoll01Data data = new SEndRoll01Data();
		// On a miss the output is a zeroed struct, so every ID is 0. This throws if nothing has
		// been loaded.
		if( !mEndRoll01DataStructDic.TryGetValue( id, out data))
		{
            Debug.LogError( "Error: ID[" + id + "] not exist!");
            // The log is written first, then the editor pauses, and the zeroed row is returned.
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
		// Throws when the dictionary is already null.
		mEndRoll01DataStructDic.Clear();
		mEndRoll01DataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// Declines to load, returning false, when the asset is missing or data is already present.
		if( !textAsset || null != mEndRoll01DataStructDic )
		{
			return false;
		}

		mEndRoll01DataStructDic = new Dictionary<int,SEndRoll01Data>();

		using( MemoryStream tMemoryStream = new MemoryStream( textAsset.bytes ) )
		using ( BinaryReader tBinaryReader = new BinaryReader( tMemoryStream ) )
		{
			byte[] mReadByte = null;
			int readByteSize = -1;

			try
			{
				// The row count is not stored; the EndOfStreamException from ReadInt16 is the
				// normal end of the loop.
				while( true )
				{
					SEndRoll01Data data = new SEndRoll01Data();
				
					data = new SEndRoll01Data();

					
					
							
					// The 16-bit length comes first, then the field bytes that Getint decodes.
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mImageId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mTitleTextId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mNameTextId = Getint( mReadByte );
					// A duplicate mId throws from Add and is not caught, so the ready flag stays
					// false.
					mEndRoll01DataStructDic.Add( data.mId, data );
				}
			}
			catch( EndOfStreamException )
			{
			}
		}

		// Set only after a complete read.
		Length = mEndRoll01DataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	private static int Getint( byte[] readByte )
	{
		// Decodes the first four bytes in native order; fewer than four bytes throws.
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static string Getstring( byte[] readByte )
	{
		string str = System.Text.Encoding.UTF8.GetString( readByte );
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
