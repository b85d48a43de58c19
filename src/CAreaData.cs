/*
 * Loads records of forty-two integers from a binary TextAsset into a static dictionary keyed by
 * the first integer, and returns them by id. Each record is a key, a second id, then twenty Bgm
 * ids and twenty SE ids, arranged by season and by condition within each season. Setup fills the
 * dictionary by reading length-prefixed fields until the stream runs out, then sets Length and the
 * setup flag. GetData and Clear depend on that dictionary existing. Clear drops it to null so that
 * a later Setup can reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class CAreaData
{
	/// <summary>
	/// Field order here is the order in the asset, and Setup assigns them one by one in the same
	/// sequence. Moving or adding a field means changing both the data and Setup. A record of
	/// four-byte values spans 42 × 6 = 252 bytes.
	/// </summary>
	public struct SAreaData
	{
		public int mId;

		public int mNameId;

		/// <summary>
		/// Bgm ids run Spring, Summer, Autumn, Winter. Each season gives Day, Night, BadWeather,
		/// SkalWeather, TyphoonWeather, for twenty fields in total.
		/// </summary>
		public int mSpringDayBgmId;

		public int mSpringNightBgmId;

		public int mSpringBadWeatherBgmId;

		public int mSpringSkalWeatherBgmId;

		public int mSpringTyphoonWeatherBgmId;

		public int mSummerDayBgmId;

		public int mSummerNightBgmId;

		public int mSummerBadWeatherBgmId;

		public int mSummerSkalWeatherBgmId;

		public int mSummerTyphoonWeatherBgmId;

		public int mAutumnDayBgmId;

		public int mAutumnNightBgmId;

		public int mAutumnBadWeatherBgmId;

		public int mAutumnSkalWeatherBgmId;

		public int mAutumnTyphoonWeatherBgmId;

		public int mWinterDayBgmId;

		public int mWinterNightBgmId;

		public int mWinterBadWeatherBgmId;

		public int mWinterSkalWeatherBgmId;

		public int mWinterTyphoonWeatherBgmId;

		/// <summary>
		/// SE ids repeat the same season and condition layout as the Bgm block, so they also take
		/// twenty fields.
		/// </summary>
		public int mSpringDaySEId;

		public int mSpringNightSEId;

		public int mSpringBadWeatherSEId;

		public int mSpringSkalWeatherSeId;

		public int mSpringTyphoonWeatherSeId;

		public int mSummerDaySEId;

		public int mSummerNightSEId;

		public int mSummerBadWeatherSEId;

		public int mSummerSkalWeatherSeId;

		public int mSummerTyphoonWeatherSeId;

		public int mAutumnDaySEId;

		public int mAutumnNightSEId;

		public int mAutumnBadWeatherSEId;

		public int mAutumnSkalWeatherSeId;

		public int mAutumnTyphoonWeatherSeId;

		public int mWinterDaySEId;

		public int mWinterNightSEId;

		public int mWinterBadWeatherSEId;

		public int mWinterSkalWeatherSeId;

		public int mWinterTyphoonWeatherSeId;
	}

	private static bool mIsSetupEnd;

	/// <summary>
	/// Null before Setup and after Clear. Setup uses that null state to decide whether loading is
	/// allowed.
	/// </summary>
	public static Dictionary<int, SAreaData> mAreaDataStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// Looks up id among the mId keys. A missing id logs an error, pauses the editor through
	/// Debug.Break, and returns a struct whose forty-two ids are all zero.
	/// </summary>
	public static SAreaData GetData(int id)
	{
		SAreaData value = default(SAreaData);
		if (!mAreaDataStructDic.TryGetValue(id, out value))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return value;
	}

	/// <summary>
	/// Set at the end of Setup and cleared by Clear. A Setup aborted by a duplicate key never sets
	/// it.
	/// </summary>
	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	/// <summary>
	/// Calling Clear before any Setup dereferences a null dictionary and throws. Length still
	/// reports the previous count afterwards.
	/// </summary>
	public static void Clear()
	{
		mIsSetupEnd = false;
		mAreaDataStructDic.Clear();
		mAreaDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Returns false without reading if the asset is null or destroyed, or if a table is
		// already loaded.
		if (!textAsset || mAreaDataStructDic != null)
		{
			return false;
		}
		// The dictionary is created before parsing begins. From this point on, repeated Setup
		// calls are refused even if parsing later fails.
		mAreaDataStructDic = new Dictionary<int, SAreaData>();
		using (MemoryStream input = new MemoryStream(textAsset.bytes))
		{
			using (BinaryReader binaryReader = new BinaryReader(input))
			{
				try
				{
					byte[] readByte = null;
					int num = -1;
					// Only EndOfStreamException from ReadInt16 stops the loop quietly. A record
					// that ends mid-way is dropped, and a short field payload makes the converter
					// throw instead.
					while (true)
					{
						SAreaData item = default(SAreaData);
						// Each field is a little-endian Int16 byte count followed by that many
						// payload bytes. For example, 04 00 0A 00 00 00 sets mId to 10 on a
						// little-endian machine.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mNameId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						// The twenty Bgm fields start here in the season and condition order the
						// struct lists.
						item.mSpringDayBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringNightBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringBadWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringSkalWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringTyphoonWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerDayBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerNightBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerBadWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerSkalWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerTyphoonWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnDayBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnNightBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnBadWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnSkalWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnTyphoonWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterDayBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterNightBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterBadWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterSkalWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterTyphoonWeatherBgmId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						// The twenty SE fields start here and follow the same ordering as the Bgm
						// block.
						item.mSpringDaySEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringNightSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringBadWeatherSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringSkalWeatherSeId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSpringTyphoonWeatherSeId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerDaySEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerNightSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerBadWeatherSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerSkalWeatherSeId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mSummerTyphoonWeatherSeId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnDaySEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnNightSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnBadWeatherSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnSkalWeatherSeId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mAutumnTyphoonWeatherSeId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterDaySEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterNightSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterBadWeatherSEId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterSkalWeatherSeId = Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mWinterTyphoonWeatherSeId = Getint(readByte);
						// The record is keyed by mId. If an mId appears twice, Add throws out of
						// Setup, and Length and the setup flag stay unchanged.
						mAreaDataStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException)
				{
				}
			}
		}
		// Counts stored records, not bytes read, so a trailing partial record does not add to it.
		Length = mAreaDataStructDic.Count;
		mIsSetupEnd = true;
		return true;
	}

	/// <summary>
	/// Converts the first four bytes in the machine's byte order. Shorter arrays throw, and longer
	/// ones are read only up to four bytes.
	/// </summary>
	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// Decodes UTF-8. A one-character NUL payload is treated as null, and any other text is
	/// returned as decoded.
	/// </summary>
	private static string Getstring(byte[] readByte)
	{
		string @string = Encoding.UTF8.GetString(readByte);
		return (!(@string == "\0")) ? @string : null;
	}

	/// <summary>
	/// Needs four bytes, which are interpreted as an IEEE single-precision value.
	/// </summary>
	private static float Getfloat(byte[] readByte)
	{
		return BitConverter.ToSingle(readByte, 0);
	}

	/// <summary>
	/// Needs eight bytes, which are interpreted as an IEEE double-precision value.
	/// </summary>
	private static double Getdouble(byte[] readByte)
	{
		return BitConverter.ToDouble(readByte, 0);
	}

	/// <summary>
	/// Needs two bytes. The value is signed, so FF FF gives -1.
	/// </summary>
	private static short Getshort(byte[] readByte)
	{
		return BitConverter.ToInt16(readByte, 0);
	}

	/// <summary>
	/// Needs two bytes. The value is unsigned, so FF FF gives 65535.
	/// </summary>
	private static ushort Getushort(byte[] readByte)
	{
		return BitConverter.ToUInt16(readByte, 0);
	}

	/// <summary>
	/// Decoded exactly like Getint, as a four-byte signed integer.
	/// </summary>
	private static int Getenum(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// Also a four-byte signed integer read, the same as Getint.
	/// </summary>
	private static int Getbit(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// Reads only the first byte. Any nonzero value gives true.
	/// </summary>
	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
