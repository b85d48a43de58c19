/*
 * Parses length-prefixed id and text records from a Unity TextAsset into a static dictionary and
 * looks them up by id. Setup runs once, before any GetData, and refuses again until Clear sets the
 * dictionary to null. The completion flag and entry count are set only after the parse reaches the
 * end of the data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CSignText
{
	public struct SSignText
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

	public static Dictionary<int, CSignText.SSignText> mSignTextStructDic;


	/// <summary>
	/// Missing ids do not throw here. They log an error, pause the editor and return id 0 with null
	/// text.
	/// </summary>
	public static CSignText.SSignText GetData(int id)
	{
		CSignText.SSignText result = default(CSignText.SSignText);
		if (!CSignText.mSignTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CSignText.mIsSetupEnd;
	}

	public static void Clear()
	{
		CSignText.mIsSetupEnd = false;
		CSignText.mSignTextStructDic.Clear();
		CSignText.mSignTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Blocks a reload while a table exists, so Clear must come between two Setup calls.
		if (textAsset == null || CSignText.mSignTextStructDic != null) {
			return false;
		}
		CSignText.mSignTextStructDic = new Dictionary<int, CSignText.SSignText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CSignText.SSignText item = default(CSignText.SSignText);
						item = default(CSignText.SSignText);
						// With 04 00, then 03 00 00 00, then 02 00, then 'O' 'K', the loop adds id
						// 3 with text "OK" on a little-endian machine.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CSignText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CSignText.Getstring(readByte);
						CSignText.mSignTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CSignText.Length = CSignText.mSignTextStructDic.Count;
		CSignText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// One NUL character decodes to null, and an empty field decodes to "".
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

	/// <summary>
	/// Reads the first byte only. Zero gives false and anything else gives true.
	/// </summary>
	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
