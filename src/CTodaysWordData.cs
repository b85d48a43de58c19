/*
 * Reads records of three ints from a Unity TextAsset into a static dictionary keyed by the first
 * int, and returns them by id. Setup parses the bytes and sets the ready flag. GetData looks
 * records up, and Clear drops the dictionary so Setup can load again. GetData and Clear
 * dereference the dictionary directly, so both need a successful Setup first, or they throw
 * NullReferenceException.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CTodaysWordData
{
    public struct STodaysWordData
    {
        public int mId;
        public int mTextId;
        public int mSeason;
    }

    /// <summary>
    /// Becomes true only once Setup has parsed up to the end of the asset's bytes. Clear resets it.
    /// </summary>
    static bool mIsSetupEnd = false;
	public static Dictionary<int, STodaysWordData> mTodaysWordDataStructDic = null;

	public static int Length  { get; private set; }


	public static STodaysWordData GetData( int id )
	{
		// If the id is absent, this logs an error, calls Debug.Break and returns an all-zero
		// struct, so callers cannot tell a missing record from a stored one by the return value
		// alone.
		STodaysWordData sTodaysWordDataIns = new STodaysWordData();
		bool isSucceedInTryGetValue = mTodaysWordDataStructDic.TryGetValue( id, out sTodaysWordDataIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sTodaysWordDataIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    public static void Clear()
	{
        mIsSetupEnd = false;
		mTodaysWordDataStructDic.Clear();
		mTodaysWordDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// The non-null dictionary doubles as a "loaded" marker: once Setup has run, later calls
		// return false until Clear sets it back to null.
		if( null == textAsset ||
			null != mTodaysWordDataStructDic )
			return false;

		mTodaysWordDataStructDic = new Dictionary<int, STodaysWordData>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					STodaysWordData sTodaysWordDataIns = new STodaysWordData();
					while( true )
					{
					    sTodaysWordDataIns = new STodaysWordData();
 
 						// Each of the three fields is read as a little-endian Int16 length
 						// followed by that many bytes, for example 04 00 then 03 00 00 00 gives 3.
 						// A length that is negative makes ReadBytes throw
 						// ArgumentOutOfRangeException, which this method does not catch.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTodaysWordDataIns.mId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTodaysWordDataIns.mTextId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTodaysWordDataIns.mSeason = Getint( readByte );

						// The record is added only after its last field is read, so a truncated
						// final record never appears. A duplicate id throws from Add and leaves
						// Setup without setting the flag.
						mTodaysWordDataStructDic.Add( sTodaysWordDataIns.mId, sTodaysWordDataIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    // Length counts distinct stored ids, which is the same as the number of complete records
	    // read.
	    Length = mTodaysWordDataStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	/// <summary>
	/// Reads the first four bytes in the machine's byte order and ignores any extra bytes. A field
	/// shorter than four bytes throws ArgumentException.
	/// </summary>
	static int Getint( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static string Getstring( byte[] readByte ) { string stringIns = System.Text.Encoding.UTF8.GetString( readByte ); return ( stringIns == "\0" ) ? null : stringIns; }
	static float Getfloat( byte[] readByte ) { return System.BitConverter.ToSingle( readByte, 0 ); }
	static double Getdouble( byte[] readByte ) { return System.BitConverter.ToDouble( readByte, 0 ); }
	static short Getshort( byte[] readByte ) { return System.BitConverter.ToInt16( readByte, 0 ); }
	static ushort Getushort( byte[] readByte ) { return System.BitConverter.ToUInt16( readByte, 0 ); }
	static int Getenum( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static int Getbit( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static bool Getbool( byte[] readByte ) { return System.BitConverter.ToBoolean( readByte, 0 ); }
}
