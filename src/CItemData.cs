/*
 * Loads item records from a binary TextAsset into a static dictionary keyed by mItemId and answers
 * lookups from it. Setup fills the dictionary, sets Length and raises the setup flag. GetData
 * reads the dictionary. Clear drops it so that Setup can load again. Every field on disk is a
 * 16-bit length followed by that many bytes, and the Get helpers decode those bytes with
 * BitConverter.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class CItemData
{
	/// <summary>
	/// Null until Setup runs and again after Clear; GetData and Clear throw NullReferenceException
	/// while it is null.
	/// </summary>
	public static Dictionary<int, SItemData> mItemDataStructDic;
	public static int Length { get; private set; }

	public struct SItemData
	{
		public Int32  mItemId;
		public Int32  mPrice;
		public Int32  mRecover;
		public bool  mHasQuality;
		public bool  mIsImportantItem;
		public bool  mIsIngredients;
		public Int32  mIngredientsPoint;
		public Int32  mNameId;
		public Int32  mDescriptionId;
		public Int32  mFoodGroup;
		public Int32  mCropId;
		public Int32  mToolId;
		public Int32  mOrnamentId;
		public Int32  mFurnitureId;
		public Int32  mResourceId;
		public Int32  mAtlasId;
		public float mMinSize;
		public float mMaxSize;
	}

	static bool mIsSetupEnd = false;

	/// <summary>
	/// A missing id logs an error and pauses the editor through Debug.Break, but the call still
	/// returns a default struct with every field zero or false.
	/// </summary>
	public static SItemData GetData( int id )
	{
		SItemData data = new SItemData();
		
		if( !mItemDataStructDic.TryGetValue( id, out data ) )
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
		mItemDataStructDic.Clear();
		mItemDataStructDic = null;
	}
	
	public static bool Setup( TextAsset textAsset )
	{
		// A null or destroyed asset fails Unity's bool check, and a table that is already loaded
		// is kept, so reloading needs Clear first.
		if( !textAsset || mItemDataStructDic != null )
		{
			return false;
		}
		mItemDataStructDic = new Dictionary<int, SItemData>();
		
		using( MemoryStream ms = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader br = new BinaryReader( ms ) )
			{
				try
				{
					byte[]  buffer = null;
					int size = -1;
					
					// The data holds no record count. The loop ends when ReadInt16 runs past the
					// end and throws EndOfStreamException, which the empty catch treats as
					// completion, so a record cut off at a length prefix is dropped.
					while( true )
					{
						SItemData sData = new SItemData();

						// For example, the bytes 04 00 2A 00 00 00 give size 4 and then, on a
						// little-endian machine, mItemId 42.
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mItemId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mPrice = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mRecover = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mHasQuality = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mIsImportantItem = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mIsIngredients = Getbool( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mIngredientsPoint = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mNameId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mDescriptionId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mFoodGroup = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mCropId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mToolId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mOrnamentId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mFurnitureId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mResourceId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mAtlasId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMinSize = Getfloat( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mMaxSize = Getfloat( buffer );
						
						// A repeated item id makes Add throw. Only EndOfStreamException is caught,
						// so Setup then exits with the dictionary allocated and partly filled and
						// the setup flag still false.
						mItemDataStructDic.Add( sData.mItemId, sData );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}
		
		Length = mItemDataStructDic.Count; 
		mIsSetupEnd = true;
		
		return true;
	}
		
	static int Getint( byte[] readByte )
	{
		
		// Reads the first four bytes; extra bytes are ignored and fewer than four throw.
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
