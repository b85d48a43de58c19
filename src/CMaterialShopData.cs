/*
 * Loads CMaterialShopData entries, each made of mId, mItemId, mPrice and mSeason, from a binary
 * TextAsset into a static dictionary keyed by mId. Setup must run before GetData, and Clear must
 * be called before a second Setup can take a new asset.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class CMaterialShopData
{
	public static Dictionary<int, SMaterialShopData> mMaterialShopDataStructDic;
	public static int Length { get; private set; }

	public struct SMaterialShopData
	{
		public Int32  mId;
		public Int32  mItemId;
		public Int32  mPrice;
		public Int32  mSeason;
	}

	static bool mIsSetupEnd = false;

	/// <summary>
	/// Logs and pauses on an unknown id, then returns an all-zero entry. Without checking the
	/// dictionary itself, a caller cannot tell a missing entry from one whose fields are zero.
	/// </summary>
	public static SMaterialShopData GetData( int id )
	{
		SMaterialShopData data = new SMaterialShopData();
		
		if( !mMaterialShopDataStructDic.TryGetValue( id, out data ) )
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
		// Throws NullReferenceException when nothing is loaded, since the dictionary is cleared
		// without a null check.
		mIsSetupEnd = false;
		mMaterialShopDataStructDic.Clear();
		mMaterialShopDataStructDic = null;
	}
	
	public static bool Setup( TextAsset textAsset )
	{
		if( !textAsset || mMaterialShopDataStructDic != null )
		{
			return false;
		}
		mMaterialShopDataStructDic = new Dictionary<int, SMaterialShopData>();
		
		// Reads from the asset's bytes in memory; the using blocks dispose the reader and stream
		// even when Add throws.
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
						SMaterialShopData sData = new SMaterialShopData();

						// Each Int16 prefix gives how many bytes follow; a negative prefix makes
						// ReadBytes throw ArgumentOutOfRangeException.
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
						// mSeason is decoded as a plain Int32 with no range check.
						sData.mSeason = Getint( buffer );
						
						mMaterialShopDataStructDic.Add( sData.mId, sData );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}
		
		Length = mMaterialShopDataStructDic.Count; 
		mIsSetupEnd = true;
		
		return true;
	}
		
	static int Getint( byte[] readByte )
	{
		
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
