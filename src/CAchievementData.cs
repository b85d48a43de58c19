/*
 * Loads fixed-layout records of six integers from a binary TextAsset into a static dictionary
 * keyed by the first field, and answers lookups from it. Setup must succeed before GetData or
 * Clear is called, because both use the dictionary without a null check. Clear sets the dictionary
 * back to null, which lets Setup load again. Each field in the asset is stored as a length prefix
 * followed by its bytes, in the same order the struct declares them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class CAchievementData
{
	/// <summary>
	/// Fields are read in declaration order, so the asset must list them in this order. With
	/// four-byte values, one record takes 6 × (2 + 4) = 36 bytes.
	/// </summary>
	public struct SAchievementData
	{
		public int mId;

		public int mParentId;

		public int mNameId;

		public int mLogTextId;

		public int mRewardItemId;

		public int mRewardItemCount;
	}

	private static bool mIsSetupEnd;

	public static Dictionary<int, SAchievementData> mAchievementDataStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// Returns the record stored under id. If id is missing, it logs an error, calls Debug.Break
	/// (which pauses play in the editor) and returns the default struct with every field zero.
	/// </summary>
	public static SAchievementData GetData(int id)
	{
		SAchievementData value = default(SAchievementData);
		if (!mAchievementDataStructDic.TryGetValue(id, out value))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return value;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	/// <summary>
	/// Needs a prior Setup, because it calls Clear on the dictionary. Length keeps its last value.
	/// </summary>
	public static void Clear()
	{
		mIsSetupEnd = false;
		mAchievementDataStructDic.Clear();
		mAchievementDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// A null or destroyed asset, or a table that is already loaded and not yet cleared, makes
		// Setup return false without reading anything.
		if (!textAsset || mAchievementDataStructDic != null)
		{
			return false;
		}
		mAchievementDataStructDic = new Dictionary<int, SAchievementData>();
		using (MemoryStream input = new MemoryStream(textAsset.bytes))
		{
			using (BinaryReader binaryReader = new BinaryReader(input))
			{
				try
				{
					byte[] readByte = null;
					int num = -1;
					// Only an end of stream hit by ReadInt16 ends the loop quietly. Any record
					// that was partly read at that point is dropped.
					while (true)
					{
						SAchievementData item = default(SAchievementData);
						// Each field is an Int16 byte count followed by that many bytes. For
						// example, 04 00 followed by 2A 00 00 00 gives 42 on a little-endian
						// machine.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mParentId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mNameId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mLogTextId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mRewardItemId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mRewardItemCount = Getint(readByte);
						// A repeated mId makes Add throw, and that exception leaves Setup. The
						// dictionary stays non-null, so later Setup calls return false until Clear
						// runs.
						mAchievementDataStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException)
				{
				}
			}
		}
		// Length and the setup flag are set only after the whole asset has been read.
		Length = mAchievementDataStructDic.Count;
		mIsSetupEnd = true;
		return true;
	}

	/// <summary>
	/// Reads the first four bytes in the machine's byte order and ignores any extra bytes. A
	/// shorter array, as a truncated final field gives, makes BitConverter throw.
	/// </summary>
	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	private static string Getstring(byte[] readByte)
	{
		string @string = Encoding.UTF8.GetString(readByte);
		// A field holding exactly one NUL character decodes to null instead of a one-character
		// string.
		return (!(@string == "\0")) ? @string : null;
	}

	private static float Getfloat(byte[] readByte)
	{
		return BitConverter.ToSingle(readByte, 0);
	}

	private static double Getdouble(byte[] readByte)
	{
		return BitConverter.ToDouble(readByte, 0);
	}

	private static short Getshort(byte[] readByte)
	{
		return BitConverter.ToInt16(readByte, 0);
	}

	private static ushort Getushort(byte[] readByte)
	{
		return BitConverter.ToUInt16(readByte, 0);
	}

	private static int Getenum(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	private static int Getbit(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
