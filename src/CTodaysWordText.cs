/*
 * Parses pairs of an int id and a UTF-8 string from a Unity TextAsset into a static dictionary
 * keyed by id, and hands them back on request. Setup runs once, filling the dictionary and setting
 * the ready flag. GetData reads the dictionary, and Clear releases it so another Setup can load.
 * GetData and Clear assume the dictionary exists, so both must come after Setup.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CTodaysWordText
{
    public struct STodaysWordText
    {
        public int mId;
        public string mTextData;
    }

    /// <summary>
    /// True from the end of a completed Setup until Clear.
    /// </summary>
    static bool mIsSetupEnd = false;
	public static Dictionary<int, STodaysWordText> mTodaysWordTextStructDic = null;

	public static int Length  { get; private set; }


	public static STodaysWordText GetData( int id )
	{
		// An unknown id logs an error and pauses the editor, then returns a struct whose id is 0
		// and whose text is null.
		STodaysWordText sTodaysWordTextIns = new STodaysWordText();
		bool isSucceedInTryGetValue = mTodaysWordTextStructDic.TryGetValue( id, out sTodaysWordTextIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sTodaysWordTextIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    /// <summary>
    /// Clear throws NullReferenceException if the dictionary was never created. After Clear,
    /// IsSetupEnd reports false and Setup accepts a new asset.
    /// </summary>
    public static void Clear()
	{
        mIsSetupEnd = false;
		mTodaysWordTextStructDic.Clear();
		mTodaysWordTextStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// This returns false without reading when the asset is null or data is already loaded.
		// Clear must come first to reload.
		if( null == textAsset ||
			null != mTodaysWordTextStructDic )
			return false;

		mTodaysWordTextStructDic = new Dictionary<int, STodaysWordText>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					STodaysWordText sTodaysWordTextIns = new STodaysWordText();
					while( true )
					{
					    sTodaysWordTextIns = new STodaysWordText();
 
 						// Each field is an Int16 byte count followed by the bytes. The text
 						// field's count is its UTF-8 byte length, not its character count.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTodaysWordTextIns.mId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sTodaysWordTextIns.mTextData = Getstring( readByte );

						// Only complete records are added. Reading past the end throws
						// EndOfStreamException, which the empty catch treats as the normal finish.
						// A repeated id throws from Add and stops Setup before the flag is set.
						mTodaysWordTextStructDic.Add( sTodaysWordTextIns.mId, sTodaysWordTextIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    Length = mTodaysWordTextStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	static int Getint( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	/// <summary>
	/// Decodes as UTF-8; a field that is exactly one NUL character becomes null rather than a
	/// string.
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
