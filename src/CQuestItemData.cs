/***************************************************************************************
generate by tool , don't modify!
***************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static table of items that can be drawn as quest delivery requests, keyed by mQuestItemId; Setup
/// loads it from a binary asset and GetData returns an entry.
/// </summary>
public static class CQuestItemData
{
  /// <summary>
  /// Tells IsSetupEnd callers whether a full load has happened since the last Clear.
  /// </summary>
  private static bool mIsSetupEnd = false;

  /// <summary>
  /// クエストで納品が必要なアイテムの抽選に用いるデータテーブル
  /// </summary>
  public static Dictionary<int, SQuestItemData> mQuestItemDataStructDic;

  public struct SQuestItemData
  {
    /// <summary>
    /// クエストで納品が必要なアイテムの抽選に用いるデータテーブルの ID
    /// </summary>
    public int mQuestItemId;
    /// <summary>
    /// クエストで納品が必要なアイテムのアイテムデータの種類
    /// </summary>
    public int mTableId;
    /// <summary>
    /// クエストで納品が必要なアイテムの抽選に用いるデータテーブルの ItemData の ID
    /// </summary>
    public int mItemId;
    /// <summary>
    /// クエストで納品が必要なアイテムの重さ(確率計算用)
    /// </summary>
    public int mWeight;
    /// <summary>
    /// クエストの報酬となるアイテムが何個報酬となるか
    /// </summary>
    public int mRewardCount;
  }

  /// <summary>
  /// Entry count from the last Setup; Clear does not reset it.
  /// </summary>
  public static int Length { get; private set; }

  /// <summary>
  /// A missing id gives a struct with mWeight and mRewardCount 0, after the id is logged and the
  /// editor paused.
  /// </summary>
  public static SQuestItemData GetData(int id)
  {
    SQuestItemData tData = new SQuestItemData();
    if (!mQuestItemDataStructDic.TryGetValue(id, out tData))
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

  public static void Clear()
  {
    // Clearing the flag first means IsSetupEnd reports false even if the Clear call below throws
    // for a missing table.
    mIsSetupEnd = false;

    mQuestItemDataStructDic.Clear();

    mQuestItemDataStructDic = null;
  }

  public static bool Setup(TextAsset textAsset)
  {
    // Setup runs once per Clear: an existing dictionary returns false before any read.
    if (!textAsset || mQuestItemDataStructDic != null) return false;
    mQuestItemDataStructDic = new Dictionary<int, SQuestItemData>();
    using (MemoryStream tMemoryStream = new MemoryStream(textAsset.bytes))
    {
      using (BinaryReader tBinaryReader = new BinaryReader(tMemoryStream))
      {
        try
        {
          byte[] tReadByte = null;
          int tReadSize = -1;
          SQuestItemData tNewData;
          // Reads five length-prefixed ints per pass; the loop is left only through
          // EndOfStreamException.
          while (true)
          {
            tNewData = new SQuestItemData();

            tNewData = new SQuestItemData();

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mQuestItemId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mTableId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mItemId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            // Example: size 04 00 followed by 0A 00 00 00 gives mWeight 10 on a little-endian
            // machine.
            tNewData.mWeight = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mRewardCount = Getint(tReadByte);

            // Entries are keyed by mQuestItemId; repeating one throws ArgumentException, which is
            // not caught and ends Setup early with the flag unset.
            mQuestItemDataStructDic.Add(tNewData.mQuestItemId, tNewData);
          }
        }
        catch (EndOfStreamException e) { }
      }
    }
    // For an empty asset the first ReadInt16 throws straight away, giving zero entries and a true
    // return.
    Length = mQuestItemDataStructDic.Count;

    mIsSetupEnd = true;
    return true;
  }
  static int Getint(byte[] readByte)
  {
    return System.BitConverter.ToInt32(readByte, 0);
  }
  static string Getstring(byte[] readByte)
  {
    string tString = System.Text.Encoding.UTF8.GetString(readByte);
    // A lone NUL string stands for null; everything else passes through.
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
    // True for any nonzero first byte.
    return System.BitConverter.ToBoolean(readByte, 0);
  }
}
