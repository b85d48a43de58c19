/*
 * Loads the hospital shop list from a binary TextAsset into a static dictionary keyed by entry ID.
 * Each entry gives an item, its price, a daily sale group, a required item and an end event. Setup
 * loads it once, and GetData and Clear depend on that load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using TextAsset = UnityEngine.TextAsset;
public static class CHospitalShopData
{
	public struct SHospitalShopData
	{
		public int mId;	// ID
		public int mItemId;	// 売るアイテム
		public int mPrice;	// 値段
		public int mDailySaleGroupId;	// 日替わり商品グループID
		public int mNeedItemId;	// 商品販売に必要なアイテム
		public int mEndEventId;	// 終了イベント
	};

	public static Dictionary<int, SHospitalShopData> mHospitalShopDataStructDic;
	static bool mIsSetupEnd = false;
	public static int Length { get; private set; }

	/// <summary>
	/// An absent id is logged, pauses the editor and yields a record with item, price and all other
	/// fields at 0.
	/// </summary>
	public static SHospitalShopData GetData(int id)
	{
		SHospitalShopData SHospitalShopDataStruct = new SHospitalShopData();
		if (!mHospitalShopDataStructDic.TryGetValue(id, out SHospitalShopDataStruct))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return SHospitalShopDataStruct;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	/// <summary>
	/// Nulls the dictionary so Setup can reload; Length keeps its old value.
	/// </summary>
	public static void Clear()
	{
		mIsSetupEnd = false;
		mHospitalShopDataStructDic.Clear();
		mHospitalShopDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Returns false for a null asset or while a table is loaded.
		if (textAsset == null || mHospitalShopDataStructDic != null) return false;

		mHospitalShopDataStructDic = new Dictionary<int, SHospitalShopData>();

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
					SHospitalShopData SHospitalShopDataStruct = new SHospitalShopData();
					SHospitalShopDataStruct = new CHospitalShopData.SHospitalShopData();

					// Each record is six length-prefixed fields, read in struct order. With 4-byte
					// values a record is 6 × 6 = 36 bytes, and a 72-byte asset gives two entries.
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SHospitalShopDataStruct.mId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SHospitalShopDataStruct.mItemId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SHospitalShopDataStruct.mPrice = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SHospitalShopDataStruct.mDailySaleGroupId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SHospitalShopDataStruct.mNeedItemId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SHospitalShopDataStruct.mEndEventId = Getint(readByte);
					// Runs after all six reads, so a truncated record is dropped; a repeated mId
					// throws out of Setup before the flag is set.
					mHospitalShopDataStructDic.Add(SHospitalShopDataStruct.mId, SHospitalShopDataStruct);
					} //全部読み込むまでループ
				}
				catch (EndOfStreamException)
				{
					// ファイルの終わりなら終了
				}
			}
		}

		Length = mHospitalShopDataStructDic.Count;
		mIsSetupEnd = true;

		// Return true.
		return true;
	}

	static int Getint(byte[] readByte) 			{ return BitConverter.ToInt32(readByte, 0); }
	/// <summary>
	/// A field of one zero byte decodes to "\0" and comes back as null.
	/// </summary>
	static string Getstring(byte[] readByte)	{ string sTemp; return (sTemp = Encoding.UTF8.GetString(readByte)) == "\0" ? null : sTemp; }
	static float Getfloat(byte[] readByte)		{ return BitConverter.ToSingle(readByte, 0); }
	static double Getdouble(byte[] readByte)	{ return BitConverter.ToDouble(readByte, 0); }
	static short Getshort(byte[] readByte)		{ return BitConverter.ToInt16(readByte, 0); }
	static ushort Getushort(byte[] readByte)	{ return BitConverter.ToUInt16(readByte, 0); }
	static int Getenum(byte[] readByte)			{ return BitConverter.ToInt32(readByte, 0); }
	static int Getbit(byte[] readByte)			{ return BitConverter.ToInt32(readByte, 0); }
	/// <summary>
	/// Returns true when the field's first byte is nonzero; later bytes are not checked.
	/// </summary>
	static bool Getbool(byte[] readByte)		{ return BitConverter.ToBoolean(readByte, 0); }
}
