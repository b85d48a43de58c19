/*
 * Loads the furniture-category table from a binary TextAsset into a static dictionary and answers
 * lookups from it. Setup parses every record, then sets Length and the setup flag. GetData reads
 * the dictionary, and Clear discards it so Setup can run again. Setup must succeed before GetData
 * or Clear, since both dereference the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using TextAsset = UnityEngine.TextAsset;
public static class CFurnitureCategoryData
{
	/// <summary>
	/// Members take the implicit values 0 through 32 in order, so MAX is 33, the count of
	/// categories listed before it.
	/// </summary>
	public enum FURNITURE_CATEGORY		// Generated from(E_FURNITURE_CATEGORY)
	{
	FRUGALITY,	// 0
	WOODEN,	// 1
	STONE,	// 2
	COUNTRY,	// 3
	RESORT,	// 4
	STUMP,	// 5
	GORGEOUS,	// 6
	NOBITA,	// 7
	SEA,	// 8
	FLOWER,	// 9
	FLUFFY,	// 10
	INSTRUMENT,	// 11
	TOY,	// 12
	PLANT,	// 13
	SECRET,	// 14
	TROPHY,	// 15
	STUFFING,	// 16
	FOSSIL,	// 17
	SUNDRIES,	// 18
	BEEKEEPING,	// 19
	STONE2,	// 20
	SCARECROW,	// 21
	WOODEN2,	// 22
	IRON,	// 23
	BRICK,	// 24
	FASHIONABLE,	// 25
	CUTE,	// 26
	ORNAMENT,	// 27
	BENCH,	// 28
	SIGNBOARD,	// 29
	LIGHT,	// 30
	MARK,	// 31
	STATUE,	// 32
	MAX,
	}

	public struct SFurnitureCategoryData
	{
		public int mFURNITURE_CATEGORY;	// FURNITURE_CATEGORYデータ ( Generated from E_FURNITURE_CATEGORY )
		public int mNameId;	// FURNITURE_CATEGORY名
	};

	public static Dictionary<int, SFurnitureCategoryData> mFurnitureCategoryDataStructDic;
	static bool mIsSetupEnd = false;
	public static int Length { get; private set; }

	/// <summary>
	/// On a missing id, TryGetValue leaves the default struct in the out value, so after logging
	/// and pausing the editor the caller gets a record of all zeros.
	/// </summary>
	public static SFurnitureCategoryData GetData(int id)
	{
		SFurnitureCategoryData SFurnitureCategoryDataStruct = new SFurnitureCategoryData();
		if (!mFurnitureCategoryDataStructDic.TryGetValue(id, out SFurnitureCategoryDataStruct))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return SFurnitureCategoryDataStruct;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	public static void Clear()
	{
		mIsSetupEnd = false;
		mFurnitureCategoryDataStructDic.Clear();
		mFurnitureCategoryDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Returns false if the asset is null or a table is already loaded, so a second Setup
		// without Clear keeps the first table.
		if (textAsset == null || mFurnitureCategoryDataStructDic != null) return false;

		mFurnitureCategoryDataStructDic = new Dictionary<int, SFurnitureCategoryData>();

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
					SFurnitureCategoryData SFurnitureCategoryDataStruct = new SFurnitureCategoryData();
					SFurnitureCategoryDataStruct = new CFurnitureCategoryData.SFurnitureCategoryData();

					// Each field is a little-endian 16-bit byte count followed by that many bytes:
					// 04 00 2A 00 00 00 gives ReadSize 4 and, through Getint, the value 42 on a
					// little-endian machine.
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureCategoryDataStruct.mFURNITURE_CATEGORY = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureCategoryDataStruct.mNameId = Getint(readByte);
					// A repeated category value makes Add throw outside the catch, so Setup exits
					// with the dictionary partly filled and the setup flag still false.
					mFurnitureCategoryDataStructDic.Add(SFurnitureCategoryDataStruct.mFURNITURE_CATEGORY, SFurnitureCategoryDataStruct);
					} //全部読み込むまでループ
				}
				catch (EndOfStreamException)
				{
					// ファイルの終わりなら終了
				}
			}
		}

		Length = mFurnitureCategoryDataStructDic.Count;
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
