/*
 * Parses a TextAsset holding length-prefixed id and text records into a shared static dictionary,
 * then serves the text by id. Setup has to run before GetData. Setup refuses to run again until
 * Clear has released the table, and IsSetupEnd tells callers whether the last Setup got through
 * every record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CEndRollText
{
	public struct SEndRollText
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
	/// Created at the start of Setup, before any record is read, and set back to null by Clear.
	/// Setup refuses to run while this field is non-null.
	/// </summary>
	public static Dictionary<int, CEndRollText.SEndRollText> mEndRollTextStructDic;


	public static CEndRollText.SEndRollText GetData(int id)
	{
		CEndRollText.SEndRollText result = default(CEndRollText.SEndRollText);
		if (!CEndRollText.mEndRollTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CEndRollText.mIsSetupEnd;
	}

	/// <summary>
	/// Throws a NullReferenceException if the table was never built or Clear already ran. Length
	/// keeps its last value.
	/// </summary>
	public static void Clear()
	{
		CEndRollText.mIsSetupEnd = false;
		CEndRollText.mEndRollTextStructDic.Clear();
		CEndRollText.mEndRollTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null || CEndRollText.mEndRollTextStructDic != null) {
			return false;
		}
		CEndRollText.mEndRollTextStructDic = new Dictionary<int, CEndRollText.SEndRollText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CEndRollText.SEndRollText item = default(CEndRollText.SEndRollText);
						item = default(CEndRollText.SEndRollText);
						// With the bytes 04 00, then 07 00 00 00, then 02 00, then 'H' 'i', one
						// entry is added with id 7 and text "Hi" on a little-endian machine.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CEndRollText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CEndRollText.Getstring(readByte);
						// A repeated id makes Add throw. The exception is not caught here, so
						// Setup leaves early with the table non-null and mIsSetupEnd still false.
						CEndRollText.mEndRollTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CEndRollText.Length = CEndRollText.mEndRollTextStructDic.Count;
		CEndRollText.mIsSetupEnd = true;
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

	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
