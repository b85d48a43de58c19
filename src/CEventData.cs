/*
 * Builds an in-memory table of event records from a binary TextAsset and serves them by id. Setup
 * walks the asset's bytes record by record. It decodes each field from a length-prefixed chunk
 * with the private Get helpers and fills a static dictionary keyed by mId. Length and the setup
 * flag are set only once the bytes run out. GetData and the public dictionary are usable only
 * after a successful Setup, and Clear must run before Setup will load again.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

#pragma warning disable 0414
#pragma warning disable 0219
#pragma warning disable 0162

/// <summary>
/// 事件イベントデータ
/// </summary>
public static class CEventData
{
	/// <summary>
	/// Setup sets this true only when it finishes, and Clear sets it back to false; a Setup that
	/// throws part way leaves it false.
	/// </summary>
	static bool mIsSetupEnd = false;

	/// <summary>
	/// One decoded row. The field order here is the order Setup reads fields from each record, so
	/// adding or moving a field also changes the binary layout. String fields hold null when the
	/// data stored a single zero byte.
	/// </summary>
	public struct SEventData
	{
		public int        mId;
		public int        mTitleId;
		public bool       mIsUnManaged;
		public bool       mIsRecollection;
		public int        mGroupId;
		public int        mEventType;
		public int        mPriority;
		public int        mMapId;
		public bool       mIsPosition;
		public float      mPositionX;
		public float      mPositionY;
		public float      mPositionZ;
		public string     mFinishedEventCondition;
		public int        mIntervalDayCount;
		public int        mStartDate_Year;
		public int        mStartDate_Season;
		public int        mStartDate_Day;
		public int        mStartDate_Week;
		public int        mStartTime_Hour;
		public int        mStartTime_Minutes;
		public int        mEndDate_Year;
		public int        mEndDate_Season;
		public int        mEndDate_Day;
		public int        mEndDate_Week;
		public int        mEndTime_Hour;
		public int        mEndTime_Minutes;
		public bool       mIsDailyTime;
		public int        mWeather;
		public bool       mIsDontStartOnRainy;
		public int        mNpcId;
		public int        mNpcPresentItemId;
		public string     mNpcLikabilityCondition;
		public string     mNpcTotalLikabilityCondition;
		public int        mHaveItemId;
		public string     mPetLikabilityCondition;
		public int        mAfterEventDate_Year;
		public int        mAfterEventDate_Season;
		public int        mAfterEventDate_Day;
		public int        mAfterEventTime_Hour;
		public int        mAfterEventTime_Minutes;
	}

	/// <summary>
	/// Null before Setup and after Clear; Setup checks this to refuse a second load.
	/// </summary>
	public static Dictionary<int, SEventData> mEventDataStructDic;

	/// <summary>
	/// Record count captured at the end of Setup; Clear does not reset it.
	/// </summary>
	public static int Length { get; private set; }

	/// <summary>
	/// On a miss, TryGetValue writes the default struct into ret. An unknown id therefore logs an
	/// error, pauses the editor through Debug.Break, and still returns a zeroed record with null
	/// strings. Calling this before Setup dereferences a null dictionary and throws.
	/// </summary>
	public static SEventData GetData(int id)
	{
		SEventData ret = new SEventData();

		if(mEventDataStructDic.TryGetValue(id, out ret) == false)
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}

		return ret;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	/// <summary>
	/// Drops the table and the flag so a later Setup call can build a fresh one.
	/// </summary>
	public static void Clear()
	{
		mIsSetupEnd = false;

		if(mEventDataStructDic != null)
		{
			mEventDataStructDic.Clear();
			mEventDataStructDic = null;
		}
	}

    /// <summary>
    /// Returns false without reading when the asset is null or a table is already loaded; otherwise
    /// it parses every record and returns true.
    /// </summary>
    public static bool Setup(TextAsset textAsset)
    {
		if((textAsset == null) || (mEventDataStructDic != null))
		{
			return false;
		}

		mEventDataStructDic			= new Dictionary<int, SEventData>();

		using(var stream = new MemoryStream(textAsset.bytes))
		{
			using(var reader = new BinaryReader(stream))
			{
				try
				{
					byte[]  readByte = null;
					int     readSize = -1;
					// The loop has no exit condition of its own. It ends when ReadInt16 reaches
					// the end of the stream and throws EndOfStreamException, which the empty catch
					// below absorbs. If the data stops between two fields, the half-read record is
					// dropped because Add is never reached.
					while(true)
					{
                        SEventData st = new SEventData();

                        st = new SEventData();

						// Each field is a 16-bit byte count followed by that many bytes. Example:
						// an mId of 42 is stored as the count 04 00 and then 2A 00 00 00, so six
						// bytes are consumed and Getint yields 42 on a little-endian host.
						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mTitleId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						// Getbool looks only at the first payload byte: 00 gives false, any other
						// value gives true.
						st.mIsUnManaged = Getbool(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mIsRecollection = Getbool(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mGroupId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEventType = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mPriority = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mMapId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mIsPosition = Getbool(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mPositionX = Getfloat(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mPositionY = Getfloat(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mPositionZ = Getfloat(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						// Condition fields are UTF-8 text; Getstring maps a payload of one zero
						// byte to null.
						st.mFinishedEventCondition = Getstring(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mIntervalDayCount = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mStartDate_Year = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mStartDate_Season = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mStartDate_Day = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mStartDate_Week = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mStartTime_Hour = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mStartTime_Minutes = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEndDate_Year = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEndDate_Season = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEndDate_Day = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEndDate_Week = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEndTime_Hour = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEndTime_Minutes = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mIsDailyTime = Getbool(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mWeather = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mIsDontStartOnRainy = Getbool(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mNpcId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mNpcPresentItemId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mNpcLikabilityCondition = Getstring(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mNpcTotalLikabilityCondition = Getstring(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mHaveItemId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mPetLikabilityCondition = Getstring(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mAfterEventDate_Year = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mAfterEventDate_Season = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mAfterEventDate_Day = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mAfterEventTime_Hour = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mAfterEventTime_Minutes = Getint(readByte);

						// A repeated mId makes Add throw ArgumentException, which the
						// EndOfStreamException handler does not catch. Setup then throws with the
						// dictionary left non-null and partly filled, and the flag stays false.
						// Further Setup calls return false until Clear runs.
						mEventDataStructDic.Add(st.mId, st);
					}
				}
				catch(EndOfStreamException e)
				{
				}
			}
		}

		// Counted after the loop, so Length equals the number of records actually added.
		Length = mEventDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	/// <summary>
	/// Reads the first four payload bytes in the host's byte order; a payload shorter than four
	/// bytes makes BitConverter throw an ArgumentException.
	/// </summary>
	private static int Getint(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// Decodes the whole payload as UTF-8. A payload of exactly one zero byte decodes to "\0" and
	/// is returned as null, the stored form of an absent string.
	/// </summary>
	private static string Getstring(byte[] readByte)
	{
	    string value = System.Text.Encoding.UTF8.GetString(readByte);
        return ((value == "\0")? null: value);
	}

	private static float Getfloat(byte[] readByte)
	{
	    return System.BitConverter.ToSingle(readByte, 0);
	}

	private static double Getdouble(byte[] readByte)
	{
	    return System.BitConverter.ToDouble(readByte, 0);
	}
	private static short Getshort(byte[] readByte)
	{
	    return System.BitConverter.ToInt16(readByte, 0);
	}

	private static ushort Getushort(byte[] readByte)
	{
	    return System.BitConverter.ToUInt16(readByte, 0);
	}

	/// <summary>
	/// Reads a 4-byte integer exactly as Getint does.
	/// </summary>
	private static int Getenum(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	private static int Getbit(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// True when the first payload byte is nonzero; any further bytes are ignored.
	/// </summary>
	private static bool Getbool(byte[] readByte)
	{
	    return System.BitConverter.ToBoolean(readByte, 0);
	}
}
