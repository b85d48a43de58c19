/*
 * Loads bug definitions from a binary TextAsset into a static dictionary keyed by mId, using the
 * same Setup, GetData, IsSetupEnd and Clear cycle as the other table loaders. Setup fills the
 * dictionary and Length once, GetData looks entries up, and Clear drops the dictionary so a fresh
 * Setup is accepted. Each record is 17 length-prefixed fields read in a fixed order, mixing int,
 * float and bool values.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CBugData
{
	public struct SBugData
	{
		public int mId;
		public int mItemId;
		public bool mIsRandomQuality;
		public int mQuality;
		public int mSeason;
		public int mStartTime;
		public int mEndTime;
		public int mWeather;
		public int mActionPatternId;
		public float mMoveSpeed;
		public int mSoundId;
		public float mShadowPositionX;
		public float mShadowPositionY;
		public float mShadowPositionZ;
		public float mShadowScaleX;
		public float mShadowScaleZ;
		public int mBugRaceId;
	}

	public static Dictionary<int, SBugData>	mBugDataStructDic;
	public static int Length { get; private set; }
	/// <summary>
	/// Set only after parsing finishes without an exception; IsSetupEnd reports it.
	/// </summary>
	static bool	mIsSetupEnd = false;

	public static SBugData	GetData( int id)
	{
		SBugData	cTable = new SBugData();

		// TryGetValue leaves cTable at its default on a miss, so an unknown id returns a record of
		// zeros and false values after the logged error and the editor pause.
		if( mBugDataStructDic.TryGetValue( id, out cTable) == false)
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}

		return	cTable;
	}

	public static bool	IsSetupEnd()
	{
		return	mIsSetupEnd;
	}

	public static void	Clear()
	{
		mIsSetupEnd = false;
		// Requires a loaded dictionary, because it is null before Setup and after a previous
		// Clear. Length keeps its last value.
		mBugDataStructDic.Clear();
		mBugDataStructDic = null;
	}

	public static bool	Setup( TextAsset textAsset)
	{
		if( !textAsset || mBugDataStructDic != null)
		{
			return	false;
		}
 
		mBugDataStructDic = new Dictionary<int, SBugData>();

		using (MemoryStream	cMemoryStream = new MemoryStream( textAsset.bytes))
		{
			using (BinaryReader	cReader = new BinaryReader( cMemoryStream))
			{
				try
				{

					byte[]	byteList = null;
					int		size = -1;

					// Each pass reads one full record. If the data ends between fields, ReadInt16
					// throws before Add runs, so a trailing partial record is dropped rather than
					// stored.
					while( true)
					{
						SBugData	cTable = new SBugData();

						// mid mId
						size = cReader.ReadInt16();
						// Example: prefix bytes 04 00 give size 4, and the next four bytes 0A 00
						// 00 00 become 10 through Getint on a little-endian machine. A larger size
						// is consumed, but only the leading bytes are read.
						byteList = cReader.ReadBytes( size);
						cTable.mId = Getint( byteList);

						// mid mItemId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mItemId = Getint( byteList);

						// mid mIsRandomQuality
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						// Getbool returns true when the first byte is nonzero, so one payload byte
						// is enough for this field.
						cTable.mIsRandomQuality = Getbool( byteList);

						// mid mQuality
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mQuality = Getint( byteList);

						// mid mSeason
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mSeason = Getint( byteList);

						// mid mStartTime
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mStartTime = Getint( byteList);

						// mid mEndTime
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mEndTime = Getint( byteList);

						// mid mWeather
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mWeather = Getint( byteList);

						// mid mActionPatternId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mActionPatternId = Getint( byteList);

						// mid mMoveSpeed
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						// Floats are read as four-byte single-precision values through
						// BitConverter.ToSingle.
						cTable.mMoveSpeed = Getfloat( byteList);

						// mid mSoundId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mSoundId = Getint( byteList);

						// mid mShadowPositionX
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mShadowPositionX = Getfloat( byteList);

						// mid mShadowPositionY
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mShadowPositionY = Getfloat( byteList);

						// mid mShadowPositionZ
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mShadowPositionZ = Getfloat( byteList);

						// mid mShadowScaleX
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mShadowScaleX = Getfloat( byteList);

						// mid mShadowScaleZ
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mShadowScaleZ = Getfloat( byteList);

						// mid mBugRaceId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mBugRaceId = Getint( byteList);



						// Add throws ArgumentException on a repeated mId. That exception is not
						// caught here, so Setup exits with the dictionary partly filled and the
						// setup flag still false.
						mBugDataStructDic.Add( cTable.mId, cTable);
					}
				}
				catch( EndOfStreamException)
				{
				}
			}
		}

		// Length counts the distinct stored ids, which equals the number of complete records read.
		Length = mBugDataStructDic.Count;
		mIsSetupEnd = true;

		return	true;
	}

	static int Getint( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static string Getstring( byte[] readByte) { string text = Encoding.UTF8.GetString( readByte); return ( text == "\0") ? default( string) : text; }
	static float Getfloat( byte[] readByte) { return System.BitConverter.ToSingle( readByte, 0); }
	static double Getdouble( byte[] readByte) { return System.BitConverter.ToDouble( readByte, 0); }
	static short Getshort( byte[] readByte) { return System.BitConverter.ToInt16( readByte, 0); }
	static ushort Getushort( byte[] readByte) { return System.BitConverter.ToUInt16( readByte, 0); }
	static int Getenum( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static int Getbit( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static bool Getbool( byte[] readByte) { return System.BitConverter.ToBoolean( readByte, 0); }

}
