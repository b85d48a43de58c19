/*
 * Reads fishing-spot fish entries from a binary TextAsset into a static dictionary keyed by mId.
 * Each entry gives a point id, fish id, max count, season, start and end time, weather and five
 * weights. Setup turns every field from a 16-bit length prefix plus payload into an int and loops
 * until the stream ends, then records Length and sets the setup flag. GetData serves entries
 * afterwards, and Clear must be called before the table can be loaded again.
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
public static class CFishingPointData
{
	/// <summary>
	/// Becomes true only when Setup finishes; a Setup that throws leaves it false.
	/// </summary>
	static bool mIsSetupEnd = false;

	public struct SFishingPointData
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
	/// Null until Setup and after Clear; Setup's null check on it is what blocks a reload.
	/// </summary>
	public static Dictionary<int, SFishingPointData> mFishingPointDataStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// TryGetValue resets ret to default on a miss, so an absent id yields zeros after the error
	/// log and Debug.Break.
	/// </summary>
	public static SFishingPointData GetData(int id)
	{
		SFishingPointData ret = new SFishingPointData();

		if(mFishingPointDataStructDic.TryGetValue(id, out ret) == false)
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

		if(mFishingPointDataStructDic != null)
		{
			mFishingPointDataStructDic.Clear();
			mFishingPointDataStructDic = null;
		}
	}

    public static bool Setup(TextAsset textAsset)
    {
		// Returns false for a null asset or an already loaded table, leaving the current table as
		// it is.
		if((textAsset == null) || (mFishingPointDataStructDic != null))
		{
			return false;
		}

		mFishingPointDataStructDic			= new Dictionary<int, SFishingPointData>();

		using(var stream = new MemoryStream(textAsset.bytes))
		{
			using(var reader = new BinaryReader(stream))
			{
				try
				{
					byte[]  readByte = null;
					int     readSize = -1;
					// No condition ends this loop. The EndOfStreamException thrown by ReadInt16
					// past the last byte does, and the catch below swallows it.
					while(true)
					{
                        SFishingPointData st = new SFishingPointData();

                        st = new SFishingPointData();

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
						// The five weights are plain integers read in order; no range or sum check
						// is applied to them here.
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

						// Duplicate mId values raise ArgumentException out of Setup, outside the
						// EndOfStreamException catch, so the flag stays false.
						mFishingPointDataStructDic.Add(st.mId, st);
					}
				}
				catch(EndOfStreamException e)
				{
				}
			}
		}

		// Set after parsing, so it counts stored entries; Clear leaves it unchanged.
		Length = mFishingPointDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	/// <summary>
	/// Needs at least four payload bytes; fewer make BitConverter throw an ArgumentException.
	/// </summary>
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
