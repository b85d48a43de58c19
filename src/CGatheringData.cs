/*
 * Loads the gathering table from a binary TextAsset into a static dictionary keyed by gathering
 * ID. Each entry gives rarity, season, atlas and sprite IDs, a dropped item ID and a name ID.
 * Setup fills it once, GetData serves lookups and Clear nulls it for a reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using TextAsset = UnityEngine.TextAsset;
public static class CGatheringData
{
	public struct SGatheringData
	{
		public int mGatheringId;	// ID
		public int mRarity;	// レア度
		public int mSeason;	// 作物の季節
		public int mAtlasId;	// アトラスID
		public int mSpriteId;	// スプライトID
		public int mItemId;	// ドロップアイテム
		public int mNameId;	// 採集物名
	};

	public static Dictionary<int, SGatheringData> mGatheringDataStructDic;
	static bool mIsSetupEnd = false;
	public static int Length { get; private set; }

	/// <summary>
	/// When id is absent it logs, pauses the editor and returns a zeroed record, so mItemId and the
	/// other fields read as 0.
	/// </summary>
	public static SGatheringData GetData(int id)
	{
		SGatheringData SGatheringDataStruct = new SGatheringData();
		if (!mGatheringDataStructDic.TryGetValue(id, out SGatheringDataStruct))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return SGatheringDataStruct;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	/// <summary>
	/// Needs the dictionary from a successful Setup; Length still holds the old count afterwards.
	/// </summary>
	public static void Clear()
	{
		mIsSetupEnd = false;
		mGatheringDataStructDic.Clear();
		mGatheringDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Returns false for a null asset or while a table is loaded.
		if (textAsset == null || mGatheringDataStructDic != null) return false;

		mGatheringDataStructDic = new Dictionary<int, SGatheringData>();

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
					SGatheringData SGatheringDataStruct = new SGatheringData();
					SGatheringDataStruct = new CGatheringData.SGatheringData();

					// Each record is seven length-prefixed fields, read in struct order. If the
					// data ends right after a record, the next ReadInt16 throws
					// EndOfStreamException, which the catch below treats as the end of the table.
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringDataStruct.mGatheringId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringDataStruct.mRarity = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringDataStruct.mSeason = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringDataStruct.mAtlasId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringDataStruct.mSpriteId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringDataStruct.mItemId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringDataStruct.mNameId = Getint(readByte);
					// Added only after all seven fields are read, so a record cut off at a length
					// prefix is dropped.
					mGatheringDataStructDic.Add(SGatheringDataStruct.mGatheringId, SGatheringDataStruct);
					} //全部読み込むまでループ
				}
				catch (EndOfStreamException)
				{
					// ファイルの終わりなら終了
				}
			}
		}

		Length = mGatheringDataStructDic.Count;
		mIsSetupEnd = true;

		// Return true.
		return true;
	}

	/// <summary>
	/// Uses the first four bytes in platform byte order; extra bytes are ignored.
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
