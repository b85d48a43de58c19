/*
 * Loads dig-point rows from a binary TextAsset into a static dictionary keyed by row ID. Each row
 * holds a point ID, an item ID and three weights. Setup decodes six length-prefixed int fields per
 * row until the bytes run out, then sets Length and the ready flag. GetData reads from the
 * dictionary, and Clear allows a fresh load.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System;

/*****************************************************************************************
*  @file      DigPoint_Master_Data.cs
*  @brief     掘り予定地確率データ.
*  @date      2017/10/09 Mon
*  ※注意！！! 自動生成ファイルなので書き換え禁止です！
******************************************************************************************/

public static class CDigPointData
{
	/// <summary>
	/// These six fields are read in this order; the key is mId, so several rows may share one
	/// mPointId.
	/// </summary>
	public struct SDigPointData
	{	
		public int mId;							//!< ID
		public int mPointId;					//!< 予定地ID
		public int mDigItemId;					//!< 掘ったアイテムID
		public int mWeight1;					//!< レア度1の確率重み
		public int mWeight2;					//!< レア度2の確率重み
		public int mWeight3;					//!< レア度3の確率重み
	};

	/// <summary>
	/// This is null until Setup and again after Clear, which is how Setup tells whether data is
	/// loaded.
	/// </summary>
	public static Dictionary<int, SDigPointData> mDigPointDataStructDic;
	private static bool mIsSetupEnd = false;

    public static int Length { get; private set; }

	/**
	 * @brief	ID指定して、一つ分のデータ読み込み
	 */
	public static SDigPointData GetData( int id )
	{
		SDigPointData data = new SDigPointData();
		// An unknown ID leaves data zeroed, so all three weights come back as 0. Before Setup, the
		// null dictionary makes TryGetValue throw.
		if( !mDigPointDataStructDic.TryGetValue( id, out data))
		{
            Debug.LogError( "Error: ID[" + id + "] not exist!");
            // Pauses the editor after the error is logged; the caller still receives the zeroed
            // row.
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
		// Clear throws if no dictionary exists, for example when it is called twice.
		mDigPointDataStructDic.Clear();
		mDigPointDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// Returns false when the asset is null or destroyed, or when rows are already loaded.
		if( !textAsset || null != mDigPointDataStructDic )
		{
			return false;
		}

		mDigPointDataStructDic = new Dictionary<int,SDigPointData>();

		using( MemoryStream tMemoryStream = new MemoryStream( textAsset.bytes ) )
		using ( BinaryReader tBinaryReader = new BinaryReader( tMemoryStream ) )
		{
			byte[] mReadByte = null;
			int readByteSize = -1;

			try
			{
				// Each pass reads one full row, and only an EndOfStreamException from ReadInt16
				// ends the loop.
				while( true )
				{
					SDigPointData data = new SDigPointData();
				
					data = new SDigPointData();

					
					
							
					// A field is stored as a 16-bit byte count and then the bytes. A count of 4
					// followed by 0A 00 00 00 becomes 10 on a little-endian machine.
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mPointId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mDigItemId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mWeight1 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mWeight2 = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mWeight3 = Getint( mReadByte );
					// Reached only when all six fields were read, so a partial final row is
					// skipped. A duplicate mId throws ArgumentException out of Setup.
					mDigPointDataStructDic.Add( data.mId, data );
				}
			}
			catch( EndOfStreamException )
			{
			}
		}

		// Stays at its previous value if Setup throws before this point.
		Length = mDigPointDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	private static int Getint( byte[] readByte )
	{
		// Reads four bytes in native order and ignores any extra bytes.
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static string Getstring( byte[] readByte )
	{
		string str = System.Text.Encoding.UTF8.GetString( readByte );
		// Maps the single-NUL string to null.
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
