/*
 * Loads the furniture-type table, a name ID per type value, from a binary TextAsset into a static
 * dictionary and answers lookups from it. Setup must run before GetData or Clear; after Clear the
 * dictionary is null and Setup may load again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using TextAsset = UnityEngine.TextAsset;
public static class CFurnitureTypeData
{
	/// <summary>
	/// Values run 0 to 15 in declaration order, so MAX is 16, the number of types listed.
	/// </summary>
	public enum FURNITURE_TYPE		// Generated from(E_FURNITURE_TYPE)
	{
	INTERIOR,	// 0
	CHAIR,	// 1
	BED,	// 2
	CHEST,	// 3
	LAMP,	// 4
	WALL,	// 5
	FLOOR,	// 6
	SPRINKLER,	// 7
	FENCE,	// 8
	GATE,	// 9
	ARCH,	// 10
	EXTERIOR,	// 11
	ROAD,	// 12
	JUKEBOX,	// 13
	OUTJUKEBOX,	// 14
	OUTCHAIR,	// 15
	MAX,
	}

	public struct SFurnitureTypeData
	{
		public int mFURNITURE_TYPE;	// FURNITURE_TYPEデータ ( Generated from E_FURNITURE_TYPE )
		public int mNameId;	// FURNITURE_TYPE名
	};

	public static Dictionary<int, SFurnitureTypeData> mFurnitureTypeDataStructDic;
	static bool mIsSetupEnd = false;
	public static int Length { get; private set; }

	/// <summary>
	/// For an id not in the table it logs, pauses the editor and returns a record with both fields
	/// zero.
	/// </summary>
	public static SFurnitureTypeData GetData(int id)
	{
		SFurnitureTypeData SFurnitureTypeDataStruct = new SFurnitureTypeData();
		if (!mFurnitureTypeDataStructDic.TryGetValue(id, out SFurnitureTypeDataStruct))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return SFurnitureTypeDataStruct;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	public static void Clear()
	{
		mIsSetupEnd = false;
		mFurnitureTypeDataStructDic.Clear();
		mFurnitureTypeDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Rejects a null asset and any call while a table is loaded, returning false.
		if (textAsset == null || mFurnitureTypeDataStructDic != null) return false;

		mFurnitureTypeDataStructDic = new Dictionary<int, SFurnitureTypeData>();

		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes))
		{
			using (BinaryReader readBinary = new BinaryReader(memoryStream))
			{
				try
				{
					byte[] readByte = null;
					int ReadSize = -1;

					while (true)
					{
					SFurnitureTypeData SFurnitureTypeDataStruct = new SFurnitureTypeData();
					SFurnitureTypeDataStruct = new CFurnitureTypeData.SFurnitureTypeData();

					// Each record is two fields, type value then name ID, each a 16-bit
					// little-endian length followed by that many bytes. With 4-byte values a
					// record is 12 bytes, so a 192-byte asset gives 16 records.
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureTypeDataStruct.mFURNITURE_TYPE = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureTypeDataStruct.mNameId = Getint(readByte);
					// A repeated type value makes Add throw, and Setup ends without setting the
					// flag.
					mFurnitureTypeDataStructDic.Add(SFurnitureTypeDataStruct.mFURNITURE_TYPE, SFurnitureTypeDataStruct);
					} //全部読み込むまでループ
				}
				catch (EndOfStreamException)
				{
					// ファイルの終わりなら終了
				}
			}
		}

		// Reached only when the stream runs out cleanly at a length prefix.
		Length = mFurnitureTypeDataStructDic.Count;
		mIsSetupEnd = true;

		// Return true.
		return true;
	}

	static int Getint(byte[] readByte) 			{ return BitConverter.ToInt32(readByte, 0); }
	static string Getstring(byte[] readByte)	{ string sTemp; return (sTemp = Encoding.UTF8.GetString(readByte)) == "\0" ? null : sTemp; }
	static float Getfloat(byte[] readByte)		{ return BitConverter.ToSingle(readByte, 0); }
	static double Getdouble(byte[] readByte)	{ return BitConverter.ToDouble(readByte, 0); }
	static short Getshort(byte[] readByte)		{ return BitConverter.ToInt16(readByte, 0); }
	static ushort Getushort(byte[] readByte)	{ return BitConverter.ToUInt16(readByte, 0); }
	static int Getenum(byte[] readByte)			{ return BitConverter.ToInt32(readByte, 0); }
	static int Getbit(byte[] readByte)			{ return BitConverter.ToInt32(readByte, 0); }
	static bool Getbool(byte[] readByte)		{ return BitConverter.ToBoolean(readByte, 0); }
}
