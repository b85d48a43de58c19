/***************************************************************************************
generate by tool , don't modify!
***************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static table of obstacle definitions; Setup fills it from a binary TextAsset with sixteen fields
/// per entry, mixing ints and bools, and GetData looks one up by mObstacleId.
/// </summary>
public static class CObstacleData
{
  /// <summary>
  /// Stays false until Setup's read loop finishes at the end of the data.
  /// </summary>
  private static bool mIsSetupEnd = false;

  /// <summary>
  /// 障害物のデータテーブル
  /// </summary>
  public static Dictionary<int, SObstacleData> mObstacleDataStructDic;

  public struct SObstacleData
  {
    /// <summary>
    /// 障害物の ID
    /// </summary>
    public int mObstacleId;
    /// <summary>
    /// 障害物の種類 Enum: OBSTACLE_TYPE
    /// </summary>
    public int mType;
    /// <summary>
    /// 障害物の生える期間 Enum: SEASON
    /// </summary>
    public int mSeason;
    /// <summary>
    /// この障害物が生える日数
    /// </summary>
    public int mRespawnDays;
    /// <summary>
    /// 破壊後に変更される 破壊後の obstacleId
    /// </summary>
    public int mBrokenObstacleId;
    /// <summary>
    /// この障害物が生える時に変更される障害物の ObstacleId
    /// </summary>
    public int mRespawnedObstacleId;
    /// <summary>
    /// 破壊により、生成される採集物 0 は採集物なしを意味する
    /// </summary>
    public int mSpawnGatheringId;
    /// <summary>
    /// 生成される採集物 mSpawnGatheringId を何個生成するか
    /// </summary>
    public int mSpawnGatheringNum;
    /// <summary>
    /// 障害物の体力 -1 は破壊不能を意味する
    /// </summary>
    public int mHP;
    /// <summary>
    /// 障害物の横の広さ (セルの大きさを1とする)
    /// </summary>
    public int mSizeX;
    /// <summary>
    /// 障害物の縦の広さ (セルの大きさを1とする)
    /// </summary>
    public int mSizeZ;
    /// <summary>
    /// この障害物は破壊後も残るか
    /// </summary>
    public bool mCanRemainWhenBroken;
    /// <summary>
    /// 障害物の名称の Text(LocalizeData)
    /// </summary>
    public int mNameId;
    /// <summary>
    /// 夏に資源として設定されているか
    /// </summary>
    public bool mHasSummerResource;
    /// <summary>
    /// 秋に資源として設定されているか
    /// </summary>
    public bool mHasAutumnResource;
    /// <summary>
    /// 冬に資源として設定されているか
    /// </summary>
    public bool mHasWinterResource;
  }

  /// <summary>
  /// Count of obstacles loaded by the last completed Setup.
  /// </summary>
  public static int Length { get; private set; }

  /// <summary>
  /// For an unknown id the returned struct holds only defaults, ints 0 and bools false, so mHP
  /// comes back as 0 rather than -1 and mSpawnGatheringId as 0; the id is logged and the editor
  /// paused.
  /// </summary>
  public static SObstacleData GetData(int id)
  {
    SObstacleData tData = new SObstacleData();
    if (!mObstacleDataStructDic.TryGetValue(id, out tData))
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
  /// Requires a prior Setup; afterwards GetData throws until Setup runs again.
  /// </summary>
  public static void Clear()
  {
    mIsSetupEnd = false;

    mObstacleDataStructDic.Clear();

    mObstacleDataStructDic = null;
  }

  public static bool Setup(TextAsset textAsset)
  {
    // Guards against reading into an existing table: a second Setup without Clear returns false
    // and keeps the old data.
    if (!textAsset || mObstacleDataStructDic != null) return false;
    mObstacleDataStructDic = new Dictionary<int, SObstacleData>();
    using (MemoryStream tMemoryStream = new MemoryStream(textAsset.bytes))
    {
      using (BinaryReader tBinaryReader = new BinaryReader(tMemoryStream))
      {
        try
        {
          byte[] tReadByte = null;
          int tReadSize = -1;
          SObstacleData tNewData;
          // Ends only through EndOfStreamException from ReadInt16 at the end of the asset; a
          // record that stops there partway is discarded with no error.
          while (true)
          {
            tNewData = new SObstacleData();

            tNewData = new SObstacleData();

            // Record layout is sixteen consecutive fields, each a little-endian Int16 length then
            // the payload, in this read order; if ints take 4 bytes and bools 1, a record is 12 ×
            // 6 + 4 × 3 = 84 bytes.
            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mObstacleId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mType = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSeason = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mRespawnDays = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mBrokenObstacleId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mRespawnedObstacleId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSpawnGatheringId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSpawnGatheringNum = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            // Example: payload FF FF FF FF decodes to -1 on a little-endian machine, the value the
            // field note gives for an unbreakable obstacle.
            tNewData.mHP = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSizeX = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSizeZ = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            // Getbool looks only at the first payload byte: 01 gives true, 00 gives false, and any
            // further bytes the size covered are skipped.
            tNewData.mCanRemainWhenBroken = Getbool(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mNameId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mHasSummerResource = Getbool(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mHasAutumnResource = Getbool(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mHasWinterResource = Getbool(tReadByte);

            // Add rejects a repeated mObstacleId with ArgumentException, which is not caught and
            // aborts Setup with the partial table kept.
            mObstacleDataStructDic.Add(tNewData.mObstacleId, tNewData);
          }
        }
        catch (EndOfStreamException e) { }
      }
    }
    // The end-of-stream exception is the expected way out of the loop; with an empty asset this
    // count is 0 and Setup still returns true.
    Length = mObstacleDataStructDic.Count;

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
    // Only a decoded string equal to one NUL character becomes null; other text is returned
    // unchanged.
    return ((tString == "\0") ? null : tString);
  }
  static float Getfloat(byte[] readByte)
  {
    // Reads a 4-byte IEEE float from the start of the payload in machine byte order.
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
    // Returns true if byte 0 is nonzero, so 02 also reads as true.
    return System.BitConverter.ToBoolean(readByte, 0);
  }
}
