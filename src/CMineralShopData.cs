/***************************************************************************************
generate by tool , don't modify!
***************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static table of mineral-exchange goods keyed by mId, filled by Setup from a binary asset and
/// queried with GetData.
/// </summary>
public static class CMineralShopData
{
  /// <summary>
  /// Read through IsSetupEnd; it is set only once the parse loop has ended at the end of the data.
  /// </summary>
  private static bool mIsSetupEnd = false;

  /// <summary>
  /// ミネラル交換の商品をまとめたテーブル
  /// </summary>
  public static Dictionary<int, SMineralShopData> mMineralShopDataStructDic;

  public struct SMineralShopData
  {
    /// <summary>
    /// ミネラル交換の商品をまとめたテーブルの ID
    /// </summary>
    public int mId;
    /// <summary>
    /// ミネラル交換の商品の ItemData の ID
    /// </summary>
    public int mItemId;
    /// <summary>
    /// ミネラル交換の商品の値段
    /// </summary>
    public int mPrice;
    /// <summary>
    /// ミネラル交換の商品の販売時期
    /// </summary>
    public int mSeason;
    /// <summary>
    /// ミネラル交換の商品の購入条件
    /// </summary>
    public int mRequireToolLevel;
  }

  /// <summary>
  /// Set to the entry count when Setup finishes and left unchanged by Clear.
  /// </summary>
  public static int Length { get; private set; }

  /// <summary>
  /// A miss does not stop the game at runtime: after the error log and editor pause the caller
  /// still gets a struct with mId, mItemId, mPrice, mSeason and mRequireToolLevel all 0.
  /// </summary>
  public static SMineralShopData GetData(int id)
  {
    SMineralShopData tData = new SMineralShopData();
    if (!mMineralShopDataStructDic.TryGetValue(id, out tData))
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
  /// Calling Clear before Setup throws NullReferenceException because the dictionary is still null.
  /// </summary>
  public static void Clear()
  {
    mIsSetupEnd = false;

    mMineralShopDataStructDic.Clear();

    mMineralShopDataStructDic = null;
  }

  public static bool Setup(TextAsset textAsset)
  {
    // The non-null dictionary check makes Setup run once per Clear; a second call does nothing and
    // returns false.
    if (!textAsset || mMineralShopDataStructDic != null) return false;
    mMineralShopDataStructDic = new Dictionary<int, SMineralShopData>();
    using (MemoryStream tMemoryStream = new MemoryStream(textAsset.bytes))
    {
      using (BinaryReader tBinaryReader = new BinaryReader(tMemoryStream))
      {
        try
        {
          byte[] tReadByte = null;
          int tReadSize = -1;
          SMineralShopData tNewData;
          // Five length-prefixed fields per record, read in the order the struct lists them; the
          // file must keep that order or values land in the wrong fields.
          while (true)
          {
            tNewData = new SMineralShopData();

            tNewData = new SMineralShopData();

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mItemId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            // Example: bytes 04 00 E8 03 00 00 give size 4 and, on a little-endian machine, mPrice
            // = 1000.
            tNewData.mPrice = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSeason = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mRequireToolLevel = Getint(tReadByte);

            // Reached only after all five fields are read, so a record whose data stops at a
            // length prefix is dropped.
            mMineralShopDataStructDic.Add(tNewData.mId, tNewData);
          }
        }
        catch (EndOfStreamException e) { }
      }
    }
    // Ending at the end of the stream is the normal finish; an empty asset gets here at once with
    // zero entries and Setup still returns true.
    Length = mMineralShopDataStructDic.Count;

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
    // Maps a decoded string of exactly one NUL character to null; any other text is returned as
    // is.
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
