/*
 * Loads end-credit rows without images from a binary TextAsset into a static dictionary keyed by
 * ID. Setup reads three length-prefixed int fields per row until the bytes run out, then sets
 * Length and the ready flag. GetData looks rows up afterwards. Clear drops the data so that a
 * later Setup can reload.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System;

/*****************************************************************************************
*  @file      EndRoll02_Data.cs
*  @brief     エンドロール用のマスターデータ（画像なし）.
*  @date      2017/10/09 Mon
*  ※注意！！! 自動生成ファイルなので書き換え禁止です！
******************************************************************************************/

public static class CEndRoll02Data
{
	/// <summary>
	/// Same layout as the image variant without mImageId; the three fields are read in this order.
	/// </summary>
	public struct SEndRoll02Data
	{	
		public int mId;							//!< ID
		public int mTitleTextId;				//!< 名称テキストID
		public int mNameTextId;					//!< 役職テキストID
	};

	/// <summary>
	/// Null until Setup runs and again after Clear.
	/// </summary>
	public static Dictionary<int, SEndRoll02Data> mEndRoll02DataStructDic;
	private static bool mIsSetupEnd = false;

    public static int Length { get; private set; }

	/**
	 * @brief	ID指定して、一つ分のデータ読み込み
	 */
	public static SEndRoll02Data GetData( int id )
	{
		SEndRoll02Data data = new SEndRoll02Data();
		// An unknown ID returns a zeroed struct. Before Setup this throws on the null dictionary.
		if( !mEndRoll02DataStructDic.TryGetValue( id, out data))
		{
            Debug.LogError( "Error: ID[" + id + "] not exist!");
            // Pauses the editor after logging, then returns the zeroed row.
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
		// Throws if called when nothing is loaded.
		mEndRoll02DataStructDic.Clear();
		mEndRoll02DataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// Returns false for a null or destroyed asset, or when data is already loaded.
		if( !textAsset || null != mEndRoll02DataStructDic )
		{
			return false;
		}

		mEndRoll02DataStructDic = new Dictionary<int,SEndRoll02Data>();

		using( MemoryStream tMemoryStream = new MemoryStream( textAsset.bytes ) )
		using ( BinaryReader tBinaryReader = new BinaryReader( tMemoryStream ) )
		{
			byte[] mReadByte = null;
			int readByteSize = -1;

			try
			{
				// The loop ends only when ReadInt16 raises EndOfStreamException at the end of the
				// data.
				while( true )
				{
					SEndRoll02Data data = new SEndRoll02Data();
				
					data = new SEndRoll02Data();

					
					
							
					// Each field is a 16-bit byte count followed by that many bytes.
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mTitleTextId = Getint( mReadByte );

					
					
							
					readByteSize = tBinaryReader.ReadInt16();
					mReadByte = tBinaryReader.ReadBytes( readByteSize );
					data.mNameTextId = Getint( mReadByte );
					// A row cut off before this point is dropped, and a duplicate mId throws out
					// of Setup.
					mEndRoll02DataStructDic.Add( data.mId, data );
				}
			}
			catch( EndOfStreamException )
			{
			}
		}

		// Updated only when parsing completes.
		Length = mEndRoll02DataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	private static int Getint( byte[] readByte )
	{
		// Takes four bytes in native byte order.
		return BitConverter.ToInt32( readByte, 0 );
	}

	private static string Getstring( byte[] readByte )
	{
		string str = System.Text.Encoding.UTF8.GetString( readByte );
		// Returns null for a lone NUL string.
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
