/*
 * Loads map restriction records from a binary TextAsset into a static dictionary keyed by mId and
 * returns them by id. Each record is thirteen size-prefixed fields read in struct order: two ints,
 * seven day flags from Sunday to Saturday, start and end ints, a tutorial flag and a text id.
 * Setup must run before GetData or Clear, which dereference the dictionary. Clear nulls it so
 * Setup can load again.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

/* ----- 使用上の注意 . -----
 * ※このデータ一覧は勝手に書き換えないでください
 */

public static class CRestrictionMapData
{

    // ------------------------------------------------------------
    // データ Struct   .
    // ------------------------------------------------------------

    public struct SRestrictionMapData
    {
        public int					mId;
        public int					mMapId;
        /// <summary>
        /// One flag per weekday, Sunday through Saturday, each read from its own field by Getbool.
        /// </summary>
        public bool					mIsSunday;
        public bool					mIsMonday;
        public bool					mIsTuesday;
        public bool					mIsWednesday;
        public bool					mIsThursday;
        public bool					mIsFriday;
        public bool					mIsSaturday;
        /// <summary>
        /// Start and end values come through Getint as plain ints with no conversion.
        /// </summary>
        public int					mStartTime;
        public int					mEndTime;
        public bool					mIsTutorial;
        public int					mTextId;
    }


    // ------------------------------------------------------------
    // データ格納Dictionary   .
    // ------------------------------------------------------------

    public static Dictionary<int, SRestrictionMapData>    mRestrictionMapDataStructDic;


    // ------------------------------------------------------------
    // Get関数   .
    // ------------------------------------------------------------

    public static SRestrictionMapData GetData(int id)
    {
        SRestrictionMapData data = new SRestrictionMapData();
        // An absent id, say 4, logs "Error: ID[4] not exist!", pauses the editor, and returns a
        // default record: all ints 0 and all flags false.
        if (!mRestrictionMapDataStructDic.TryGetValue(id, out data)) {
            Debug.LogError("Error: ID[" + id + "] not exist!");
            Debug.Break();
        }

        return data;
    }

    // ------------------------------------------------------------
    // レコードの長さ   .
    // ------------------------------------------------------------

    public static int Length
    {
        get;
        private set;
    }


    // ------------------------------------------------------------
    // リソースロード他   .
    // ------------------------------------------------------------

    private static bool mIsSetupEnd = false;

    public static bool IsSetupEnd() { return mIsSetupEnd; }

    public static void Clear()
    {
        mIsSetupEnd = false;

        // Nulling the dictionary lets the next Setup pass its already-loaded check; Length keeps
        // its old count until that Setup finishes.
        mRestrictionMapDataStructDic.Clear();
        mRestrictionMapDataStructDic = null;

    }

    public static bool Setup(TextAsset textAsset)
    {
        if (textAsset == null) return false;

        // While a dictionary exists, Setup returns false and loads nothing.
        if (mRestrictionMapDataStructDic != null) return false;
        mRestrictionMapDataStructDic = new Dictionary<int, SRestrictionMapData>();

        using (MemoryStream memoryStream = new MemoryStream(textAsset.bytes)) {
            using (BinaryReader binaryReader = new BinaryReader(memoryStream)) {
                try {
                    byte[]	readByte	= null;
                    int		size		= -1;
                    // The loop ends when ReadInt16 finds fewer than two bytes left and throws
                    // EndOfStreamException, which the catch below takes as normal completion.
                    while (true) {
                        SRestrictionMapData temStruct = new SRestrictionMapData();
                        temStruct = new SRestrictionMapData();

                        // Each field is a little-endian Int16 byte count then that many bytes; the
                        // byte count is read for every field, bools included.
                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mId = Getint(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mMapId = Getint(readByte);

                        // The seven day flags are separate fields; changing the order of these
                        // reads shifts every later field, so it must match the file's field order.
                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsSunday = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsMonday = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsTuesday = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsWednesday = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsThursday = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsFriday = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsSaturday = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mStartTime = Getint(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mEndTime = Getint(readByte);

                        // The tutorial flag follows the two time values and precedes the text id,
                        // the last field of the record.
                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mIsTutorial = Getbool(readByte);

                        size = binaryReader.ReadInt16();
                        readByte = binaryReader.ReadBytes(size);
                        temStruct.mTextId = Getint(readByte);

                        // A repeated mId makes Add throw; only EndOfStreamException is caught, so
                        // Setup exits with a partial dictionary and mIsSetupEnd false.
                        mRestrictionMapDataStructDic.Add(temStruct.mId, temStruct);
                    }
                } catch (EndOfStreamException temE) {
                }
            }
        }

        Length = mRestrictionMapDataStructDic.Count;

        mIsSetupEnd = true;

        return true;
    }


    // ------------------------------------------------------------
    // Param   .
    // ------------------------------------------------------------

    private static int Getint(byte[] readByte)
    {
        // Uses the first four bytes in machine byte order; 0A 00 00 00 gives 10 on little-endian
        // hardware, and extra bytes are ignored.
        return System.BitConverter.ToInt32(readByte, 0);
    }

    private static string Getstring(byte[] readByte) {
        string str =  System.Text.Encoding.UTF8.GetString(readByte);
        // A field of one zero byte decodes to "\0" and becomes null.
        return (str == "\0" ? null : str);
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
        // Reads the first two bytes as a signed short.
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
        // True when the first byte is nonzero: 01 gives true, 00 gives false, and bytes after the
        // first are ignored.
        return System.BitConverter.ToBoolean(readByte, 0);
    }

    // ----- end of file -----
}
