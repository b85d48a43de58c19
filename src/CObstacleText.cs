/*
 * Loads a binary table of id and text pairs from a TextAsset into a static dictionary and returns
 * the pair for an id. Setup reads records until the stream is exhausted. Clear discards the
 * dictionary and resets the flag so Setup can load again, and IsSetupEnd shows whether a load
 * completed. State is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
public static class CObstacleText
{
	public struct SObstacleText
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
	/// Its null or non-null state decides whether Setup may run, and GetData and Clear need it
	/// non-null.
	/// </summary>
	public static Dictionary<int, CObstacleText.SObstacleText> mObstacleTextStructDic;


	public static CObstacleText.SObstacleText GetData(int id)
	{
		CObstacleText.SObstacleText result = default(CObstacleText.SObstacleText);
		if (!CObstacleText.mObstacleTextStructDic.TryGetValue(id, out result)) {
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}
		return result;
	}

	public static bool IsSetupEnd()
	{
		return CObstacleText.mIsSetupEnd;
	}

	/// <summary>
	/// Throws if no table exists, for example when called twice in a row. Length is not reset.
	/// </summary>
	public static void Clear()
	{
		CObstacleText.mIsSetupEnd = false;
		CObstacleText.mObstacleTextStructDic.Clear();
		CObstacleText.mObstacleTextStructDic = null;
	}

	public static bool Setup(TextAsset textAsset)
	{
		if (textAsset == null || CObstacleText.mObstacleTextStructDic != null) {
			return false;
		}
		CObstacleText.mObstacleTextStructDic = new Dictionary<int, CObstacleText.SObstacleText>();
		using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
			using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
				try {
					byte[] readByte = null;
					int num = -1;
					while (true) {
						CObstacleText.SObstacleText item = default(CObstacleText.SObstacleText);
						item = default(CObstacleText.SObstacleText);
						// The id field is an Int16 byte count followed by bytes, of which Getint
						// uses the first four. The text field has the same shape and is decoded as
						// UTF-8.
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mId = CObstacleText.Getint(readByte);
						num = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes(num);
						item.mTextData = CObstacleText.Getstring(readByte);
						// Add rejects a repeated id with an exception that escapes Setup and
						// leaves the flag false.
						CObstacleText.mObstacleTextStructDic.Add(item.mId, item);
					}
				}
				catch (EndOfStreamException) {
				}
			}
		}
		CObstacleText.Length = CObstacleText.mObstacleTextStructDic.Count;
		CObstacleText.mIsSetupEnd = true;
		return true;
	}

	private static int Getint(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}

	/// <summary>
	/// Returns null only when the decoded text is the single character "\0".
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
