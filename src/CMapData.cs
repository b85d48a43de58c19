/*
 * Keeps map records from a binary TextAsset in a static dictionary keyed by mMapId. GetData is the
 * lookup, and Setup and Clear control load and unload. Records mix Int32 and bool fields, and both
 * kinds are stored with an Int16 length in front. The reader relies on that length, not on the
 * field type, to know how many bytes to take.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class CMapData
{
	public static Dictionary<int, SMapData> mMapDataStructDic;
	public static int Length { get; private set; }

	/// <summary>
	/// Setup reads fields in this same order, and the data must match it: a field added or moved in
	/// Setup without matching data shifts every later value.
	/// </summary>
	public struct SMapData
	{
		public Int32  mMapId;
		public Int32  mAreaId;
		public Int32  mMapCategoryId;
		public Int32  mMapNameId;
		public Int32  mLayoutFloorId;
		public Int32  mMineId;
		public Int32  mLowerMapId;
		public Int32  mUpperMapId;
		public bool  mIsOutdoor;
		public bool  mIsOutdoorFurniture;
		public bool  mHasGround;
		public bool  mHasSeason;
		public bool  mIsPermanent;
		public Int32  mDayCameraEffectId;
		public Int32  mNightCameraEffectId;
		public Int32  mRainyCameraEffectId;
		public Int32  mShowerCameraEffectId;
	}

	static bool mIsSetupEnd = false;

	/// <summary>
	/// Returns a copy of the struct, so changes to it do not reach the stored table.
	/// </summary>
	public static SMapData GetData( int id )
	{
		SMapData data = new SMapData();
		
		if( !mMapDataStructDic.TryGetValue( id, out data ) )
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
		mMapDataStructDic.Clear();
		mMapDataStructDic = null;
	}
	
	public static bool Setup( TextAsset textAsset )
	{
		// Also returns false when the table is already loaded, so a second Setup call reads
		// nothing and leaves the table as it was.
		if( !textAsset || mMapDataStructDic != null )
		{
			return false;
		}
		mMapDataStructDic = new Dictionary<int, SMapData>();
		
		using( MemoryStream ms = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader br = new BinaryReader( ms ) )
			{
				try
				{
					byte[]  buffer = null;
					int size = -1;
					
					// Loops until the stream is exhausted. A clean end falls exactly on a record
					// boundary, where the next ReadInt16 throws EndOfStreamException.
					while( true )
					{
						SMapData sData = new SMapData();

						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMapId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mAreaId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMapCategoryId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMapNameId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mLayoutFloorId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMineId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mLowerMapId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mUpperMapId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						// Boolean fields also carry a length prefix; only the first byte of the
						// payload is read.
						sData.mIsOutdoor = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mIsOutdoorFurniture = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mHasGround = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mHasSeason = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mIsPermanent = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mDayCameraEffectId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mNightCameraEffectId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mRainyCameraEffectId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mShowerCameraEffectId = Getint( buffer );
						
						// A repeated mMapId throws ArgumentException from Add, which the catch
						// does not handle.
						mMapDataStructDic.Add( sData.mMapId, sData );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}
		
		// Reached only after the end-of-stream exit, so Length and the setup flag are set only
		// when every complete record was stored.
		Length = mMapDataStructDic.Count; 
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
		// Any nonzero first byte reads as true; an empty buffer throws.
		return BitConverter.ToBoolean( readByte, 0 );
	}

}
