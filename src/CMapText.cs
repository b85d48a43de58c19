/*
 * Loads id and text entries from a binary TextAsset into a static dictionary and returns them by
 * id. The dictionary, its entry count and a completion flag are static and shared. Setup fills
 * them and Clear releases the dictionary, and that order must hold because Setup will not run
 * while a dictionary already exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CMapText
{
	public struct SMapText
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

	/// <summary>
	/// Non-null from the start of Setup until Clear. GetData and Clear both dereference it, so both
	/// throw while it is null.
	/// </summary>
	public static Dictionary<int, CMapText.SMapText> mMapTextStructDic;


	public static CMapText.SMapText GetData(int id)
	{
		CMapText.SMapText result = default(CMapText.SMapText);
		if (!CMapText.mMapTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CMapText.mIsSetupEnd;
	}

	/// <summary>
	/// Needs a prior Setup, or the Clear call on the null dictionary throws.
	/// </summary>
	public static void Clear()
	{
		CMapText.mIsSetupEnd = false;
		CMapText.mMapTextStructDic.Clear();
		CMapText.mMapTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null || CMapText.mMapTextStructDic != null) {
			return false;
		}
		CMapText.mMapTextStructDic = new Dictionary<int, CMapText.SMapText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CMapText.SMapText item = default(CMapText.SMapText);
						item = default(CMapText.SMapText);
						// With 04 00, then 05 00 00 00, then 01 00, then 'A', the loop adds id 5
						// with text "A" on a little-endian machine, then tries the next Int16.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CMapText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CMapText.Getstring(readByte);
						CMapText.mMapTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CMapText.Length = CMapText.mMapTextStructDic.Count;
		CMapText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// A field of exactly one zero byte comes back as null, and any other content comes back as
	/// decoded text.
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
