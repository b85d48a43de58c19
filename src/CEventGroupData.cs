/*
 * Loads event group rows (group id, name id, icon id) from a binary TextAsset into a static
 * dictionary keyed by mGroupId. It uses the same length-prefixed field format and the same Setup,
 * GetData and Clear life cycle as the event table. Setup must succeed before GetData is called,
 * and Clear must run before another Setup can load.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

#pragma warning disable 0414
#pragma warning disable 0219
#pragma warning disable 0162

/// <summary>
/// イベントグループデータ
/// </summary>
public static class CEventGroupData
{
	static bool mIsSetupEnd = false;

	public struct SEventGroupData
	{
		public int        mGroupId;
		public int        mNameId;
		public int        mIconId;
	}

	/// <summary>
	/// Keyed by mGroupId rather than a separate row id, so each group may appear only once in the
	/// data.
	/// </summary>
	public static Dictionary<int, SEventGroupData> mEventGroupDataStructDic;

	public static int Length { get; private set; }

	/// <summary>
	/// A missing id logs an error, pauses the editor and returns a record of zeros; before Setup
	/// the null dictionary makes this throw.
	/// </summary>
	public static SEventGroupData GetData(int id)
	{
		SEventGroupData ret = new SEventGroupData();

		if(mEventGroupDataStructDic.TryGetValue(id, out ret) == false)
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}

		return ret;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

	public static void Clear()
	{
		mIsSetupEnd = false;

		if(mEventGroupDataStructDic != null)
		{
			mEventGroupDataStructDic.Clear();
			mEventGroupDataStructDic = null;
		}
	}

    public static bool Setup(TextAsset textAsset)
    {
		// Returns false for a null asset or when a table is already built.
		if((textAsset == null) || (mEventGroupDataStructDic != null))
		{
			return false;
		}

		mEventGroupDataStructDic			= new Dictionary<int, SEventGroupData>();

		using(var stream = new MemoryStream(textAsset.bytes))
		{
			using(var reader = new BinaryReader(stream))
			{
				try
				{
					byte[]  readByte = null;
					int     readSize = -1;
					// Stops only when ReadInt16 throws EndOfStreamException at the end of the
					// bytes; a record cut short after its first or second field is not added.
					while(true)
					{
                        SEventGroupData st = new SEventGroupData();

                        st = new SEventGroupData();

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mGroupId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mNameId = Getint(readByte);

						readSize = reader.ReadInt16();
						readByte = reader.ReadBytes(readSize);
						st.mIconId = Getint(readByte);

						// A duplicate mGroupId throws ArgumentException out of Setup, leaving the
						// flag false and the dictionary non-null until Clear.
						mEventGroupDataStructDic.Add(st.mGroupId, st);
					}
				}
				catch(EndOfStreamException e)
				{
				}
			}
		}

		Length = mEventGroupDataStructDic.Count;

		mIsSetupEnd = true;

		return true;
	}

	private static int Getint(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	private static string Getstring(byte[] readByte)
	{
	    string value = System.Text.Encoding.UTF8.GetString(readByte);
        return ((value == "\0")? null: value);
	}

	private static float Getfloat(byte[] readByte)
	{
	    return System.BitConverter.ToSingle(readByte, 0);
	}

	private static double Getdouble(byte[] readByte)
	{
	    return System.BitConverter.ToDouble(readByte, 0);
	}
	private static short Getshort(byte[] readByte)
	{
	    return System.BitConverter.ToInt16(readByte, 0);
	}

	private static ushort Getushort(byte[] readByte)
	{
	    return System.BitConverter.ToUInt16(readByte, 0);
	}

	private static int Getenum(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	private static int Getbit(byte[] readByte)
	{
	    return System.BitConverter.ToInt32(readByte, 0);
	}

	private static bool Getbool(byte[] readByte)
	{
	    return System.BitConverter.ToBoolean(readByte, 0);
	}
}
