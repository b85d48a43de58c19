/*
 * Reads a binary TextAsset of length-prefixed id and text records into a static dictionary and
 * returns entries by id. Setup parses until the data ends and then sets the count and the
 * completion flag. GetData only works while the dictionary exists, and Clear removes it so a new
 * Setup can load. Because everything is static, one load is shared across the program.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CMiniGameTutorialText
{
	public struct SMiniGameTutorialText
	{
		public int mId;
		public string mTextData;
	}

	/// <summary>
	/// Stays false if Setup threw partway, even though the dictionary is then already created.
	/// </summary>
	private static bool mIsSetupEnd = false;

	public static int Length
	{
		get;
		private set;
	}

	public static Dictionary<int, CMiniGameTutorialText.SMiniGameTutorialText> mMiniGameTutorialTextStructDic;


	/// <summary>
	/// Returns the default struct, with id 0 and null text, for an unknown id after logging and
	/// pausing the editor. It throws if no table has been built.
	/// </summary>
	public static CMiniGameTutorialText.SMiniGameTutorialText GetData(int id)
	{
		CMiniGameTutorialText.SMiniGameTutorialText result = default(CMiniGameTutorialText.SMiniGameTutorialText);
		if (!CMiniGameTutorialText.mMiniGameTutorialTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CMiniGameTutorialText.mIsSetupEnd;
	}

	public static void Clear()
	{
		CMiniGameTutorialText.mIsSetupEnd = false;
		CMiniGameTutorialText.mMiniGameTutorialTextStructDic.Clear();
		CMiniGameTutorialText.mMiniGameTutorialTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		// Returns false for a null asset, or when an earlier Setup left the table in place.
		if (textAsset == null || CMiniGameTutorialText.mMiniGameTutorialTextStructDic != null) {
			return false;
		}
		CMiniGameTutorialText.mMiniGameTutorialTextStructDic = new Dictionary<int, CMiniGameTutorialText.SMiniGameTutorialText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CMiniGameTutorialText.SMiniGameTutorialText item = default(CMiniGameTutorialText.SMiniGameTutorialText);
						item = default(CMiniGameTutorialText.SMiniGameTutorialText);
						// Each field is an Int16 length, read little-endian, followed by that many
						// bytes, with the id first and the text second. A negative length makes
						// ReadBytes throw.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CMiniGameTutorialText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CMiniGameTutorialText.Getstring(readByte);
						// A repeated id makes Add throw, which ends Setup with the exception and
						// no completion flag.
						CMiniGameTutorialText.mMiniGameTutorialTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CMiniGameTutorialText.Length = CMiniGameTutorialText.mMiniGameTutorialTextStructDic.Count;
		CMiniGameTutorialText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// Decodes UTF-8. The one-character result "\0" is the marker for a null text.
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
	/// Only the first byte is read, and any nonzero value means true.
	/// </summary>
	private static bool Getbool(byte[] readByte)
	{
		return BitConverter.ToBoolean(readByte, 0);
	}
}
