/*
 * Loads six-field records, five ints and a float, from a Unity TextAsset into a static dictionary
 * keyed by the first int, and returns them by key. Setup must run before GetData or Clear, since
 * both use the dictionary directly and it is null until Setup creates it. Clear nulls the
 * dictionary and resets the ready flag, which is what lets Setup load again.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CToolData
{
    /// <summary>
    /// Setup fills these members strictly in declaration order. The data carries no field names, so
    /// a change to this order needs a matching change in the data's order.
    /// </summary>
    public struct SToolData
    {
        public int mToolId;
        public int mPower;
        public int mStaminaConsumption;
        public int mMaxUsableCount;
        public int mMaxCharge;
        public float mChargeTime;
    }

    static bool mIsSetupEnd = false;
	public static Dictionary<int, SToolData> mToolDataStructDic = null;

	public static int Length  { get; private set; }


	public static SToolData GetData( int id )
	{
		// If the id is missing, this logs, breaks the editor and returns a zeroed struct, with 0
		// for every int and 0.0 for the float. The return value is a copy of the stored struct.
		SToolData sToolDataIns = new SToolData();
		bool isSucceedInTryGetValue = mToolDataStructDic.TryGetValue( id, out sToolDataIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sToolDataIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    /// <summary>
    /// The dictionary must exist here, or Clear throws NullReferenceException.
    /// </summary>
    public static void Clear()
	{
        mIsSetupEnd = false;
		mToolDataStructDic.Clear();
		mToolDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// This guard makes Setup run at most once per Clear. While the dictionary is non-null,
		// every call returns false.
		if( null == textAsset ||
			null != mToolDataStructDic )
			return false;

		mToolDataStructDic = new Dictionary<int, SToolData>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					SToolData sToolDataIns = new SToolData();
					while( true )
					{
					    sToolDataIns = new SToolData();
 
 						// Every field is prefixed by a little-endian Int16 count of bytes. An int
 						// field normally has a count of 4, for example 04 00 followed by 05 00 00
 						// 00 yields 5.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sToolDataIns.mToolId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sToolDataIns.mPower = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sToolDataIns.mStaminaConsumption = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sToolDataIns.mMaxUsableCount = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sToolDataIns.mMaxCharge = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						// The last field is read as a four-byte float with BitConverter.ToSingle,
						// so its byte count must be at least 4.
						sToolDataIns.mChargeTime = Getfloat( readByte );

						// The key is mToolId, the first field read. Add throws on a repeated key,
						// and that exception escapes Setup, leaving the dictionary set but the
						// flag false.
						mToolDataStructDic.Add( sToolDataIns.mToolId, sToolDataIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    // This is reached only after EndOfStreamException ends the loop, so Length counts every
	    // stored record.
	    Length = mToolDataStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	static int Getint( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static string Getstring( byte[] readByte ) { string stringIns = System.Text.Encoding.UTF8.GetString( readByte ); return ( stringIns == "\0" ) ? null : stringIns; }
	/// <summary>
	/// Reads a 32-bit float from the first four bytes in the machine's byte order.
	/// </summary>
	static float Getfloat( byte[] readByte ) { return System.BitConverter.ToSingle( readByte, 0 ); }
	static double Getdouble( byte[] readByte ) { return System.BitConverter.ToDouble( readByte, 0 ); }
	static short Getshort( byte[] readByte ) { return System.BitConverter.ToInt16( readByte, 0 ); }
	static ushort Getushort( byte[] readByte ) { return System.BitConverter.ToUInt16( readByte, 0 ); }
	static int Getenum( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static int Getbit( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static bool Getbool( byte[] readByte ) { return System.BitConverter.ToBoolean( readByte, 0 ); }
}
