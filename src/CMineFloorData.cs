/*
 * Keeps CMineFloorData rows, five Int32 fields each and keyed by mId, in a static dictionary that
 * Setup fills from a binary TextAsset. GetData looks rows up, IsSetupEnd tells whether loading
 * completed, and Clear releases the table so another asset can be loaded.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class CMineFloorData
{
	public static Dictionary<int, SMineFloorData> mMineFloorDataStructDic;
	public static int Length { get; private set; }

	public struct SMineFloorData
	{
		public Int32  mId;
		public Int32  mSoftDeposit;
		public Int32  mHardDeposit;
		public Int32  mBlackDeposit;
		public Int32  mItemTableId;
	}

	static bool mIsSetupEnd = false;

	/// <summary>
	/// TryGetValue overwrites the new struct in either case, so the returned value is either the
	/// stored row or the default.
	/// </summary>
	public static SMineFloorData GetData( int id )
	{
		SMineFloorData data = new SMineFloorData();
		
		if( !mMineFloorDataStructDic.TryGetValue( id, out data ) )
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
		// The flag is cleared first, so even when no table is loaded and this line throws,
		// IsSetupEnd already reports false.
		mMineFloorDataStructDic.Clear();
		mMineFloorDataStructDic = null;
	}
	
	public static bool Setup( TextAsset textAsset )
	{
		if( !textAsset || mMineFloorDataStructDic != null )
		{
			return false;
		}
		// Allocated before reading, so even an asset with no bytes yields an empty table, Length 0
		// and a true result.
		mMineFloorDataStructDic = new Dictionary<int, SMineFloorData>();
		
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
						SMineFloorData sData = new SMineFloorData();

						size = br.ReadInt16();
						// When the data ends inside a field, ReadBytes returns fewer bytes than
						// asked, and Getint then throws ArgumentException, which is not caught.
						buffer = br.ReadBytes( size );
						sData.mId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mSoftDeposit = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mHardDeposit = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mBlackDeposit = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mItemTableId = Getint( buffer );
						
						mMineFloorDataStructDic.Add( sData.mId, sData );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}
		
		Length = mMineFloorDataStructDic.Count; 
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
		// Only the first byte decides the result: zero is false, anything else is true.
		return BitConverter.ToBoolean( readByte, 0 );
	}

}
