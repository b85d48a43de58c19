/*
 * Fills a static id-to-text dictionary from the bytes of a TextAsset and answers lookups on it.
 * The required order is Setup, then GetData, with Clear before any reload, because Setup rejects a
 * second load while the dictionary exists. IsSetupEnd and Length describe the last completed load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CNarrationText
{
	public struct SNarrationText
	{
		public int mId;
		public string mTextData;
	}

	private static bool mIsSetupEnd = false;

	/// <summary>
	/// Holds the entry count from the last completed Setup. Clear leaves it unchanged.
	/// </summary>
	public static int Length
	{
		get;
		private set;
	}

	public static Dictionary<int, CNarrationText.SNarrationText> mNarrationTextStructDic;


	public static CNarrationText.SNarrationText GetData(int id)
	{
		CNarrationText.SNarrationText result = default(CNarrationText.SNarrationText);
		// An unknown id gives an error log, an editor pause and a default struct whose text is
		// null.
		if (!CNarrationText.mNarrationTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CNarrationText.mIsSetupEnd;
	}

	public static void Clear()
	{
		CNarrationText.mIsSetupEnd = false;
		CNarrationText.mNarrationTextStructDic.Clear();
		CNarrationText.mNarrationTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null || CNarrationText.mNarrationTextStructDic != null) {
			return false;
		}
		// Created before parsing, so an exception during parsing leaves a non-null, partly filled
		// table that blocks later Setup calls until Clear.
		CNarrationText.mNarrationTextStructDic = new Dictionary<int, CNarrationText.SNarrationText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CNarrationText.SNarrationText item = default(CNarrationText.SNarrationText);
						item = default(CNarrationText.SNarrationText);
						num = binaryReader.ReadInt16();
						// When fewer than four id bytes are available, Getint throws. ReadBytes
						// itself returns a short array at the end of the data instead of throwing.
						readByte = binaryReader.ReadBytes(num);
						item.mId = CNarrationText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CNarrationText.Getstring(readByte);
						CNarrationText.mNarrationTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CNarrationText.Length = CNarrationText.mNarrationTextStructDic.Count;
		CNarrationText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// A string of exactly "\0" maps to null, while zero bytes give an empty string.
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
