/*
 * Loads records of ten ints from a Unity TextAsset into a static dictionary keyed by the first
 * int, and returns them by key. Setup parses the bytes once and then sets Length and the ready
 * flag. GetData reads entries, and Clear empties the dictionary and resets the flag so Setup can
 * run again. GetData and Clear need the dictionary that Setup creates, and both throw
 * NullReferenceException before it exists.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CWeatherData
{
    /// <summary>
    /// Setup assigns these ten ints in declaration order from unnamed fields. The data must list
    /// them in this same order, or values land in the wrong members.
    /// </summary>
    public struct SWeatherData
    {
        public int mId;
        public int mSunnyToSunny;
        public int mSunnyToCloudy;
        public int mSunnyToShower;
        public int mCloudyToSunny;
        public int mCloudyToCloudy;
        public int mCloudyToRainy;
        public int mRainyToCloudy;
        public int mRainyToRainy;
        public int mToDisaster;
    }

    static bool mIsSetupEnd = false;
	public static Dictionary<int, SWeatherData> mWeatherDataStructDic = null;

	public static int Length  { get; private set; }


	public static SWeatherData GetData( int id )
	{
		// For a missing id, this logs an error and pauses the editor, then returns a struct with
		// all ten ints set to 0. Callers that treat those values as real data read zeros.
		SWeatherData sWeatherDataIns = new SWeatherData();
		bool isSucceedInTryGetValue = mWeatherDataStructDic.TryGetValue( id, out sWeatherDataIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sWeatherDataIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    public static void Clear()
	{
        // The flag is reset before the dictionary is dropped. If the dictionary is already null,
        // this throws NullReferenceException.
        mIsSetupEnd = false;
		mWeatherDataStructDic.Clear();
		mWeatherDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// This returns false if the asset is null or data is already loaded. Clear must run before
		// a reload.
		if( null == textAsset ||
			null != mWeatherDataStructDic )
			return false;

		mWeatherDataStructDic = new Dictionary<int, SWeatherData>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					SWeatherData sWeatherDataIns = new SWeatherData();
					while( true )
					{
					    sWeatherDataIns = new SWeatherData();
 
 						// Each field is an Int16 byte count in little-endian order, followed by
 						// its bytes. The loop keeps reading records until ReadInt16 throws
 						// EndOfStreamException.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mId = Getint( readByte );
                        // The nine fields after the key are read as ints in the same way. Each one
                        // needs at least four bytes, or Getint throws ArgumentException.
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mSunnyToSunny = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mSunnyToCloudy = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mSunnyToShower = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mCloudyToSunny = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mCloudyToCloudy = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mCloudyToRainy = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mRainyToCloudy = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mRainyToRainy = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sWeatherDataIns.mToDisaster = Getint( readByte );

						// The record is stored only after its tenth field. A cut-off record is
						// skipped, and a repeated id throws from Add, leaving the flag false.
						mWeatherDataStructDic.Add( sWeatherDataIns.mId, sWeatherDataIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    // Length counts the stored records once the end of the stream has been reached.
	    Length = mWeatherDataStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	/// <summary>
	/// Reads an int from the first four bytes in the machine's byte order. Any bytes after the
	/// first four are ignored.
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
