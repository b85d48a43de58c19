/*
 * Loads CMakerShopData records from a binary TextAsset into a static dictionary keyed by mId and
 * returns them by id. Each record is thirteen Int32 fields: an id, mBuildingId, mPrice, then five
 * material item and count pairs. Fields are read in the struct's order, each as an Int16 byte
 * count followed by the value's bytes. Records repeat until the stream ends.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class CMakerShopData
{
	public static Dictionary<int, SMakerShopData> mMakerShopDataStructDic;
	public static int Length { get; private set; }

	/// <summary>
	/// The material slots are five numbered pairs, not an array, so code that walks them must name
	/// each field.
	/// </summary>
	public struct SMakerShopData
	{
		public Int32  mId;
		public Int32  mBuildingId;
		public Int32  mPrice;
		public Int32  mMaterialItemId1;
		public Int32  mMaterialNum1;
		public Int32  mMaterialItemId2;
		public Int32  mMaterialNum2;
		public Int32  mMaterialItemId3;
		public Int32  mMaterialNum3;
		public Int32  mMaterialItemId4;
		public Int32  mMaterialNum4;
		public Int32  mMaterialItemId5;
		public Int32  mMaterialNum5;
	}

	static bool mIsSetupEnd = false;

	/// <summary>
	/// Must follow Setup; before it or after Clear the dictionary is null and TryGetValue throws.
	/// </summary>
	public static SMakerShopData GetData( int id )
	{
		SMakerShopData data = new SMakerShopData();
		
		if( !mMakerShopDataStructDic.TryGetValue( id, out data ) )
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
		// Because the field is public, clearing before dropping the reference also empties the
		// dictionary for any other holder of it.
		mMakerShopDataStructDic.Clear();
		mMakerShopDataStructDic = null;
	}
	
	public static bool Setup( TextAsset textAsset )
	{
		// Returns false without reading when the asset is missing or a table is already loaded;
		// true means the read loop finished.
		if( !textAsset || mMakerShopDataStructDic != null )
		{
			return false;
		}
		mMakerShopDataStructDic = new Dictionary<int, SMakerShopData>();
		
		using( MemoryStream ms = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader br = new BinaryReader( ms ) )
			{
				try
				{
					byte[]  buffer = null;
					int size = -1;
					
					// Each pass reads one whole record. EndOfStreamException from a length prefix
					// at the end of the data stops the loop and is swallowed.
					while( true )
					{
						SMakerShopData sData = new SMakerShopData();

						// Example: the length bytes 04 00 followed by 05 00 00 00 give a four-byte
						// field, read as 5 on a little-endian machine.
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mBuildingId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mPrice = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialItemId1 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialNum1 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialItemId2 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialNum2 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialItemId3 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialNum3 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialItemId4 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialNum4 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialItemId5 = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaterialNum5 = Getint( buffer );
						
						mMakerShopDataStructDic.Add( sData.mId, sData );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}
		
		Length = mMakerShopDataStructDic.Count; 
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
	   // Text equal to a single NUL character is treated as no string and returned as null; other
	   // text, empty included, is returned as decoded.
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
