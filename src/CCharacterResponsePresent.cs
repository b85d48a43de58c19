/*
 * Loads response rows from a binary TextAsset into a static dictionary keyed by mResponsePresentId
 * and returns them by id. Each record is ten ints, each preceded by its Int16 byte count and read
 * in struct field order. Setup must succeed before GetData, and Clear releases the dictionary so
 * that Setup can load again.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public static class CCharacterResponsePresent
{
	private static bool mIsSetupEnd = false;
	/// <summary>
	/// Null until Setup and again after Clear; a non-null value makes Setup return false.
	/// </summary>
	public static Dictionary<int, SCharacterResponsePresent> mCharacterResponsePresentStructDic = null;
	
	// CSV1行毎の構造体
	public struct SCharacterResponsePresent
	{
		/// <summary>
		/// First value of each record and the dictionary key; a repeated value makes Setup throw
		/// ArgumentException from Dictionary.Add.
		/// </summary>
		public int	mResponsePresentId;
		/// <summary>
		/// Start and end are stored exactly as read; nothing here checks that Start is not above
		/// End.
		/// </summary>
		public int	mLikabilityStart;
		public int	mLikabilityEnd;
		public int	mWeather;
		public int	mTimeZone;
		public int	mMapId;
		public int	mAreaId;
		public int	mHunger;
		public int	mEnergy;
		public int	mTextId;
	}
	
	
	//---------------------------------.
	// プロパティ.
	public static int Length
	{
		get; private set;
	}
	
	
	//---------------------------------.
	// データを取得.
	public static SCharacterResponsePresent GetData(int id)
	{
		// 返す用.
		SCharacterResponsePresent returnData = new SCharacterResponsePresent();
		
		// 既に存在する.
		bool isExists = mCharacterResponsePresentStructDic.TryGetValue(id, out returnData);
		// 存在しない.
		if(isExists == false)
		{
			// エラーハンドラ.
			Debug.LogError("Error: ID[" + id + "] not exist!");
			// 処理を止める.
			Debug.Break();
		}
		// On a missing id the struct returned is the default, with every field 0, after logging
		// and asking Unity to pause the Editor. A caller cannot tell it from a stored row whose
		// fields are all 0.
		return returnData;
	}
	
	
	//---------------------------------.
	// セットアップが完了しているかどうか.
	public static bool IsSetupEnd()
	{
		// True only once a Setup call has read to the end of its data.
		return mIsSetupEnd;
	}
	
	
	//---------------------------------.
	// 破棄.
	public static void Clear()
	{
		mIsSetupEnd = false;
		// Throws NullReferenceException if Setup never assigned the dictionary. Nulling it
		// afterwards is what lets the next Setup pass its guard; Length keeps its old value.
		mCharacterResponsePresentStructDic.Clear();
		mCharacterResponsePresentStructDic = null;
	}
	
	
	//---------------------------------
	// セットアップ処理.
	public static bool Setup(TextAsset textAsset)
	{
		// 無効なアセットバンドル. || 既にセットアップ完了済み.
		if(textAsset == false || mCharacterResponsePresentStructDic != null)
		{
			// A null or destroyed asset converts to false here through UnityEngine.Object's bool
			// operator.
			return false;
		}
		
		// マスターデータ読み込み
		mCharacterResponsePresentStructDic = new Dictionary<int, SCharacterResponsePresent>();
		
		using(MemoryStream memStream = new MemoryStream(textAsset.bytes))
		{
			using(BinaryReader binReader = new BinaryReader(memStream))
			{
				try
				{
					byte[] readByte = null;
					int dataSize = -1;
                    // Reading stops when ReadInt16 hits the end and throws EndOfStreamException,
                    // which the catch below discards along with any half-read record. A length
                    // prefix of 0 or a field shorter than four bytes instead throws from
                    // BitConverter, and that exception escapes Setup.
                    while (true)
                    {

                        SCharacterResponsePresent sCharacterResponsePresent;
                        sCharacterResponsePresent = new SCharacterResponsePresent();
                        sCharacterResponsePresent = new SCharacterResponsePresent();

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mResponsePresentId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mLikabilityStart = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mLikabilityEnd = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mWeather = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mTimeZone = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mMapId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mAreaId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mHunger = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mEnergy = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterResponsePresent.mTextId = Getint(readByte);
                        // Reached only after all ten fields are read. With four-byte ints, each
                        // record takes 10 × 2 + 10 × 4 = 60 bytes.
                        mCharacterResponsePresentStructDic.Add(sCharacterResponsePresent.mResponsePresentId, sCharacterResponsePresent);

                    }

                }
                catch (System.IO.EndOfStreamException e)
                {
                }
            }
        }
        // Runs after the loop ends at the end of the data; an empty asset gives Length 0 and a
        // true return.
        Length = mCharacterResponsePresentStructDic.Count;
		// 完了を通達.
		mIsSetupEnd = true;
		
		return true;
	}

	//--------------------------------
	// 値取得用の関数定義.
	// 値がよくわからなくなったらここでBitConverter通して実数値を出してデバッグ
	
	//--------------------------------.
	// Int.
	private static int Getint(byte[] readByte)
	{
		// Reads four bytes from index 0 in platform byte order, ignoring bytes past the fourth.
		// Example: field bytes 0A 00 00 00 give 10 on a little-endian platform.
		return BitConverter.ToInt32(readByte, 0);
	}
	
	// byte[] -> string.
	private static string Getstring(byte[] readByte)
	{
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
		// Any nonzero first byte gives true; the rest of the array is ignored.
		return BitConverter.ToBoolean(readByte, 0);
	}

}
