/*
 * Loads talk-response rows from a binary TextAsset into a static dictionary keyed by
 * mResponseTalkId and returns them by id. Each record is 28 values, 23 ints and 5 bools, each
 * preceded by an Int16 byte count and read in the struct's field order, so the field order is the
 * file format. Setup fills the dictionary, then sets Length and the flag that IsSetupEnd reports.
 * GetData and Clear expect the dictionary to exist, and Clear releases it so another Setup can
 * run.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public static class CCharacterResponseTalk
{
	/// <summary>
	/// Goes true as the last step of a Setup that read to the end of the data, and back to false in
	/// Clear. An exception during reading leaves it false.
	/// </summary>
	private static bool mIsSetupEnd = false;
	/// <summary>
	/// Public and shared; null until Setup. Setup checks this field, not the flag, to refuse a
	/// second load, so after a Setup that threw part-way only Clear makes loading possible again.
	/// </summary>
	public static Dictionary<int, SCharacterResponseTalk> mCharacterResponseTalkStructDic = null;
	
	// CSV1行毎の構造体
	public struct SCharacterResponseTalk
	{
		/// <summary>
		/// First field of each record and the dictionary key; a repeated id throws
		/// ArgumentException from Dictionary.Add and stops Setup.
		/// </summary>
		public int	mResponseTalkId;
		/// <summary>
		/// The bool fields are decoded from the first byte of their own length-prefixed field, with
		/// nonzero meaning true, whatever their byte count.
		/// </summary>
		public bool	mIsGreeting;
		public int	mMapCategoryId;
		public bool	mIsMoving;
		public int	mHunger;
		public int	mEnergy;
		/// <summary>
		/// Event ids and their cleared flags alternate in the record, int then bool, three times;
		/// the reads must keep that interleaving.
		/// </summary>
		public int	mEventId01;
		public bool	mIsClearedEvent01;
		public int	mEventId02;
		public bool	mIsClearedEvent02;
		public int	mEventId03;
		public bool	mIsClearedEvent03;
		public int	mCarnivalId;
		/// <summary>
		/// The remaining fifteen fields are text ids read as plain ints; nothing here checks that
		/// they refer to existing text.
		/// </summary>
		public int	mLikability13TextId;
		public int	mLikability46TextId;
		public int	mLikability710TextId;
		public int	mWeatherSunnyTextId;
		public int	mWeatherRainyTextId;
		public int	mWeatherSnowTextId;
		public int	mWeatherCloudyTextId;
		public int	mWeatherShowerTextId;
		public int	mSeasonSpringTextId;
		public int	mSeasonSummerTextId;
		public int	mSeasonAutumnTextId;
		public int	mSeasonWinterTextId;
		public int	mTimeZoneMorningTextId;
		public int	mTimeZoneNoonTextId;
		public int	mTimeZoneEveningTextId;
	}
	
	
	//---------------------------------.
	// プロパティ.
	public static int Length
	{
		// Snapshot of the entry count taken at the end of Setup; Clear leaves it as it was.
		get; private set;
	}
	
	
	//---------------------------------.
	// データを取得.
	public static SCharacterResponseTalk GetData(int id)
	{
		// 返す用.
		SCharacterResponseTalk returnData = new SCharacterResponseTalk();
		
		// 既に存在する.
		bool isExists = mCharacterResponseTalkStructDic.TryGetValue(id, out returnData);
		// 存在しない.
		if(isExists == false)
		{
			// エラーハンドラ.
			Debug.LogError("Error: ID[" + id + "] not exist!");
			// 処理を止める.
			Debug.Break();
		}
		// For an unknown id the default struct comes back, with 0 ints and false bools, after the
		// error is logged and Unity is asked to pause the Editor. With the dictionary null,
		// TryGetValue throws NullReferenceException first.
		return returnData;
	}
	
	
	//---------------------------------.
	// セットアップが完了しているかどうか.
	public static bool IsSetupEnd()
	{
		// False before Setup, after Clear, and after any Setup that returned false or threw.
		return mIsSetupEnd;
	}
	
	
	//---------------------------------.
	// 破棄.
	public static void Clear()
	{
		mIsSetupEnd = false;
		// Throws NullReferenceException if the dictionary is already null. Setting it to null next
		// is what reopens Setup's guard.
		mCharacterResponseTalkStructDic.Clear();
		mCharacterResponseTalkStructDic = null;
	}
	
	
	//---------------------------------
	// セットアップ処理.
	public static bool Setup(TextAsset textAsset)
	{
		// 無効なアセットバンドル. || 既にセットアップ完了済み.
		if(textAsset == false || mCharacterResponseTalkStructDic != null)
		{
			// Reached for a null or destroyed asset, through UnityEngine.Object's conversion to
			// bool, or when data is already loaded; either way nothing changes.
			return false;
		}
		
		// マスターデータ読み込み
		mCharacterResponseTalkStructDic = new Dictionary<int, SCharacterResponseTalk>();
		
		// BinaryReader reads the Int16 byte counts little-endian, while BitConverter decodes the
		// field values in platform byte order.
		using(MemoryStream memStream = new MemoryStream(textAsset.bytes))
		{
			using(BinaryReader binReader = new BinaryReader(memStream))
			{
				// Only EndOfStreamException is caught. Other exceptions, such as a negative count
				// in ReadBytes or a too-short field in BitConverter, leave the dictionary assigned
				// and partly filled, blocking Setup until Clear.
				try
				{
					byte[] readByte = null;
					int dataSize = -1;
                    // No exit test: the loop ends when ReadInt16 has fewer than two bytes left.
                    // Example: with four-byte ints and one-byte bools, a 306-byte asset of two
                    // 153-byte records ends cleanly on the third record's first prefix.
                    while (true)
                    {

                        // A fresh default struct each pass, so a field never keeps a value from
                        // the previous record.
                        SCharacterResponseTalk sCharacterResponseTalk;
                        sCharacterResponseTalk = new SCharacterResponseTalk();
                        sCharacterResponseTalk = new SCharacterResponseTalk();

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mResponseTalkId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sCharacterResponseTalk.mIsGreeting = Getbool(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mMapCategoryId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sCharacterResponseTalk.mIsMoving = Getbool(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mHunger = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mEnergy = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mEventId01 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sCharacterResponseTalk.mIsClearedEvent01 = Getbool(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mEventId02 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sCharacterResponseTalk.mIsClearedEvent02 = Getbool(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mEventId03 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sCharacterResponseTalk.mIsClearedEvent03 = Getbool(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mCarnivalId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mLikability13TextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mLikability46TextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mLikability710TextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mWeatherSunnyTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mWeatherRainyTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mWeatherSnowTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mWeatherCloudyTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mWeatherShowerTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mSeasonSpringTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mSeasonSummerTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mSeasonAutumnTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mSeasonWinterTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mTimeZoneMorningTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mTimeZoneNoonTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponseTalk.mTimeZoneEveningTextId = Getint(readByte);
                        // Only records whose 28 fields were all read reach this Add. With
                        // four-byte ints and one-byte bools, that is 28 × 2 + 23 × 4 + 5 = 153
                        // bytes.
                        mCharacterResponseTalkStructDic.Add(sCharacterResponseTalk.mResponseTalkId, sCharacterResponseTalk);

                    }

                }
                catch (System.IO.EndOfStreamException e)
                {
                }
            }
        }
        // An empty asset reaches here at once, giving Length 0 and a true return.
        Length = mCharacterResponseTalkStructDic.Count;
		// 完了を通達.
		mIsSetupEnd = true;
		
		// True means the whole asset was read; false means this call loaded nothing.
		return true;
	}

	//--------------------------------
	// 値取得用の関数定義.
	// 値がよくわからなくなったらここでBitConverter通して実数値を出してデバッグ
	
	//--------------------------------.
	// Int.
	private static int Getint(byte[] readByte)
	{
		// Four bytes from index 0 in platform byte order, with extra bytes ignored; fewer than
		// four throw an ArgumentException that Setup lets through.
		return BitConverter.ToInt32(readByte, 0);
	}
	
	// byte[] -> string.
	private static string Getstring(byte[] readByte)
	{
		// UTF-8 decode of the whole field; a single zero byte is turned into null.
		string str = Encoding.UTF8.GetString(readByte);
		// 空白文字かどうか.
		if(str == "\0")
		{
			return null;
		}
		return str;
	}
	
	//Float.
	private static float Getfloat(byte[] readByte)
	{
		// Needs four bytes; the value is an IEEE single in platform byte order.
		return BitConverter.ToSingle(readByte, 0);
	}
	
	//Double.
	private static double Getdouble(byte[] readByte)
	{
		return BitConverter.ToDouble(readByte, 0);
	}
	
	//Short
	private static short Getshort(byte[] readByte)
	{
		// Reads two bytes, so it would see only the low half of a four-byte little-endian int.
		return BitConverter.ToInt16(readByte, 0);
	}
	
	//Ushort
	private static ushort Getushort(byte[] readByte)
	{
		return BitConverter.ToUInt16(readByte, 0);
	}
	
	//Enum
	private static int Getenum(byte[] readByte)
	{
		// Gives the raw int; mapping it to an enum type is up to the caller.
		return BitConverter.ToInt32(readByte, 0);
	}
	
	//Bit
	private static int Getbit(byte[] readByte)
	{
		return BitConverter.ToInt32(readByte, 0);
	}
	
	//bool
	private static bool Getbool(byte[] readByte)
	{
		// Examines only byte 0: 0 gives false, and 1 or any other value gives true. An empty field
		// throws ArgumentOutOfRangeException.
		return BitConverter.ToBoolean(readByte, 0);
	}

}
