/*
 * Loads item entries, each an id, item id, price and display flag, from a binary TextAsset into a
 * static dictionary keyed by mId, and returns them by id. Setup builds the dictionary, reads
 * four-field records until the data ends, then sets Length and the completion flag. GetData and
 * Clear rely on that dictionary existing, and Clear sets it back to null so Setup will accept an
 * asset again.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public static class CChickenShopData
{
	private static bool mIsSetupEnd = false;
	/// <summary>
	/// Non-null means loaded; Setup returns false instead of reloading while it is set.
	/// </summary>
	public static Dictionary<int, SChickenShopData> mChickenShopDataStructDic = null;
	
	// CSV1行毎の構造体
	public struct SChickenShopData
	{
		/// <summary>
		/// The first value of each record and its key; a repeat makes Dictionary.Add throw
		/// ArgumentException out of Setup.
		/// </summary>
		public int	mId;
		public int	mItemId;
		public int	mPrice;
		public bool	mIsDisplay;
	}
	
	
	//---------------------------------.
	// プロパティ.
	public static int Length
	{
		get; private set;
	}
	
	
	//---------------------------------.
	// データを取得.
	public static SChickenShopData GetData(int id)
	{
		// 返す用.
		SChickenShopData returnData = new SChickenShopData();
		
		// 既に存在する.
		bool isExists = mChickenShopDataStructDic.TryGetValue(id, out returnData);
		// 存在しない.
		if(isExists == false)
		{
			// エラーハンドラ.
			Debug.LogError("Error: ID[" + id + "] not exist!");
			// 処理を止める.
			Debug.Break();
		}
		// If the id was not found, the default struct is returned after the log and the Editor
		// pause, with mId, mItemId and mPrice 0 and mIsDisplay false.
		return returnData;
	}
	
	
	//---------------------------------.
	// セットアップが完了しているかどうか.
	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}
	
	
	//---------------------------------.
	// 破棄.
	public static void Clear()
	{
		mIsSetupEnd = false;
		// Throws NullReferenceException when called before Setup or twice in a row; Length is not
		// reset.
		mChickenShopDataStructDic.Clear();
		mChickenShopDataStructDic = null;
	}
	
	
	//---------------------------------
	// セットアップ処理.
	public static bool Setup(TextAsset textAsset)
	{
		// 無効なアセットバンドル. || 既にセットアップ完了済み.
		if(textAsset == false || mChickenShopDataStructDic != null)
		{
			// A null or destroyed asset tests false through UnityEngine.Object's bool operator.
			return false;
		}
		
		// マスターデータ読み込み
		mChickenShopDataStructDic = new Dictionary<int, SChickenShopData>();
		
		using(MemoryStream memStream = new MemoryStream(textAsset.bytes))
		{
			using(BinaryReader binReader = new BinaryReader(memStream))
			{
				try
				{
					byte[] readByte = null;
					int dataSize = -1;
                    // Each pass reads one record of four length-prefixed fields. The loop ends
                    // when ReadInt16 throws EndOfStreamException at the end, and a record cut off
                    // at that point is not added.
                    while (true)
                    {

                        SChickenShopData sChickenShopData;
                        sChickenShopData = new SChickenShopData();
                        sChickenShopData = new SChickenShopData();

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sChickenShopData.mId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sChickenShopData.mItemId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sChickenShopData.mPrice = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sChickenShopData.mIsDisplay = Getbool(readByte);
                        // With four-byte ints and a one-byte bool, each record takes 4 × 2 + 3 × 4
                        // + 1 = 21 bytes, so a 63-byte asset yields three entries.
                        mChickenShopDataStructDic.Add(sChickenShopData.mId, sChickenShopData);

                    }

                }
                catch (System.IO.EndOfStreamException e)
                {
                }
            }
        }
        Length = mChickenShopDataStructDic.Count;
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
		// Takes four bytes from index 0 in platform byte order; a zero-length or shorter field
		// throws an ArgumentException that escapes Setup.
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
		// Only byte 0 is read; nonzero means true.
		return BitConverter.ToBoolean(readByte, 0);
	}

}
