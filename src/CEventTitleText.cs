/*
 * Turns a binary asset of length-prefixed records into a static id-to-text dictionary and offers
 * lookups on it. Setup must come first. It builds the dictionary and records how many entries it
 * holds, and it will not rebuild until Clear sets the dictionary back to null. IsSetupEnd becomes
 * true only when Setup has finished parsing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CEventTitleText
{
	public struct SEventTitleText
	{
		public int mId;
		public string mTextData;
	}

	private static bool mIsSetupEnd = false;

	/// <summary>
	/// Set to the number of entries at the end of Setup. Clear does not reset it.
	/// </summary>
	public static int Length
	{
		get;
		private set;
	}

	public static Dictionary<int, CEventTitleText.SEventTitleText> mEventTitleTextStructDic;


	public static CEventTitleText.SEventTitleText GetData(int id)
	{
		CEventTitleText.SEventTitleText result = default(CEventTitleText.SEventTitleText);
		if (!CEventTitleText.mEventTitleTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CEventTitleText.mIsSetupEnd;
	}

	public static void Clear()
	{
		CEventTitleText.mIsSetupEnd = false;
		CEventTitleText.mEventTitleTextStructDic.Clear();
		CEventTitleText.mEventTitleTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// A null asset, or a table still present from an earlier Setup, makes this return false
		// without touching any state.
		if (textAsset == null || CEventTitleText.mEventTitleTextStructDic != null) {
			return false;
		}
		CEventTitleText.mEventTitleTextStructDic = new Dictionary<int, CEventTitleText.SEventTitleText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CEventTitleText.SEventTitleText item = default(CEventTitleText.SEventTitleText);
						item = default(CEventTitleText.SEventTitleText);
						// The record layout is an Int16 id length, the id bytes, an Int16 text
						// length and the UTF-8 text bytes. Reading stops when ReadInt16 hits the
						// end of the stream, which is the only exception caught here.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CEventTitleText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CEventTitleText.Getstring(readByte);
						// Add throws on a duplicate id, so the parse stops there and the partly
						// filled table stays in place.
						CEventTitleText.mEventTitleTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CEventTitleText.Length = CEventTitleText.mEventTitleTextStructDic.Count;
		CEventTitleText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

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

	/// <summary>
	/// BitConverter.ToBoolean reads only the first byte. Any nonzero byte gives true.
	/// </summary>
	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
