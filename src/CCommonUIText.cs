/*
 * Loads a binary table of id and text records from a Unity TextAsset into a static dictionary and
 * answers lookups by id. Setup parses the whole asset once. GetData then reads from the
 * dictionary, IsSetupEnd reports whether parsing finished, and Clear drops the table so Setup can
 * run again. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CCommonUIText
{
	public struct SCommonUIText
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

	public static Dictionary<int, CCommonUIText.SCommonUIText> mCommonUITextStructDic;


	/// <summary>
	/// A missing id logs an error, pauses the editor through Debug.Break and returns the default
	/// struct, so mId is 0 and mTextData is null. Calling this before Setup or after Clear throws,
	/// because the dictionary is then null.
	/// </summary>
	public static CCommonUIText.SCommonUIText GetData(int id)
	{
		CCommonUIText.SCommonUIText result = default(CCommonUIText.SCommonUIText);
		if (!CCommonUIText.mCommonUITextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CCommonUIText.mIsSetupEnd;
	}

	public static void Clear()
	{
		CCommonUIText.mIsSetupEnd = false;
		CCommonUIText.mCommonUITextStructDic.Clear();
		CCommonUIText.mCommonUITextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// A second Setup without a Clear in between returns false and keeps the existing table.
		if (textAsset == null || CCommonUIText.mCommonUITextStructDic != null) {
			return false;
		}
		CCommonUIText.mCommonUITextStructDic = new Dictionary<int, CCommonUIText.SCommonUIText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CCommonUIText.SCommonUIText item = default(CCommonUIText.SCommonUIText);
						item = default(CCommonUIText.SCommonUIText);
						// Each record is two fields. Each field is an Int16 byte count, read
						// little-endian, followed by that many bytes. The loop ends only when
						// ReadInt16 finds no more data and throws EndOfStreamException.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CCommonUIText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CCommonUIText.Getstring(readByte);
						CCommonUIText.mCommonUITextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CCommonUIText.Length = CCommonUIText.mCommonUITextStructDic.Count;
		CCommonUIText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// A field that decodes to exactly one NUL character becomes null, while a zero-length field
	/// stays an empty string.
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
