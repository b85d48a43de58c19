/*
 * Loads crop rows from a binary TextAsset into a static dictionary keyed by crop ID. Setup reads
 * twelve length-prefixed fields per row, decoding eleven of them as ints and one as a bool, then
 * records the count and sets the ready flag. GetData looks rows up afterwards. Clear resets the
 * loader so Setup can run again.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System;

/*****************************************************************************************
*  @file      Crop_Data.cs
*  @brief     作物データ.
*  @date      2017/10/09 Mon
*  ※注意！！! 自動生成ファイルなので書き換え禁止です！
******************************************************************************************/

public static class CCropData
{
	/// <summary>
	/// Setup fills the fields in this declared order, and the bool column mCanReap sits eighth,
	/// between mSeason and mAtlasId.
	/// </summary>
	public struct SCropData
	{	
		public int mCropId;						//!< 作物ID
		public int mNameId;						//!< 名前（テキストID）
		public int mHarvestCount;				//!< 収穫上限
		public int mStep;						//!< 成長ステップ数
		public int mReduceStep;					//!< 成長ステップの低減数（天候、アイテム等により成長が阻害される時に１日当たり何ステップ低減するか）
		public int mHarvestDays;				//!< 収穫日数（最短で何日で収穫日になるか。毎日成長ステップを消化して０になると次のフェーズに移行=>水やり）
		public int mSeason;						//!< 季節
		public bool mCanReap;					//!< 収穫後、作物が残るか（false：残らない、true：残る）
		public int mAtlasId;					//!< アトラスID
		public int mSpriteId;					//!< スプライトID
		public int mItemId;						//!< アイテムID
		public int mSeedItemId;					//!< 種のアイテムID
	};

	/// <summary>
	/// The key is mCropId, not a separate ID column. The field is null before Setup and after
	/// Clear.
	/// </summary>
	public static Dictionary<int, SCropData> mCropDataStructDic;
	private static bool mIsSetupEnd = false;

    public static int Length { get; private set; }

	/**
	 * @brief	ID指定して、一つ分のデータ読み込み
	 */
	public static SCropData GetData( int id )
	{
		SCropData data = new SCropData();
		// On a miss, data is left zeroed, so mCanReap is false and every count and ID is 0. This
		// call throws if Setup has not run.
		if( !mCropDataStructDic.TryGetValue( id, out data))
		{
            Debug.LogError( "Error: ID[" + id + "] not exist!");
            // The editor pauses after the log, but the method still returns the zeroed crop.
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
		// This needs a non-null dictionary, so it throws when nothing is loaded.
		mCropDataStructDic.Clear();
		mCropDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// Unity's implicit bool turns a destroyed asset into false here too. An existing
		// dictionary means data is already loaded, so Setup declines and returns false.
		if( !textAsset || null != mCropDataStructDic )
		{
			return false;
		}

		// The dictionary is assigned before reading, so an exception during parsing still leaves
		// it set and blocks reloading until Clear.
		mCropDataStructDic = new Dictionary<int,SCropData>();

		using( MemoryStream tMemoryStream = new MemoryStream( textAsset.bytes ) )
		using ( BinaryReader tBinaryReader = new BinaryReader( tMemoryStream ) )
		{
			byte[] mReadByte = null;
			int readByteSize = -1;

			try
			{
				// One row is read per pass. Reading ends when ReadInt16 throws
				// EndOfStreamException, which the empty catch absorbs.
				while( true )
				{
					SCropData data = new SCropData();
				
					data = new SCropData();

					
					
							
					// The 16-bit prefix gives the byte count for this field; an int column needs
					// at least four bytes for Getint.
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mCropId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mNameId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mHarvestCount = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mStep = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mReduceStep = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mHarvestDays = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mSeason = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					// Only the first byte of this field matters: 0 gives false and, for example, 1
					// gives true.
					data.mCanReap = Getbool( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mAtlasId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mSpriteId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mItemId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mSeedItemId = Getint( mReadByte );
					// A row is stored only after all twelve fields are read, so a truncated final
					// row is discarded. A repeated mCropId throws from Add and leaves mIsSetupEnd
					// false.
					mCropDataStructDic.Add( data.mCropId, data );
				}
			}
			catch( EndOfStreamException )
			{
			}
		}

		// The count is set only when the whole stream has been read without another exception.
		Length = mCropDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	/// <summary>
	/// Decodes the first four bytes in native byte order; a shorter array throws.
	/// </summary>
	private static int Getint( byte[] readByte )
	{
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static string Getstring( byte[] readByte )
	{
		string str = System.Text.Encoding.UTF8.GetString( readByte );
		// Converts a single-NUL field to null.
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
		// BitConverter.ToBoolean reports whether byte 0 is non-zero.
		return BitConverter.ToBoolean( readByte, 0 );
	}

}
