/*
 * Loads six-field records, five ints and one bool, from a Unity TextAsset into a static dictionary
 * keyed by the first int, for lookup by id. Setup reads the asset once and marks the table as
 * ready. Clear drops the table and the ready mark so Setup will accept another asset. GetData and
 * Clear both assume Setup has created the dictionary.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CVarietyShopData
{
    public struct SVarietyShopData
    {
        /// <summary>
        /// This first field is the dictionary key and must be unique within the data.
        /// </summary>
        public int mVarietyId;
        public int mItemId;
        public int mPrice;
        public int mSeason;
        public bool mIsFirstYear;
        public int mDLCIndex;
    }

    static bool mIsSetupEnd = false;
	public static Dictionary<int, SVarietyShopData> mVarietyShopDataStructDic = null;

	public static int Length  { get; private set; }


	public static SVarietyShopData GetData( int id )
	{
		// If the id is not found, this logs an error, calls Debug.Break and returns a default
		// struct, with zero for every int and false for the bool.
		SVarietyShopData sVarietyShopDataIns = new SVarietyShopData();
		bool isSucceedInTryGetValue = mVarietyShopDataStructDic.TryGetValue( id, out sVarietyShopDataIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sVarietyShopDataIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    public static void Clear()
	{
        // Clear throws NullReferenceException before Setup, because the dictionary is still null.
        mIsSetupEnd = false;
		mVarietyShopDataStructDic.Clear();
		mVarietyShopDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// Setup does nothing and returns false for a null asset, or while an earlier load is still
		// held.
		if( null == textAsset ||
			null != mVarietyShopDataStructDic )
			return false;

		mVarietyShopDataStructDic = new Dictionary<int, SVarietyShopData>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					SVarietyShopData sVarietyShopDataIns = new SVarietyShopData();
					while( true )
					{
					    sVarietyShopDataIns = new SVarietyShopData();
 
 						// Every field, including the bool, is written as a little-endian Int16
 						// byte count followed by the bytes. For example, 04 00 and then 02 00 00
 						// 00 reads as 2.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sVarietyShopDataIns.mVarietyId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sVarietyShopDataIns.mItemId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sVarietyShopDataIns.mPrice = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sVarietyShopDataIns.mSeason = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						// The bool field's first byte decides the value: any nonzero byte is true,
						// and 00 is false.
						sVarietyShopDataIns.mIsFirstYear = Getbool( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sVarietyShopDataIns.mDLCIndex = Getint( readByte );

						// This is keyed by mVarietyId. A duplicate throws ArgumentException out of
						// Setup, because only EndOfStreamException is caught.
						mVarietyShopDataStructDic.Add( sVarietyShopDataIns.mVarietyId, sVarietyShopDataIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    // Length is set once, after the stream is fully read, and is not changed again until the
	    // next Setup.
	    Length = mVarietyShopDataStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	static int Getint( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static string Getstring( byte[] readByte ) { string stringIns = System.Text.Encoding.UTF8.GetString( readByte ); return ( stringIns == "\0" ) ? null : stringIns; }
	static float Getfloat( byte[] readByte ) { return System.BitConverter.ToSingle( readByte, 0 ); }
	static double Getdouble( byte[] readByte ) { return System.BitConverter.ToDouble( readByte, 0 ); }
	static short Getshort( byte[] readByte ) { return System.BitConverter.ToInt16( readByte, 0 ); }
	static ushort Getushort( byte[] readByte ) { return System.BitConverter.ToUInt16( readByte, 0 ); }
	static int Getenum( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static int Getbit( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	/// <summary>
	/// BitConverter.ToBoolean looks only at the first byte, and a count of zero throws.
	/// </summary>
	static bool Getbool( byte[] readByte ) { return System.BitConverter.ToBoolean( readByte, 0 ); }
}
