/*
 * Loads the tackle shop list from a binary TextAsset into a static dictionary keyed by mId; each
 * row is an id, an item id and a price. Setup reads three length-prefixed int fields per row until
 * the stream ends, and only then sets Length and the setup flag that IsSetupEnd reports. Clear
 * must run before Setup will accept new data.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

#pragma warning disable 0414
#pragma warning disable 0219
#pragma warning disable 0162

/// <summary>
/// 釣具店データ
/// </summary>
public static class CFishingTackleShopData
{
	static bool mIsSetupEnd = false;

	public struct SFishingTackleShopData
	{
		public int        mId;
		public int        mItemId;
		public int        mPrice;
	}

	public static Dictionary<int, SFishingTackleShopData> mFishingTackleShopDataStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// A missing id is logged, pauses the editor, and gives the caller a row with price 0; before
	/// Setup the call throws on the null dictionary.
	/// </summary>
	public static SFishingTackleShopData GetData(int id)
	{
		SFishingTackleShopData ret = new SFishingTackleShopData();

		if(mFishingTackleShopDataStructDic.TryGetValue(id, out ret) == false)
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

		if(mFishingTackleShopDataStructDic != null)
		{
			mFishingTackleShopDataStructDic.Clear();
			mFishingTackleShopDataStructDic = null;
		}
	}

    public static bool Setup(TextAsset textAsset)
    {
		// Returns false when the asset is null or the shop list is already loaded.
		if((textAsset == null) || (mFishingTackleShopDataStructDic != null))
		{
			return false;
		}

		mFishingTackleShopDataStructDic			= new Dictionary<int, SFishingTackleShopData>();

		using(var stream = new MemoryStream(textAsset.bytes))
		{
			using(var reader = new BinaryReader(stream))
			{
				try
				{
					byte[]  readByte = null;
					int     readSize = -1;
					// Ends when ReadInt16 throws EndOfStreamException at the end of the data; a
					// row missing its item id or price is dropped.
					while(true)
					{
                        SFishingTackleShopData st = new SFishingTackleShopData();

                        st = new SFishingTackleShopData();

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mItemId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						// Example: the count 04 00 followed by 2C 01 00 00 gives a price of 300 on
						// a little-endian host.
						st.mPrice = Getint(readByte);

						// A repeated mId makes Add throw ArgumentException, which escapes Setup
						// and leaves the flag false.
						mFishingTackleShopDataStructDic.Add(st.mId, st);
					}
				}
				catch(EndOfStreamException e)
				{
				}
			}
		}

		Length = mFishingTackleShopDataStructDic.Count;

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
