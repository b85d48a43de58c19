/*
 * Builds a static dictionary of id and text entries from the bytes of a TextAsset and looks
 * entries up by id. Setup must run before GetData. Clear must run before Setup can load again, and
 * IsSetupEnd tells whether the last load completed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CItemText
{
	public struct SItemText
	{
		public int mId;
		public string mTextData;
	}

	private static bool mIsSetupEnd = false;

	public static int Length
	{
		get;
		private set;
	}

	public static Dictionary<int, CItemText.SItemText> mItemTextStructDic;


	/// <summary>
	/// The lookup never throws for an unknown id. It logs, pauses the editor and returns a struct
	/// with id 0 and null text.
	/// </summary>
	public static CItemText.SItemText GetData(int id)
	{
		CItemText.SItemText result = default(CItemText.SItemText);
		if (!CItemText.mItemTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CItemText.mIsSetupEnd;
	}

	public static void Clear()
	{
		CItemText.mIsSetupEnd = false;
		CItemText.mItemTextStructDic.Clear();
		CItemText.mItemTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null || CItemText.mItemTextStructDic != null) {
			return false;
		}
		// The table exists before parsing starts. If a record throws, the table stays non-null and
		// partly filled, and later Setup calls return false until Clear runs.
		CItemText.mItemTextStructDic = new Dictionary<int, CItemText.SItemText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CItemText.SItemText item = default(CItemText.SItemText);
						item = default(CItemText.SItemText);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CItemText.Getint(readByte);
						// The text length is an Int16, so one text field holds at most 32767 bytes
						// of UTF-8.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CItemText.Getstring(readByte);
						CItemText.mItemTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CItemText.Length = CItemText.mItemTextStructDic.Count;
		CItemText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// A single-NUL field is how a null text is encoded. An empty field decodes to "".
	/// </summary>
	private static string Getstring(byte[] readByte)
	{
		string @string = Encoding.UTF8.GetString(readByte);
		return (!(@string == "\0")) ? @string : null;
	}

	private static float Getfloat(byte[] readByte)
	{
		return BitConverter.ToSingle(readByte, 0);
	}

	private static double Getdouble(byte[] readByte)
	{
		return BitConverter.ToDouble(readByte, 0);
	}

	private static short Getshort(byte[] readByte)
	{
		return BitConverter.ToInt16(readByte, 0);
	}

	private static ushort Getushort(byte[] readByte)
	{
		return BitConverter.ToUInt16(readByte, 0);
	}

	private static int Getenum(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	private static int Getbit(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
