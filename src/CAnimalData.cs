/*
 * Loads records of eleven integers followed by six floats from a binary TextAsset into a static
 * dictionary keyed by the first integer, and serves lookups from it. Setup reads length-prefixed
 * fields in struct order until ReadInt16 runs out of data, then records the count and marks
 * loading done. GetData and Clear both need a loaded dictionary. Clear resets it to null so that
 * Setup may run again. The private converters turn each field's bytes into a value in the
 * machine's byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class CAnimalData
{
	/// <summary>
	/// Declaration order is file order: eleven ints, then six floats. With four-byte values and
	/// two-byte prefixes, one record spans 17 × 6 = 102 bytes.
	/// </summary>
	public struct SAnimalData
	{
		public int mAnimalId;

		public int mHarvestUseItemId;

		public int mNameId;

		public int mHarvestItemId;

		public int mHarvestInterval;

		public int mGatheringId;

		public int mGrowthDays;

		public int mPregnancyDays;

		public int mSnackItemId;

		public int mSpecialHarvestItemId;

		public int mSpecialGatheringId;

		public float mSpeed;

		public float mShadowPositionX;

		public float mShadowPositionY;

		public float mShadowPositionZ;

		public float mShadowScaleX;

		public float mShadowScaleZ;
	}

	private static bool mIsSetupEnd;

	public static Dictionary<int, SAnimalData> mAnimalDataStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// The id is matched against mAnimalId, the dictionary key. A miss logs an error, pauses the
	/// editor through Debug.Break and returns an all-zero struct, with zero speed and zero shadow
	/// scale.
	/// </summary>
	public static SAnimalData GetData(int id)
	{
		SAnimalData value = default(SAnimalData);
		if (!mAnimalDataStructDic.TryGetValue(id, out value))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return value;
	}

	/// <summary>
	/// True only from the end of a successful Setup until the next Clear. A Setup that throws
	/// partway leaves it false.
	/// </summary>
	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	/// <summary>
	/// Throws if Setup has never created the dictionary. Length is not reset.
	/// </summary>
	public static void Clear()
	{
		mIsSetupEnd = false;
		mAnimalDataStructDic.Clear();
		mAnimalDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Unity's bool conversion treats a destroyed asset like null. A second Setup without a
		// Clear in between returns false and keeps the old data.
		if (!textAsset || mAnimalDataStructDic != null)
		{
			return false;
		}
		mAnimalDataStructDic = new Dictionary<int, SAnimalData>();
		using (MemoryStream input = new MemoryStream(textAsset.bytes))
		{
			using (BinaryReader binaryReader = new BinaryReader(input))
			{
				try
				{
					byte[] readByte = null;
					int num = -1;
					// Ends when ReadInt16 throws at the end of the stream. A record cut off before
					// its last prefix is discarded without an error.
					while (true)
					{
						SAnimalData item = default(SAnimalData);
						// The length prefix is signed, so a count above 32767 reads as negative
						// and ReadBytes throws. A count of 0 gives an empty array, which the
						// converter rejects.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAnimalId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mHarvestUseItemId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mNameId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mHarvestItemId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mHarvestInterval = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mGatheringId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mGrowthDays = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mPregnancyDays = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSnackItemId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpecialHarvestItemId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpecialGatheringId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						// The float fields start here. Each one is decoded by Getfloat from the
						// first four bytes of its payload.
						item.mSpeed = Getfloat(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mShadowPositionX = Getfloat(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mShadowPositionY = Getfloat(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mShadowPositionZ = Getfloat(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mShadowScaleX = Getfloat(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mShadowScaleZ = Getfloat(readByte);
						// Add throws on a repeated mAnimalId. That exception is not caught, so
						// Setup leaves the partial dictionary in place and returns nothing.
						mAnimalDataStructDic.Add(item.mAnimalId, item);
					}
				}
				catch (EndOfStreamException)
				{
				}
			}
		}
		// Count of distinct keys actually stored, which is set only after every record has loaded.
		Length = mAnimalDataStructDic.Count;
		mIsSetupEnd = true;
		return true;
	}

	/// <summary>
	/// Needs at least four bytes. Extra bytes after the first four are ignored.
	/// </summary>
	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// Decodes UTF-8. A payload that is exactly one NUL character maps to null.
	/// </summary>
	private static string Getstring(byte[] readByte)
	{
		string @string = Encoding.UTF8.GetString(readByte);
		return (!(@string == "\0")) ? @string : null;
	}

	/// <summary>
	/// Reinterprets the first four bytes as an IEEE single in the machine's byte order. For
	/// example, 00 00 80 3F gives 1.0 on little-endian hardware.
	/// </summary>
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

	/// <summary>
	/// True when the first byte is nonzero. Only one byte is needed.
	/// </summary>
	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
