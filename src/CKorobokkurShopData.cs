/*
 * Holds CKorobokkurShopData records in a static dictionary keyed by mId, loaded once by Setup from
 * a binary TextAsset and read through GetData. Each record is four Int32 fields, each stored as an
 * Int16 length followed by its bytes. Records are read back to back until the data runs out.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class CKorobokkurShopData
{
	/// <summary>
	/// Stays null before Setup and after Clear, which is how Setup tells that no table is loaded.
	/// </summary>
	public static Dictionary<int, SKorobokkurShopData> mKorobokkurShopDataStructDic;
	public static int Length { get; private set; }

	public struct SKorobokkurShopData
	{
		public Int32  mId;
		public Int32  mItemId;
		public Int32  mPrice;
		public Int32  mEventId;
	}

	static bool mIsSetupEnd = false;

	/// <summary>
	/// On a missing id, the out value from TryGetValue is the default struct, so the caller gets
	/// mId, mItemId, mPrice and mEventId all zero after the error log and editor pause.
	/// </summary>
	public static SKorobokkurShopData GetData( int id )
	{
		SKorobokkurShopData data = new SKorobokkurShopData();
		
		if( !mKorobokkurShopDataStructDic.TryGetValue( id, out data ) )
		{
			Debug.LogError( "Error: ID[" + id + "] not exist!" );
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
		mKorobokkurShopDataStructDic.Clear();
		// Length is not reset here and keeps the count from the last load.
		mKorobokkurShopDataStructDic = null;
	}
	
	public static bool Setup( TextAsset textAsset )
	{
		if( !textAsset || mKorobokkurShopDataStructDic != null )
		{
			return false;
		}
		mKorobokkurShopDataStructDic = new Dictionary<int, SKorobokkurShopData>();
		
		using( MemoryStream ms = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader br = new BinaryReader( ms ) )
			{
				try
				{
					byte[]  buffer = null;
					int size = -1;
					
					while( true )
					{
						SKorobokkurShopData sData = new SKorobokkurShopData();

						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mItemId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mPrice = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mEventId = Getint( buffer );
						
						// Keys on mId, not mItemId, so several entries may share one item; a
						// repeated mId throws out of Setup.
						mKorobokkurShopDataStructDic.Add( sData.mId, sData );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}
		
		Length = mKorobokkurShopDataStructDic.Count; 
		mIsSetupEnd = true;
		
		return true;
	}
		
	static int Getint( byte[] readByte )
	{
		
		// Fewer than four bytes in the field throws ArgumentException.
		return BitConverter.ToInt32( readByte, 0 );
	}
 
	static string Getstring( byte[] readByte )
	{
	   string buf = Encoding.UTF8.GetString( readByte );
	   return buf == "\0" ? null : buf;
	}
	
	static float Getfloat( byte[] readByte )
	{
		return BitConverter.ToSingle( readByte, 0 );
	}

	static double Getdouble( byte[] readByte )
	{
		return BitConverter.ToDouble( readByte, 0 );
	}

	static short Getshort( byte[] readByte )
	{
		return BitConverter.ToInt16( readByte, 0 );
	}

	static ushort Getushort( byte[] readByte )
	{
		return BitConverter.ToUInt16( readByte, 0 );
	}

	static int Getenum( byte[] readByte )
	{
		return BitConverter.ToInt32( readByte, 0 );
	}

	static int Getbit( byte[] readByte )
	{
		return BitConverter.ToInt32( readByte, 0 );
	}

	static bool Getbool( byte[] readByte )
	{
		return BitConverter.ToBoolean( readByte, 0 );
	}

}
