/*
 * Loads per-spot fish rows from a binary TextAsset into a static dictionary under each row's own
 * mId. Each row links a point id to a fish id, with a max count, season, time window, weather and
 * five integer weights. Setup decodes thirteen length-prefixed integer fields per row until the
 * bytes run out. GetData reads rows back, and Clear releases the table so Setup can run again.
 * Several rows can share a mPointId, since only mId must be unique.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

#pragma warning disable 0414
#pragma warning disable 0219
#pragma warning disable 0162

/// <summary>
/// 釣りスポットごとの釣りが可能な魚リスト(出現率)
/// </summary>
public static class CFishingPoint
{
	static bool mIsSetupEnd = false;

	/// <summary>
	/// All thirteen fields are 4-byte integers read in this order; the layout matches
	/// CFishingPointData field for field.
	/// </summary>
	public struct SFishingPoint
	{
		public int        mId;
		public int        mPointId;
		public int        mFishId;
		public int        mMaxCount;
		public int        mSeason;
		public int        mStartTime;
		public int        mEndTime;
		public int        mWeather;
		public int        mWeight1;
		public int        mWeight2;
		public int        mWeight3;
		public int        mWeight4;
		public int        mWeight5;
	}

	/// <summary>
	/// Keyed by mId, not mPointId, so finding every fish for one spot means scanning the values.
	/// </summary>
	public static Dictionary<int, SFishingPoint> mFishingPointStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// Unknown ids log an error, pause the editor and return an all-zero row; calling before Setup
	/// throws on the null dictionary.
	/// </summary>
	public static SFishingPoint GetData(int id)
	{
		SFishingPoint ret = new SFishingPoint();

		if(mFishingPointStructDic.TryGetValue(id, out ret) == false)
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

	public static void Clear()
	{
		mIsSetupEnd = false;

		if(mFishingPointStructDic != null)
		{
			mFishingPointStructDic.Clear();
			mFishingPointStructDic = null;
		}
	}

    public static bool Setup(TextAsset textAsset)
    {
		// Refuses a null asset, or a second load before Clear, by returning false.
		if((textAsset == null) || (mFishingPointStructDic != null))
		{
			return false;
		}

		mFishingPointStructDic			= new Dictionary<int, SFishingPoint>();

		using(var stream = new MemoryStream(textAsset.bytes))
		{
			using(var reader = new BinaryReader(stream))
			{
				try
				{
					byte[]  readByte = null;
					int     readSize = -1;
					// Runs until ReadInt16 at the end of the stream throws EndOfStreamException; a
					// row cut off between fields is discarded.
					while(true)
					{
                        SFishingPoint st = new SFishingPoint();

                        st = new SFishingPoint();

						// Example: the count 04 00 followed by 07 00 00 00 sets mId to 7 on a
						// little-endian host.
						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mPointId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mFishId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mMaxCount = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mSeason = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mStartTime = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mEndTime = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mWeather = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mWeight1 = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mWeight2 = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mWeight3 = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mWeight4 = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mWeight5 = Getint(readByte);

						// A duplicate mId throws ArgumentException, which escapes Setup and leaves
						// the flag false with a partly filled dictionary.
						mFishingPointStructDic.Add(st.mId, st);
					}
				}
				catch(EndOfStreamException e)
				{
				}
			}
		}

		Length = mFishingPointStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	private static int Getint(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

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

	private static int Getenum(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	private static int Getbit(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	private static bool Getbool(byte[] readByte)
	{
	    return System.BitConverter.ToBoolean(readByte, 0);
	}
}
