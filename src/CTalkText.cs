/*
 * Loads a table of records, each an int key, a UTF-8 text and a second int, from a Unity
 * TextAsset's bytes into a static dictionary keyed by the first int, and answers lookups from it.
 * Setup fills the dictionary once and sets the ready flag. GetData reads from the dictionary, and
 * Clear empties it so Setup can run again. GetData and Clear both expect Setup to have run first,
 * because until then the dictionary field is null.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CTalkText
{
    public struct STalkText
    {
        public int mId;
        public string mTextData;
        public int mVoiceId;
    }

    /// <summary>
    /// Set true only after Setup reads to the end of the data; Clear sets it back to false.
    /// </summary>
    static bool mIsSetupEnd = false;
	public static Dictionary<int, STalkText> mTalkTextStructDic = null;

	public static int Length  { get; private set; }


	public static STalkText GetData( int id )
	{
		// A missing id logs an error and pauses the editor through Debug.Break, but still returns
		// the default struct: zero ints and null text. The caller gets a copy of the struct, so
		// changing it leaves the stored record as it was.
		STalkText sTalkTextIns = new STalkText();
		bool isSucceedInTryGetValue = mTalkTextStructDic.TryGetValue( id, out sTalkTextIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sTalkTextIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    public static void Clear()
	{
        mIsSetupEnd = false;
		mTalkTextStructDic.Clear();
		mTalkTextStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// A null asset is refused. The dictionary stays non-null until Clear, so a second Setup
		// returns false without reading anything.
		if( null == textAsset ||
			null != mTalkTextStructDic )
			return false;

		mTalkTextStructDic = new Dictionary<int, STalkText>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					STalkText sTalkTextIns = new STalkText();
					while( true )
					{
					    sTalkTextIns = new STalkText();
 
 						// Each field is a little-endian Int16 byte count followed by that many
 						// bytes. For example, 04 00 and then 0A 00 00 00 gives an id of 10. The
 						// loop ends only when a read passes the end of the stream and throws.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTalkTextIns.mId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTalkTextIns.mTextData = Getstring( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTalkTextIns.mVoiceId = Getint( readByte );

						// Add runs only after all three fields are read, so a record cut off by
						// the end of the stream is dropped. A repeated id throws
						// ArgumentException, which is not caught here, so the dictionary stays
						// assigned and the flag stays false.
						mTalkTextStructDic.Add( sTalkTextIns.mId, sTalkTextIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    Length = mTalkTextStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	static int Getint( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	/// <summary>
	/// If the decoded text is exactly one NUL character, it is stored as null.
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
