/***************************************************************************************
generate by tool , don't modify!
***************************************************************************************/

using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static table of quest records keyed by mQuestId; Setup decodes fifteen int fields per record
/// from a binary asset, GetData returns a record by ID, and IsSetupEnd tells callers the load
/// finished.
/// </summary>
public static class CQuestData
{
  /// <summary>
  /// Shared by all members: false until Setup completes, and false again after Clear.
  /// </summary>
  private static bool mIsSetupEnd = false;

  /// <summary>
  /// クエストのデータテーブル
  /// </summary>
  public static Dictionary<int, SQuestData> mQuestDataStructDic;

  public struct SQuestData
  {
    /// <summary>
    /// 複数章あるクエストの識別番号
    /// </summary>
    public int mQuestId;
    /// <summary>
    /// クエストの依頼主のキャラクターの ID
    /// </summary>
    public int mCharacterId;
    /// <summary>
    /// クエストの季節
    /// </summary>
    public int mSeason;
    /// <summary>
    /// クエストで納品が必要なアイテムの TableID
    /// </summary>
    public int mRequestItemTableId;
    /// <summary>
    /// クエストで報酬として受け取ることのできるアイテムの TableID
    /// </summary>
    public int mRewardItemTableId;
    /// <summary>
    /// クエスト達成時に加算される好感度の量
    /// </summary>
    public int mAdditionalLikability;
    /// <summary>
    /// クエストの依頼文の Text(LocalizeData)
    /// </summary>
    public int mOfferTextId1;
    /// <summary>
    /// クエストの依頼文の Text(LocalizeData)
    /// </summary>
    public int mOfferTextId2;
    /// <summary>
    /// クエストの依頼をクエスト受領パネルで受けた時のセリフ の Text(LocalizeData)
    /// </summary>
    public int mAcceptanceTextId1;
    /// <summary>
    /// クエストの依頼をクエスト受領パネルで受けた時のセリフ の Text(LocalizeData)
    /// </summary>
    public int mAcceptanceTextId2;
    /// <summary>
    /// クエストの依頼をクエスト受領パネルで断った時のセリフ の Text(LocalizeData)
    /// </summary>
    public int mRefusalTextId;
    /// <summary>
    /// クエスト達成確認パネルで表示されるテキスト の Text(LocalizeData)
    /// </summary>
    public int mCheckTextId;
    /// <summary>
    /// クエスト達成確認パネルで選択肢とは別に表示されるテキスト の Text(LocalizeData)
    /// </summary>
    public int mReceptionTextId;
    /// <summary>
    /// クエスト達成確認パネルで該当アイテムを持たずに行った時のセリフ の Text(LocalizeData)
    /// </summary>
    public int mUnacceptedTextId;
    /// <summary>
    /// 依頼されたアイテムを渡した後に表示されるテキスト の Text(LocalizeData)
    /// </summary>
    public int mCompleteTextId;
  }

  /// <summary>
  /// Matches the dictionary count after Setup; with 15 fields of 4-byte ints each record is 15 × 6
  /// = 90 bytes, so a 900-byte asset gives 10.
  /// </summary>
  public static int Length { get; private set; }

  /// <summary>
  /// Falls back to a zeroed struct for a missing id, so every text ID and mAdditionalLikability
  /// read as 0; the Debug.LogError and Debug.Break calls are the only signal.
  /// </summary>
  public static SQuestData GetData(int id)
  {
    SQuestData tData = new SQuestData();
    if (!mQuestDataStructDic.TryGetValue(id, out tData))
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
  /// Must come after a successful Setup, since an unset dictionary makes the Clear call throw.
  /// </summary>
  public static void Clear()
  {
    mIsSetupEnd = false;

    mQuestDataStructDic.Clear();

    mQuestDataStructDic = null;
  }

  public static bool Setup(TextAsset textAsset)
  {
    // Returns false without reading anything for a null or destroyed asset, or when the table is
    // already built.
    if (!textAsset || mQuestDataStructDic != null) return false;
    mQuestDataStructDic = new Dictionary<int, SQuestData>();
    // The using blocks close the reader and stream even when Add or a decode throws.
    using (MemoryStream tMemoryStream = new MemoryStream(textAsset.bytes))
    {
      using (BinaryReader tBinaryReader = new BinaryReader(tMemoryStream))
      {
        try
        {
          byte[] tReadByte = null;
          int tReadSize = -1;
          SQuestData tNewData;
          // Fields are read in struct order; the loop repeats until a ReadInt16, at the start of a
          // record or partway through one, reaches the end and throws EndOfStreamException.
          while (true)
          {
            tNewData = new SQuestData();

            tNewData = new SQuestData();

            // The size prefix is a little-endian Int16 read by BinaryReader; bytes 04 00 give 4,
            // and ReadBytes then takes the next four bytes.
            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            // Getint uses bytes 0 to 3 of the payload; a payload of 2A 00 00 00 gives 42 on a
            // little-endian machine.
            tNewData.mQuestId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mCharacterId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mSeason = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mRequestItemTableId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mRewardItemTableId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mAdditionalLikability = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mOfferTextId1 = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mOfferTextId2 = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mAcceptanceTextId1 = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mAcceptanceTextId2 = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mRefusalTextId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mCheckTextId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mReceptionTextId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mUnacceptedTextId = Getint(tReadByte);

            tReadSize = tBinaryReader.ReadInt16();
            tReadByte = tBinaryReader.ReadBytes(tReadSize);
            tNewData.mCompleteTextId = Getint(tReadByte);

            // Only a complete 15-field record is added; a duplicate mQuestId throws
            // ArgumentException out of Setup, leaving mIsSetupEnd false and the dictionary
            // non-null, so a retry needs Clear.
            mQuestDataStructDic.Add(tNewData.mQuestId, tNewData);
          }
        }
        catch (EndOfStreamException e) { }
      }
    }
    // Set only on the normal end-of-stream path.
    Length = mQuestDataStructDic.Count;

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
    // Turns a payload that decodes to a single NUL character into null.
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
    // Signed 16-bit read of bytes 0 and 1 in machine order; a shorter payload throws.
    return System.BitConverter.ToInt16(readByte, 0);
  }
  static ushort Getushort(byte[] readByte)
  {
    // Unsigned 16-bit read of bytes 0 and 1; FF FF gives 65535 rather than -1.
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
    // A nonzero byte 0 means true.
    return System.BitConverter.ToBoolean(readByte, 0);
  }
}
