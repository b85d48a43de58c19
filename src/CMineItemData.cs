/***************************************************************************************
generate by tool , don't modify!
***************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static table of mining-site item records, loaded once from a binary TextAsset by Setup and read
/// by ID through GetData; every member works on the shared static fields, so Setup has to run
/// first.
/// </summary>
public static class CMineItemData
{
  /// <summary>
  /// Becomes true only after Setup reads the asset through to its end; Clear turns it back to
  /// false.
  /// </summary>
  private static bool mIsSetupEnd = false;

  /// <summary>
  /// 採掘所で取得できるアイテムのデータテーブル
  /// </summary>
  public static Dictionary<int, SMineItemData> mMineItemDataStructDic;

  public struct SMineItemData
  {
    /// <summary>
    /// 採掘所で取得できるアイテムのデータテーブルのID
    /// </summary>
    public int mMineItemId;
    /// <summary>
    /// 採掘所で取得できるアイテムのアイテムデータの種類
    /// </summary>
    public int mTableId;
    /// <summary>
    /// 採掘所で取得できるアイテムのItemData のID
    /// </summary>
    public int mItemId;
    /// <summary>
    /// 採掘所で取得できるアイテムの重さ(確率計算用)
    /// </summary>
    public int mWeight;
  }

  public static int Length { get; private set; }

  /// <summary>
  /// On a missing id it logs, pauses the editor with Debug.Break and returns a default record whose
  /// fields are all 0; before Setup the dictionary is null and TryGetValue throws.
  /// </summary>
  public static SMineItemData GetData(int id)
  {
    SMineItemData tData = new SMineItemData();
    if (!mMineItemDataStructDic.TryGetValue(id, out tData))
    {
      Debug.LogError("Error: ID[" + id + "] not exist!");
      Debug.Break();
    }
    return tData;
  }

  public static bool IsSetupEnd()
  {
    return mIsSetupEnd;
  }

  /// <summary>
  /// Only valid after Setup, since the dictionary must exist; setting it to null is what lets Setup
  /// load again.
  /// </summary>
  public static void Clear()
  {
    mIsSetupEnd = false;

    mMineItemDataStructDic.Clear();

    mMineItemDataStructDic = null;
  }

  public static bool Setup(TextAsset textAsset)
  {
    // Unity's bool conversion makes a null or destroyed asset fail this test; an already loaded
    // table also returns false, so a reload needs Clear first.
    if (!textAsset || mMineItemDataStructDic != null) return false;
    mMineItemDataStructDic = new Dictionary<int, SMineItemData>();
    using (MemoryStream tMemoryStream = new MemoryStream(textAsset.bytes))
    {
      using (BinaryReader tBinaryReader = new BinaryReader(tMemoryStream))
      {
        try
        {
          byte[] tReadByte = null;
          int tReadSize = -1;
          SMineItemData tNewData;
          // No exit test: ReadInt16 at the end of the data throws EndOfStreamException, which is
          // caught below and ends the load.
          while (true)
          {
            tNewData = new SMineItemData();

            tNewData = new SMineItemData();

            // Each field is a little-endian Int16 byte count followed by that many bytes; with
            // 4-byte ints one record is 4 × (2 + 4) = 24 bytes, so a 48-byte asset gives two
            // records.
            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mMineItemId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mTableId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mItemId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mWeight = Getint(tReadByte);

            // A repeated ID makes Add throw ArgumentException, which escapes Setup and leaves the
            // partial table in place with mIsSetupEnd still false.
            mMineItemDataStructDic.Add(tNewData.mMineItemId, tNewData);
          }
        }
        catch (EndOfStreamException e) { }
      }
    }
    // An empty asset reaches this point at once through the end-of-stream catch, so Length is 0
    // and Setup still returns true.
    Length = mMineItemDataStructDic.Count;

    mIsSetupEnd = true;
    return true;
  }
  /// <summary>
  /// Reads bytes 0 to 3 in machine byte order; a shorter payload throws.
  /// </summary>
  static int Getint(byte[] readByte)
  {
    return System.BitConverter.ToInt32(readByte, 0);
  }
  static string Getstring(byte[] readByte)
  {
    string tString = System.Text.Encoding.UTF8.GetString(readByte);
    return ((tString == "\0") ? null : tString);
  }
  static float Getfloat(byte[] readByte)
  {
    return System.BitConverter.ToSingle(readByte, 0);
  }
  static double Getdouble(byte[] readByte)
  {
    return System.BitConverter.ToDouble(readByte, 0);
  }
  static short Getshort(byte[] readByte)
  {
    return System.BitConverter.ToInt16(readByte, 0);
  }
  static ushort Getushort(byte[] readByte)
  {
    return System.BitConverter.ToUInt16(readByte, 0);
  }
  static int Getenum(byte[] readByte)
  {
    return System.BitConverter.ToInt32(readByte, 0);
  }
  static int Getbit(byte[] readByte)
  {
    return System.BitConverter.ToInt32(readByte, 0);
  }
  static bool Getbool(byte[] readByte)
  {
    return System.BitConverter.ToBoolean(readByte, 0);
  }
}
