/*
 * Holds fish definitions read from a binary TextAsset, one record of eleven fields per fish, in a
 * static dictionary keyed by mId. Setup reads each field as a 16-bit byte count followed by its
 * payload and decodes it with Getint or Getbool, repeating until the stream ends. GetData then
 * looks rows up. Clear empties the table and must precede any reload.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

#pragma warning disable 0414
#pragma warning disable 0219
#pragma warning disable 0162

/// <summary>
/// 釣りシステム魚データ
/// </summary>
public static class CFishData
{
	static bool mIsSetupEnd = false;

	/// <summary>
	/// Field order matches the read order in Setup; mIsRandomQuality is the only bool, and every
	/// other field is a 4-byte integer.
	/// </summary>
	public struct SFishData
	{
		public int        mId;
		public int        mItemId;
		public bool       mIsRandomQuality;
		public int        mQuality;
		public int        mSeason;
		public int        mStartTime;
		public int        mEndTime;
		public int        mWeather;
		public int        mPickPattern;
		public int        mSilhouetteId;
		public int        mBiteTime;
	}

	public static Dictionary<int, SFishData> mFishDataStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// On an unknown id, TryGetValue leaves ret as the default struct, so the caller gets zeros
	/// after the error log and editor pause; before Setup the null dictionary makes this throw.
	/// </summary>
	public static SFishData GetData(int id)
	{
		SFishData ret = new SFishData();

		if(mFishDataStructDic.TryGetValue(id, out ret) == false)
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

		if(mFishDataStructDic != null)
		{
			mFishDataStructDic.Clear();
			mFishDataStructDic = null;
		}
	}

    public static bool Setup(TextAsset textAsset)
    {
		// A second call without Clear returns false and keeps the existing table.
		if((textAsset == null) || (mFishDataStructDic != null))
		{
			return false;
		}

		mFishDataStructDic			= new Dictionary<int, SFishData>();

		using(var stream = new MemoryStream(textAsset.bytes))
		{
			using(var reader = new BinaryReader(stream))
			{
				try
				{
					byte[]  readByte = null;
					int     readSize = -1;
					// Ends when ReadInt16 throws EndOfStreamException at the end of the bytes,
					// which is caught and ignored below; a record cut off between fields is not
					// stored.
					while(true)
					{
                        SFishData st = new SFishData();

                        st = new SFishData();

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mItemId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						// Only the first payload byte decides the bool: zero is false, anything
						// else is true.
						st.mIsRandomQuality = Getbool(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mQuality = Getint(readByte);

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
						st.mPickPattern = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mSilhouetteId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mBiteTime = Getint(readByte);

						// A repeated mId throws ArgumentException out of Setup, leaving
						// mIsSetupEnd false and the dictionary partly filled.
						mFishDataStructDic.Add(st.mId, st);
					}
				}
				catch(EndOfStreamException e)
				{
				}
			}
		}

		// Counts the rows actually stored, taken after parsing stops.
		Length = mFishDataStructDic.Count;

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
