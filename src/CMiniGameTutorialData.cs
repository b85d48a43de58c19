/***************************************************************************************
generate by tool , don't modify!
***************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static lookup of mini-game tutorial entries; Setup parses them from a TextAsset into the
/// dictionary keyed by mId, and GetData returns one by ID.
/// </summary>
public static class CMiniGameTutorialData
{
  private static bool mIsSetupEnd = false;

  /// <summary>
  /// ミニゲームのチュートリアル用データ
  /// </summary>
  public static Dictionary<int, SMiniGameTutorialData> mMiniGameTutorialDataStructDic;

  public struct SMiniGameTutorialData
  {
    /// <summary>
    /// id
    /// </summary>
    public int mId;
    /// <summary>
    /// タイプ Enum: MINI_GAME_TYPE
    /// </summary>
    public int mTypeId;
    /// <summary>
    /// チュートリアルのタイトルの Text(LocalizeData)
    /// </summary>
    public int mNameId;
    /// <summary>
    /// チュートリアルの説明画像の ID
    /// </summary>
    public int mImageId;
    /// <summary>
    /// チュートリアルの説明文 Text(LocalizeData)
    /// </summary>
    public int mInfoId;
  }

  /// <summary>
  /// Holds the count from the last completed Setup; it keeps that value after Clear until the next
  /// Setup.
  /// </summary>
  public static int Length { get; private set; }

  /// <summary>
  /// Returns a copy of the stored struct, so changing the result does not alter the table; an
  /// unknown id yields all-zero fields after logging.
  /// </summary>
  public static SMiniGameTutorialData GetData(int id)
  {
    SMiniGameTutorialData tData = new SMiniGameTutorialData();
    if (!mMiniGameTutorialDataStructDic.TryGetValue(id, out tData))
    {
      Debug.LogError("Error: ID[" + id + "] not exist!");
      Debug.Break();
    }
    return tData;
  }

  /// <summary>
  /// False before Setup, after Clear, and when Setup stopped on an exception other than end of
  /// stream.
  /// </summary>
  public static bool IsSetupEnd()
  {
    return mIsSetupEnd;
  }

  public static void Clear()
  {
    mIsSetupEnd = false;

    mMiniGameTutorialDataStructDic.Clear();

    mMiniGameTutorialDataStructDic = null;
  }

  public static bool Setup(TextAsset textAsset)
  {
    // A destroyed TextAsset counts as false under Unity's object comparison, so it is refused like
    // null.
    if (!textAsset || mMiniGameTutorialDataStructDic != null) return false;
    mMiniGameTutorialDataStructDic = new Dictionary<int, SMiniGameTutorialData>();
    // textAsset.bytes is wrapped in a MemoryStream, and both using blocks dispose the reader and
    // stream even if an exception leaves Setup.
    using (MemoryStream tMemoryStream = new MemoryStream(textAsset.bytes))
    {
      using (BinaryReader tBinaryReader = new BinaryReader(tMemoryStream))
      {
        try
        {
          byte[] tReadByte = null;
          int tReadSize = -1;
          SMiniGameTutorialData tNewData;
          while (true)
          {
            tNewData = new SMiniGameTutorialData();

            tNewData = new SMiniGameTutorialData();

            // For every field: read an Int16 size, read that many bytes, then Getint decodes the
            // first four; a size above 4 consumes the spare bytes, which are ignored.
            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mTypeId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mNameId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mImageId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mInfoId = Getint(tReadByte);

            // Keyed by mId; the same mId twice throws ArgumentException out of Setup, and it is
            // not caught here.
            mMiniGameTutorialDataStructDic.Add(tNewData.mId, tNewData);
          }
        }
        catch (EndOfStreamException e) { }
      }
    }
    // Reached only when the loop ended at the end of the stream.
    Length = mMiniGameTutorialDataStructDic.Count;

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
    return System.BitConverter.ToSingle(readByte, 0);
  }
  static double Getdouble(byte[] readByte)
  {
    return System.BitConverter.ToDouble(readByte, 0);
  }
  static short Getshort(byte[] readByte)
  {
    // Reads the first two payload bytes as a signed 16-bit value in machine byte order.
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
