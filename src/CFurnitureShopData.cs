/*
 * Loads the furniture shop list from a binary TextAsset into a static dictionary keyed by shop
 * entry ID. Each entry names a furniture ID, up to five material ID and count pairs, a price and a
 * DLC index. Setup fills the table once, GetData looks entries up by that shop entry ID, and Clear
 * empties and nulls the dictionary so Setup can reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using TextAsset = UnityEngine.TextAsset;
public static class CFurnitureShopData
{
	public struct SFurnitureShopData
	{
		/// <summary>
		/// Dictionary key, separate from mFurnitureId, so GetData needs this entry ID and not the
		/// furniture ID.
		/// </summary>
		public int mId;	// ID
		public int mFurnitureId;	// 家具ID
		public int mMaterialItemId1;	// 建築に必要なアイテムID1
		public int mMaterialNum1;	// 建築に必要なアイテム数1
		public int mMaterialItemId2;	// 建築に必要なアイテムID2
		public int mMaterialNum2;	// 建築に必要なアイテム数2
		public int mMaterialItemId3;	// 建築に必要なアイテムID3
		public int mMaterialNum3;	// 建築に必要なアイテム数3
		public int mMaterialItemId4;	// 建築に必要なアイテムID4
		public int mMaterialNum4;	// 建築に必要なアイテム数4
		public int mMaterialItemId5;	// 建築に必要なアイテムID5
		public int mMaterialNum5;	// 建築に必要なアイテム数5
		public int mPrice;	// 価格
		public int mDLCIndex;	// DLCインデックス
	};

	public static Dictionary<int, SFurnitureShopData> mFurnitureShopDataStructDic;
	static bool mIsSetupEnd = false;
	public static int Length { get; private set; }

	/// <summary>
	/// An unknown id logs, pauses the editor and returns a zeroed record, so every material ID and
	/// count, the price and mDLCIndex read as 0.
	/// </summary>
	public static SFurnitureShopData GetData(int id)
	{
		SFurnitureShopData SFurnitureShopDataStruct = new SFurnitureShopData();
		if (!mFurnitureShopDataStructDic.TryGetValue(id, out SFurnitureShopDataStruct))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return SFurnitureShopDataStruct;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	/// <summary>
	/// Must follow a successful Setup, since it dereferences the dictionary; Length keeps its last
	/// value.
	/// </summary>
	public static void Clear()
	{
		mIsSetupEnd = false;
		mFurnitureShopDataStructDic.Clear();
		mFurnitureShopDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// A null asset or an already-loaded table returns false and leaves everything as it is.
		if (textAsset == null || mFurnitureShopDataStructDic != null) return false;

		mFurnitureShopDataStructDic = new Dictionary<int, SFurnitureShopData>();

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
					SFurnitureShopData SFurnitureShopDataStruct = new SFurnitureShopData();
					SFurnitureShopDataStruct = new CFurnitureShopData.SFurnitureShopData();

					// A record is fourteen length-prefixed fields read in struct order. With
					// 4-byte values each field takes 2 + 4 bytes, so one record is 14 × 6 = 84
					// bytes and a 168-byte asset yields two entries.
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mFurnitureId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					// Materials alternate ID then count for slots 1 to 5, so a column out of that
					// order shifts every later field of the record.
					SFurnitureShopDataStruct.mMaterialItemId1 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialNum1 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialItemId2 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialNum2 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialItemId3 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialNum3 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialItemId4 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialNum4 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialItemId5 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mMaterialNum5 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mPrice = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SFurnitureShopDataStruct.mDLCIndex = Getint(readByte);
					// Add runs only after all fourteen fields are read, so a stream ending
					// mid-record drops that record; a repeated mId throws out of Setup.
					mFurnitureShopDataStructDic.Add(SFurnitureShopDataStruct.mId, SFurnitureShopDataStruct);
					} //全部読み込むまでループ
				}
				catch (EndOfStreamException)
				{
					// ファイルの終わりなら終了
				}
			}
		}

		Length = mFurnitureShopDataStructDic.Count;
		mIsSetupEnd = true;

		// Return true.
		return true;
	}

	/// <summary>
	/// Takes the first four bytes of the field in platform byte order and ignores any beyond them.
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
