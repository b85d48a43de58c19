/*
 * Loads id-keyed text records from a binary TextAsset into a static dictionary and fetches them by
 * id. Each record is two size-prefixed fields, an int id then UTF-8 text, read until the data
 * ends. Setup then stores the count in Length and sets the ready flag. GetData and Clear
 * dereference the dictionary and throw before Setup; Clear sets it back to null so a new load can
 * run.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

/* ----- 使用上の注意 . -----
 ※このデータ一覧は勝手に書き換えないでください
 */

public static class CCarnivalTitleText
{

	// ------------------------------------------------------------
	// データ Struct   .
	// ------------------------------------------------------------

	public struct SCarnivalTitleText
	{
		public int							mId;
		public string						mTextData;
	}


	// ------------------------------------------------------------
	// データ格納Dictionary   .
	// ------------------------------------------------------------

	public static Dictionary<int, SCarnivalTitleText>	mCarnivalTitleTextStructDic;


	// ------------------------------------------------------------
	// Get関数   .
	// ------------------------------------------------------------

	public static SCarnivalTitleText GetData(int id)
	{
		SCarnivalTitleText data = new SCarnivalTitleText();
		// An id not in the table, say 3, logs "Error: ID[3] not exist!", calls Debug.Break to
		// pause the editor, and returns the default struct: mId 0, mTextData null.
		if (!mCarnivalTitleTextStructDic.TryGetValue(id, out data)) {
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

		// After this the dictionary is null, so Setup can load again; Length keeps its last value
		// until then.
		mCarnivalTitleTextStructDic.Clear();
		mCarnivalTitleTextStructDic = null;

	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null) return false;

		// A dictionary already present makes Setup return false with the loaded data unchanged.
		if (mCarnivalTitleTextStructDic != null) return false;
		mCarnivalTitleTextStructDic = new Dictionary<int, SCarnivalTitleText>();

		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[]	readByte	= null;
					int		size		= -1;
					// Stops when ReadInt16 cannot get two more bytes and throws
					// EndOfStreamException, the expected end of the data.
					while (true) {
						SCarnivalTitleText temStruct = new SCarnivalTitleText();
						temStruct = new SCarnivalTitleText();

						size = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(size);
						temStruct.mId = Getint(readByte);

						size = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(size);
						temStruct.mTextData = Getstring(readByte);

						// A repeated id throws from Add and ends Setup early, leaving the ready
						// flag false and the dictionary part filled.
						mCarnivalTitleTextStructDic.Add(temStruct.mId, temStruct);
					}
				} catch (EndOfStreamException temE) {
				}
			}
		}

		Length = mCarnivalTitleTextStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}


	// ------------------------------------------------------------
	// Param   .
	// ------------------------------------------------------------

	private static int Getint(byte[] readByte)
	{
		return System.BitConverter.ToInt32(readByte, 0);
	}

	private static string Getstring(byte[] readByte) {
		string str =  System.Text.Encoding.UTF8.GetString(readByte);
		// The single-NUL text "\0" is treated as no text and returned as null.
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
		// Reads two bytes as an unsigned value, so FF FF gives 65535.
		return System.BitConverter.ToUInt16(readByte, 0);
	}

	private static int Getenum(byte[] readByte)
	{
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
