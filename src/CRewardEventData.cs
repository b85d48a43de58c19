/*
 * Loads reward event records, four ints each, from a binary TextAsset into a static dictionary
 * keyed by mId, and returns them by id. Setup reads each int as a size-prefixed field in struct
 * order until the data ends, then sets Length and the ready flag. GetData and Clear use the
 * dictionary directly and throw before Setup. Clear nulls it so a fresh load can follow.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

/* ----- 使用上の注意 . -----
 ※このデータ一覧は勝手に書き換えないでください
 */

public static class CRewardEventData
{

	// ------------------------------------------------------------
	// データ Struct   .
	// ------------------------------------------------------------

	public struct SRewardEventData
	{
		public int							mId;
		public int							mItemTypeId;
		public int							mAchievementCount;
		public int							mEventId;
	}


	// ------------------------------------------------------------
	// データ格納Dictionary   .
	// ------------------------------------------------------------

	public static Dictionary<int, SRewardEventData>	mRewardEventDataStructDic;


	// ------------------------------------------------------------
	// Get関数   .
	// ------------------------------------------------------------

	public static SRewardEventData GetData(int id)
	{
		SRewardEventData data = new SRewardEventData();
		// A missing id, say 15, logs "Error: ID[15] not exist!", pauses the editor, and returns a
		// record with all four ints 0.
		if (!mRewardEventDataStructDic.TryGetValue(id, out data)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}

		return data;
	}

	// ------------------------------------------------------------
	// レコードの長さ   .
	// ------------------------------------------------------------

	public static int Length
	{
		get;
		private set;
	}


	// ------------------------------------------------------------
	// リソースロード他   .
	// ------------------------------------------------------------

	private static bool mIsSetupEnd = false;

	public static bool IsSetupEnd() { return mIsSetupEnd; }

	public static void Clear()
	{
		mIsSetupEnd = false;

		// Nulling lets the next Setup through; Length is left at the previous count.
		mRewardEventDataStructDic.Clear();
		mRewardEventDataStructDic = null;

	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null) return false;

		// Returns false while a dictionary is already loaded.
		if (mRewardEventDataStructDic != null) return false;
		mRewardEventDataStructDic = new Dictionary<int, SRewardEventData>();

		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[]	readByte	= null;
					int		size		= -1;
					// Stops when ReadInt16 cannot read two more bytes and throws
					// EndOfStreamException, the expected end of data.
					while (true) {
						SRewardEventData temStruct = new SRewardEventData();
						temStruct = new SRewardEventData();

						// Fields come in struct order, id, item type id, achievement count and
						// event id, each as a little-endian Int16 byte count followed by its
						// bytes.
						size = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(size);
						temStruct.mId = Getint(readByte);

						size = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(size);
						temStruct.mItemTypeId = Getint(readByte);

						size = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(size);
						temStruct.mAchievementCount = Getint(readByte);

						size = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(size);
						temStruct.mEventId = Getint(readByte);

						// A repeated id throws from Add and aborts Setup with a part-filled
						// dictionary and mIsSetupEnd false.
						mRewardEventDataStructDic.Add(temStruct.mId, temStruct);
					}
				} catch (EndOfStreamException temE) {
				}
			}
		}

		Length = mRewardEventDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}


	// ------------------------------------------------------------
	// Param   .
	// ------------------------------------------------------------

	private static int Getint(byte[] readByte)
	{
		// Reads four bytes from index 0 in machine byte order; 0A 00 00 00 gives 10 on
		// little-endian hardware.
		return System.BitConverter.ToInt32(readByte, 0);
	}

	private static string Getstring(byte[] readByte) {
		string str =  System.Text.Encoding.UTF8.GetString(readByte);
		// A text that is exactly "\0" comes back as null.
		return (str == "\0" ? null : str);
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
		// Same decoding as Getint: four bytes from index 0 as a signed int.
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

	// ----- end of file -----
}
