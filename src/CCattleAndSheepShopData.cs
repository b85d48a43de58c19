/*
 * Loads shop entries from a binary TextAsset into a static dictionary keyed by each entry's mId,
 * and answers lookups from it. Setup has to run first: it creates the dictionary, reads records
 * until the data runs out, stores the count in Length and then sets the flag that IsSetupEnd
 * returns. GetData and Clear use the dictionary without a null check, so either one throws
 * NullReferenceException before Setup or after Clear.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public static class CCattleAndSheepShopData
{
	private static bool mIsSetupEnd = false;
	/// <summary>
	/// Null means nothing is loaded. Setup refuses to load while it is non-null, so a reload needs
	/// Clear first.
	/// </summary>
	public static Dictionary<int, SCattleAndSheepShopData> mCattleAndSheepShopDataStructDic = null;
	
	// CSV1行毎の構造体
	public struct SCattleAndSheepShopData
	{
		/// <summary>
		/// Read first in every record and used as the key, so a repeated mId makes Dictionary.Add
		/// throw ArgumentException out of Setup.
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
	public static SCattleAndSheepShopData GetData(int id)
	{
		// 返す用.
		SCattleAndSheepShopData returnData = new SCattleAndSheepShopData();
		
		// 既に存在する.
		bool isExists = mCattleAndSheepShopDataStructDic.TryGetValue(id, out returnData);
		// 存在しない.
		if(isExists == false)
		{
			// エラーハンドラ.
			Debug.LogError("Error: ID[" + id + "] not exist!");
			// 処理を止める.
			Debug.Break();
		}
		// When the id is missing, this is the default struct, with all ints 0 and mIsDisplay
		// false, returned after the error log and the Editor pause. It looks the same as a real
		// entry whose fields are all zero.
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
		mCattleAndSheepShopDataStructDic.Clear();
		mCattleAndSheepShopDataStructDic = null;
	}
	
	
	//---------------------------------
	// セットアップ処理.
	public static bool Setup(TextAsset textAsset)
	{
		// 無効なアセットバンドル. || 既にセットアップ完了済み.
		if(textAsset == false || mCattleAndSheepShopDataStructDic != null)
		{
			// A null or destroyed asset converts to false through UnityEngine.Object's bool
			// operator. A repeated call without Clear also returns here and keeps the loaded data.
			return false;
		}
		
		// マスターデータ読み込み
		mCattleAndSheepShopDataStructDic = new Dictionary<int, SCattleAndSheepShopData>();
		
		using(MemoryStream memStream = new MemoryStream(textAsset.bytes))
		{
			using(BinaryReader binReader = new BinaryReader(memStream))
			{
				try
				{
					byte[] readByte = null;
					int dataSize = -1;
                    // The loop has no exit test. Each field is a little-endian Int16 byte count
                    // followed by that many bytes, and reading stops when ReadInt16 runs past the
                    // end and throws EndOfStreamException, which the empty catch swallows. A
                    // record cut off there is dropped, and an empty asset gives Length 0 and true.
                    while (true)
                    {

                        SCattleAndSheepShopData sCattleAndSheepShopData;
                        sCattleAndSheepShopData = new SCattleAndSheepShopData();
                        sCattleAndSheepShopData = new SCattleAndSheepShopData();

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCattleAndSheepShopData.mId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCattleAndSheepShopData.mItemId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCattleAndSheepShopData.mPrice = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sCattleAndSheepShopData.mIsDisplay = Getbool(readByte);
                        mCattleAndSheepShopDataStructDic.Add(sCattleAndSheepShopData.mId, sCattleAndSheepShopData);

                    }

                }
                catch (System.IO.EndOfStreamException e)
                {
                }
            }
        }
        Length = mCattleAndSheepShopDataStructDic.Count;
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
		// Reads four bytes from index 0 in the platform's byte order and ignores any more. With
		// fewer than four, BitConverter throws an ArgumentException that Setup does not catch.
		// Example: 2A 00 00 00 gives 42 on a little-endian platform.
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
		// Looks at the first byte only; any nonzero value gives true.
		return BitConverter.ToBoolean(readByte, 0);
	}

}
