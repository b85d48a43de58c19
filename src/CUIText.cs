/*
 * Loads id and UTF-8 text pairs from a Unity TextAsset into a static dictionary keyed by id, for
 * retrieval by GetData. Setup fills it once and sets the ready flag, and Clear resets both so
 * Setup can be called again. GetData and Clear need Setup to have run first, because the
 * dictionary is null before that.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CUIText
{
    public struct SUIText
    {
        public int mId;
        public string mTextData;
    }

    static bool mIsSetupEnd = false;
	public static Dictionary<int, SUIText> mUITextStructDic = null;

	public static int Length  { get; private set; }


	public static SUIText GetData( int id )
	{
		// A lookup miss logs an error, calls Debug.Break and returns an empty struct, with id 0
		// and null text.
		SUIText sUITextIns = new SUIText();
		bool isSucceedInTryGetValue = mUITextStructDic.TryGetValue( id, out sUITextIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sUITextIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    /// <summary>
    /// This throws NullReferenceException if called before Setup or twice in a row, because the
    /// dictionary is then null.
    /// </summary>
    public static void Clear()
	{
        mIsSetupEnd = false;
		mUITextStructDic.Clear();
		mUITextStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// A second Setup without Clear in between returns false and leaves the loaded data as it
		// was.
		if( null == textAsset ||
			null != mUITextStructDic )
			return false;

		mUITextStructDic = new Dictionary<int, SUIText>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					SUIText sUITextIns = new SUIText();
					while( true )
					{
					    sUITextIns = new SUIText();
 
 						// Fields are stored as a little-endian Int16 byte count and then the
 						// bytes. The loop runs until ReadInt16 finds no more data and throws
 						// EndOfStreamException.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUITextIns.mId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUITextIns.mTextData = Getstring( readByte );

						// A repeated id makes Add throw ArgumentException, which escapes Setup
						// before the flag is set.
						mUITextStructDic.Add( sUITextIns.mId, sUITextIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    // Length equals the number of records added, which is read only after the stream is
	    // exhausted.
	    Length = mUITextStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	static int Getint( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	/// <summary>
	/// One NUL character is decoded and then mapped to null.
	/// </summary>
	static string Getstring( byte[] readByte ) { string stringIns = System.Text.Encoding.UTF8.GetString( readByte ); return ( stringIns == "\0" ) ? null : stringIns; }
	static float Getfloat( byte[] readByte ) { return System.BitConverter.ToSingle( readByte, 0 ); }
	static double Getdouble( byte[] readByte ) { return System.BitConverter.ToDouble( readByte, 0 ); }
	static short Getshort( byte[] readByte ) { return System.BitConverter.ToInt16( readByte, 0 ); }
	static ushort Getushort( byte[] readByte ) { return System.BitConverter.ToUInt16( readByte, 0 ); }
	static int Getenum( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static int Getbit( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static bool Getbool( byte[] readByte ) { return System.BitConverter.ToBoolean( readByte, 0 ); }
}
