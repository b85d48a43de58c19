/*
 * Loads CMineData records, three Int32 fields each, from a binary TextAsset into a static
 * dictionary keyed by mId, for lookup through GetData. IsSetupEnd reports whether the last Setup
 * reached the end of the data.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class CMineData
{
	public static Dictionary<int, SMineData> mMineDataStructDic;
	/// <summary>
	/// Set only at the end of a completed Setup, so after a failed load it keeps any earlier value.
	/// </summary>
	public static int Length { get; private set; }

	public struct SMineData
	{
		public Int32  mId;
		public Int32  mFirstFloorId;
		public Int32  mFloorNum;
	}

	static bool mIsSetupEnd = false;

	public static SMineData GetData( int id )
	{
		SMineData data = new SMineData();
		
		if( !mMineDataStructDic.TryGetValue( id, out data ) )
		{
			Debug.LogError( "Error: ID[" + id + "] not exist!" );
			Debug.Break();
			
		}
		
		return data;
	}
	
	public static bool IsSetupEnd()
	{
		// True from a completed Setup until Clear; a Setup that throws leaves it false.
		return mIsSetupEnd; 
	}
	
	public static void Clear()
	{
		mIsSetupEnd = false;
		mMineDataStructDic.Clear();
		mMineDataStructDic = null;
	}
	
	public static bool Setup( TextAsset textAsset )
	{
		if( !textAsset || mMineDataStructDic != null )
		{
			return false;
		}
		mMineDataStructDic = new Dictionary<int, SMineData>();
		
		using( MemoryStream ms = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader br = new BinaryReader( ms ) )
			{
				try
				{
					byte[]  buffer = null;
					int size = -1;
					
					// Records are read back to back with no separator or count; three
					// length-prefixed fields make one record.
					while( true )
					{
						SMineData sData = new SMineData();

						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mFirstFloorId = Getint( buffer );
						size = br.ReadInt16();
						buffer = br.ReadBytes( size );
						sData.mFloorNum = Getint( buffer );
						
						// A repeated mId throws and ends Setup early with the dictionary not null,
						// so Setup refuses further calls until Clear.
						mMineDataStructDic.Add( sData.mId, sData );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}
		
		Length = mMineDataStructDic.Count; 
		mIsSetupEnd = true;
		
		return true;
	}
		
	static int Getint( byte[] readByte )
	{
		
		// BitConverter follows the machine's byte order, while the length prefix is always read
		// little-endian.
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
