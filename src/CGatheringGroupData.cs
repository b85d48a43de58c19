/*
 * Loads gathering groups from a binary TextAsset into a static dictionary keyed by group ID, each
 * group holding ten gathering slots. Setup reads every record, GetData returns a group by ID, and
 * Clear nulls the dictionary so Setup can reload. GetData and Clear both need a prior successful
 * Setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;
using Resources = UnityEngine.Resources;
using TextAsset = UnityEngine.TextAsset;
public static class CGatheringGroupData
{
	/// <summary>
	/// The ten slots are separate fields, so a group has exactly ten slots and no count field.
	/// </summary>
	public struct SGatheringGroupData
	{
		public int mGroupId;	// ID
		public int mGathering1;	// 採集物1
		public int mGathering2;	// 採集物2
		public int mGathering3;	// 採集物3
		public int mGathering4;	// 採集物4
		public int mGathering5;	// 採集物5
		public int mGathering6;	// 採集物6
		public int mGathering7;	// 採集物7
		public int mGathering8;	// 採集物8
		public int mGathering9;	// 採集物9
		public int mGathering10;	// 採集物10
	};

	public static Dictionary<int, SGatheringGroupData> mGatheringGroupDataStructDic;
	static bool mIsSetupEnd = false;
	public static int Length { get; private set; }

	/// <summary>
	/// A missing id logs, pauses the editor and returns a record where the group ID and all ten
	/// slots are 0.
	/// </summary>
	public static SGatheringGroupData GetData(int id)
	{
		SGatheringGroupData SGatheringGroupDataStruct = new SGatheringGroupData();
		if (!mGatheringGroupDataStructDic.TryGetValue(id, out SGatheringGroupDataStruct))
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return SGatheringGroupDataStruct;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	public static void Clear()
	{
		mIsSetupEnd = false;
		mGatheringGroupDataStructDic.Clear();
		mGatheringGroupDataStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// A null asset, or a table already loaded, returns false without change.
		if (textAsset == null || mGatheringGroupDataStructDic != null) return false;

		mGatheringGroupDataStructDic = new Dictionary<int, SGatheringGroupData>();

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
					SGatheringGroupData SGatheringGroupDataStruct = new SGatheringGroupData();
					SGatheringGroupDataStruct = new CGatheringGroupData.SGatheringGroupData();

					// Each record is eleven length-prefixed fields in struct order, group ID
					// first. With 4-byte values each record is 11 × (2 + 4) = 66 bytes, so a
					// 330-byte asset holds five groups.
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGroupId = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					// Slots are read 1 through 10 in order, so a missing column in the data shifts
					// later slots and the next record.
					SGatheringGroupDataStruct.mGathering1 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering2 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering3 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering4 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering5 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering6 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering7 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering8 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering9 = Getint(readByte);
					ReadSize = readBinary.ReadInt16();
					readByte = readBinary.ReadBytes(ReadSize);
					SGatheringGroupDataStruct.mGathering10 = Getint(readByte);
					// Add follows all eleven reads, so a record cut short at a length prefix is
					// dropped; a repeated group ID throws out of Setup.
					mGatheringGroupDataStructDic.Add(SGatheringGroupDataStruct.mGroupId, SGatheringGroupDataStruct);
					} //全部読み込むまでループ
				}
				catch (EndOfStreamException)
				{
					// ファイルの終わりなら終了
				}
			}
		}

		// Reached only when the loop ends through the end-of-stream catch.
		Length = mGatheringGroupDataStructDic.Count;
		mIsSetupEnd = true;

		// Return true.
		return true;
	}

	/// <summary>
	/// Reads the first four bytes in platform byte order and ignores the rest.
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
