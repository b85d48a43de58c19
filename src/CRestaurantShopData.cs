/***************************************************************************************
generate by tool , don't modify!
***************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static table of commercial-facility goods with price, season and weight, keyed by mId; Setup
/// builds it from a binary TextAsset and GetData looks entries up.
/// </summary>
public static class CRestaurantShopData
{
  /// <summary>
  /// Private so only Setup and Clear change it; readers go through IsSetupEnd.
  /// </summary>
  private static bool mIsSetupEnd = false;

  /// <summary>
  /// 商業施設のテーブル
  /// </summary>
  public static Dictionary<int, SRestaurantShopData> mRestaurantShopDataStructDic;

  public struct SRestaurantShopData
  {
    /// <summary>
    /// 商業施設のテーブルの ID
    /// </summary>
    public int mId;
    /// <summary>
    /// 商業施設のテーブルのアイテムID
    /// </summary>
    public int mItemId;
    /// <summary>
    /// 商業施設のテーブルのアイテムの値段
    /// </summary>
    public int mPrice;
    /// <summary>
    /// 季節
    /// </summary>
    public int mSeason;
    /// <summary>
    /// 重さ(確率計算用)
    /// </summary>
    public int mWeight;
  }

  public static int Length { get; private set; }

  /// <summary>
  /// Unknown ids log an error, pause the editor and return mPrice, mSeason and mWeight as 0;
  /// calling before Setup throws, since the dictionary is null.
  /// </summary>
  public static SRestaurantShopData GetData(int id)
  {
    SRestaurantShopData tData = new SRestaurantShopData();
    if (!mRestaurantShopDataStructDic.TryGetValue(id, out tData))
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
  /// Lets Setup run again by nulling the table; it needs Setup to have run first, because the Clear
  /// call dereferences the table.
  /// </summary>
  public static void Clear()
  {
    mIsSetupEnd = false;

    mRestaurantShopDataStructDic.Clear();

    mRestaurantShopDataStructDic = null;
  }

  public static bool Setup(TextAsset textAsset)
  {
    // Quits with false for a missing asset or an already loaded table, so callers can tell a
    // refused load from a completed one.
    if (!textAsset || mRestaurantShopDataStructDic != null) return false;
    mRestaurantShopDataStructDic = new Dictionary<int, SRestaurantShopData>();
    using (MemoryStream tMemoryStream = new MemoryStream(textAsset.bytes))
    {
      using (BinaryReader tBinaryReader = new BinaryReader(tMemoryStream))
      {
        try
        {
          byte[] tReadByte = null;
          int tReadSize = -1;
          SRestaurantShopData tNewData;
          // Each pass reads five fields and stops only when the stream runs out during a read;
          // with 4-byte ints each record is 30 bytes, so 90 bytes give three entries.
          while (true)
          {
            tNewData = new SRestaurantShopData();

            tNewData = new SRestaurantShopData();

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mItemId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            // BinaryReader reads the size little-endian, and Getint reads the payload in machine
            // order, so on a little-endian machine F4 01 00 00 is 500.
            tNewData.mPrice = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSeason = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mWeight = Getint(tReadByte);

            // Add is reached only after all five fields are read, so a record cut off at a size
            // prefix is dropped; a repeated mId throws out of Setup and is not caught.
            mRestaurantShopDataStructDic.Add(tNewData.mId, tNewData);
          }
        }
        catch (EndOfStreamException e) { }
      }
    }
    Length = mRestaurantShopDataStructDic.Count;

    // Reached only after the end-of-stream catch, never after any other exception.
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
    return ((tString == "\0") ? null : tString);
  }
  static float Getfloat(byte[] readByte)
  {
    // Reads four bytes from index 0 as a float in machine byte order.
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
    // A nonzero byte 0 gives true.
    return System.BitConverter.ToBoolean(readByte, 0);
  }
}
