/*
 * Reads id and text pairs from the bytes of a Unity TextAsset into a static dictionary keyed by
 * id, and hands out the entries through GetData. Setup fills the table in one pass until the data
 * runs out. Clear empties it and re-enables Setup. The setup flag, the count and the table are
 * static, so every caller sees the same state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CEventText
{
	public struct SEventText
	{
		public int mId;
		public string mTextData;
	}

	/// <summary>
	/// Becomes true only at the end of a Setup that read through to the end of the data. Clear
	/// resets it.
	/// </summary>
	private static bool mIsSetupEnd = false;

	public static int Length
	{
		get;
		private set;
	}

	public static Dictionary<int, CEventText.SEventText> mEventTextStructDic;


	public static CEventText.SEventText GetData(int id)
	{
		CEventText.SEventText result = default(CEventText.SEventText);
		// On a miss the default struct comes back after the error log and editor pause, so callers
		// get id 0 and null text rather than an exception.
		if (!CEventText.mEventTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CEventText.mIsSetupEnd;
	}

	public static void Clear()
	{
		CEventText.mIsSetupEnd = false;
		CEventText.mEventTextStructDic.Clear();
		CEventText.mEventTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null || CEventText.mEventTextStructDic != null) {
			return false;
		}
		CEventText.mEventTextStructDic = new Dictionary<int, CEventText.SEventText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CEventText.SEventText item = default(CEventText.SEventText);
						item = default(CEventText.SEventText);
						num = binaryReader.ReadInt16();
						// Near the end of the data ReadBytes returns fewer bytes instead of
						// throwing. Getint throws when fewer than four id bytes remain, and a
						// negative count from the prefix also throws.
						readByte = binaryReader.ReadBytes(num);
						item.mId = CEventText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CEventText.Getstring(readByte);
						CEventText.mEventTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CEventText.Length = CEventText.mEventTextStructDic.Count;
		CEventText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	private static string Getstring(byte[] readByte)
	{
		string @string = Encoding.UTF8.GetString(readByte);
		// Only a decoded string of exactly "\0" is turned into null. Other text, including an
		// empty string, passes through unchanged.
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
