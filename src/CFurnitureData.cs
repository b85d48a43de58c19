/*
 * Loads the furniture table from a binary TextAsset into a static dictionary keyed by furniture ID
 * and answers lookups by that ID. Setup must run once before GetData or Clear. Clear sets the
 * dictionary back to null so a later Setup can reload, while Length keeps its last value until
 * then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using TextAsset = UnityEngine.TextAsset;
public static class CFurnitureData
{
	/// <summary>
	/// Holds one record; every field is stored as an int, including the type and category, which
	/// are not converted to their enums here.
	/// </summary>
	public struct SFurnitureData
	{
		public int mFurnitureId;	// ID
		public int mType;	// 家具の種類 ( Generated from E_FURNITURE_TYPE )
		public int mSizeZ;	// 家具Z方向サイズ
		public int mSizeX;	// 家具X方向サイズ
		public int mGimmickType;	// ギミックの種類
		public int mEffectId;	// 効果ID
		public int mItemId;	// 家具個体種別
		public int mCategory;	// カテゴリ ( Generated from E_FURNITURE_CATEGORY )
	};

	public static Dictionary<int, SFurnitureData> mFurnitureDataStructDic;
	static bool mIsSetupEnd = false;
	public static int Length { get; private set; }

	/// <summary>
	/// A missing id logs an error, pauses the editor and returns a default record whose fields,
	/// including mFurnitureId, are all zero.
	/// </summary>
	public static SFurnitureData GetData(int id)
	{
		SFurnitureData SFurnitureDataStruct = new SFurnitureData();
		if (!mFurnitureDataStructDic.TryGetValue(id, out SFurnitureDataStruct))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return SFurnitureDataStruct;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	public static void Clear()
	{
		mIsSetupEnd = false;
		mFurnitureDataStructDic.Clear();
		mFurnitureDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// The non-null dictionary doubles as the already-loaded check, so repeat calls return
		// false until Clear runs.
		if (textAsset == null || mFurnitureDataStructDic != null) return false;

		mFurnitureDataStructDic = new Dictionary<int, SFurnitureData>();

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
					SFurnitureData SFurnitureDataStruct = new SFurnitureData();
					SFurnitureDataStruct = new CFurnitureData.SFurnitureData();

					// Fields are read in exactly the struct's order, with Z size before X size, so
					// the data must list its columns the same way. If the stream ends at a length
					// prefix in mid-record, ReadInt16 throws EndOfStreamException and that partial
					// record is dropped, since Add runs only after all eight fields.
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mFurnitureId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mType = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mSizeZ = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mSizeX = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mGimmickType = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mEffectId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mItemId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureDataStruct.mCategory = Getint(readByte);
					// Keyed by mFurnitureId; a duplicate ID makes Add throw out of Setup with the
					// setup flag still false.
					mFurnitureDataStructDic.Add(SFurnitureDataStruct.mFurnitureId, SFurnitureDataStruct);
					} //全部読み込むまでループ
				}
				catch (EndOfStreamException)
				{
					// ファイルの終わりなら終了
				}
			}
		}

		Length = mFurnitureDataStructDic.Count;
		mIsSetupEnd = true;

		// Return true.
		return true;
	}

	/// <summary>
	/// Reads only the first four bytes, in platform byte order; the extra bytes of a longer field
	/// are consumed by ReadBytes but ignored.
	/// </summary>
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
