/*
 * Loads per-character settings from a binary TextAsset into a static dictionary keyed by
 * mCharacterId and serves them by id. Each record holds 37 values read in the exact order of the
 * struct's fields: ints, one bool and six trailing floats, each prefixed by its own Int16 byte
 * count. Setup fills the dictionary and then publishes Length and the setup flag. GetData reads
 * from it, and Clear empties and releases it so that a later Setup can load again. The reading
 * order is the file format, so adding, removing or moving a struct field needs a matching change
 * to the reads in Setup.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;


#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public static class CCharacterData
{
	/// <summary>
	/// Set to true as the last step of a Setup that read through to the end of the data, and set
	/// back to false by Clear. Any exception other than the end-of-data one leaves it false.
	/// </summary>
	private static bool mIsSetupEnd = false;
	/// <summary>
	/// Public and shared by every caller; null before Setup and after Clear. Setup uses its
	/// non-null state, not mIsSetupEnd, to refuse a second load, so a Setup that threw part-way
	/// still blocks reloading until Clear.
	/// </summary>
	public static Dictionary<int, SCharacterData> mCharacterDataStructDic = null;
	
	// CSV1行毎の構造体
	public struct SCharacterData
	{
		/// <summary>
		/// Key for the dictionary. It is the first value in each record, and a duplicate makes
		/// Setup throw ArgumentException from Dictionary.Add.
		/// </summary>
		public int	mCharacterId;
		public int	mSpriteId;
		public int	mNameId;
		/// <summary>
		/// Decoded from the first byte of its field; any nonzero byte means true.
		/// </summary>
		public bool	mIsWildAnimal;
		public int	mLikeItem01;
		public int	mLikeItem02;
		public int	mLikeItem03;
		public int	mLikeItem04;
		public int	mLikeItemResponseTextId;
		public int	mFavoriteItem01;
		public int	mFavoriteItem02;
		public int	mFavoriteItemResponseTextId;
		public int	mDislikeItem01;
		public int	mDislikeItem02;
		public int	mDislikeItem03;
		public int	mDislikeItem04;
		public int	mDislikeItemResponseTextId;
		public int	mOrdinaryItemResponseTextId;
		public int	mAlreadyReceivedTextId;
		public int	mNotReceivedTextId;
		public int	mWhileEatingTextId;
		public int	mPrivateHookId;
		public int	mWorkStartTextId;
		public int	mWorkEndTextId1;
		public int	mWorkEndTextId2;
		public int	mEventRewardReceivedTextId;
		public int	mEventRewardNotReceivedTextId;
		public int	mThanksgivingReceivedTextId;
		public int	mThanksgivingGiftTextId;
		public int	mThanksgivingGiftItemId;
		public int	mWorkItemId;
		/// <summary>
		/// The six float fields come last in each record and are decoded with BitConverter.ToSingle
		/// in platform byte order.
		/// </summary>
		public float	mShadowPositionX;
		public float	mShadowPositionY;
		public float	mShadowPositionZ;
		public float	mShadowScaleX;
		public float	mShadowScaleZ;
		public float	mSpeed;
	}
	
	
	//---------------------------------.
	// プロパティ.
	public static int Length
	{
		// Equals the dictionary's Count as it stood when Setup finished. Clear does not reset it,
		// and changes made later through the public dictionary do not update it.
		get; private set;
	}
	
	
	//---------------------------------.
	// データを取得.
	public static SCharacterData GetData(int id)
	{
		// 返す用.
		SCharacterData returnData = new SCharacterData();
		
		// 既に存在する.
		bool isExists = mCharacterDataStructDic.TryGetValue(id, out returnData);
		// 存在しない.
		if(isExists == false)
		{
			// エラーハンドラ.
			Debug.LogError("Error: ID[" + id + "] not exist!");
			// 処理を止める.
			Debug.Break();
		}
		// A missing id logs an error, asks Unity to pause the Editor, and still returns the
		// default struct, with zero ints and floats and false for mIsWildAnimal. A null dictionary
		// makes TryGetValue throw NullReferenceException instead.
		return returnData;
	}
	
	
	//---------------------------------.
	// セットアップが完了しているかどうか.
	public static bool IsSetupEnd()
	{
		// Reports the flag set at the end of Setup. It stays false after a Setup that returned
		// false or threw.
		return mIsSetupEnd;
	}
	
	
	//---------------------------------.
	// 破棄.
	public static void Clear()
	{
		mIsSetupEnd = false;
		// Throws NullReferenceException when the dictionary is already null, such as on a second
		// Clear in a row. Setting the field to null right after this is what lets Setup pass its
		// guard again.
		mCharacterDataStructDic.Clear();
		mCharacterDataStructDic = null;
	}
	
	
	//---------------------------------
	// セットアップ処理.
	public static bool Setup(TextAsset textAsset)
	{
		// 無効なアセットバンドル. || 既にセットアップ完了済み.
		if(textAsset == false || mCharacterDataStructDic != null)
		{
			// Reached when the asset is null or destroyed, since UnityEngine.Object converts to
			// false then, or when a dictionary is already loaded. Nothing is changed in either
			// case.
			return false;
		}
		
		// マスターデータ読み込み
		mCharacterDataStructDic = new Dictionary<int, SCharacterData>();
		
		// The reader works over the asset's byte array, and BinaryReader.ReadInt16 reads the byte
		// counts little-endian.
		using(MemoryStream memStream = new MemoryStream(textAsset.bytes))
		{
			// Disposing the reader at the end of this block also closes the memory stream.
			using(BinaryReader binReader = new BinaryReader(memStream))
			{
				// Only EndOfStreamException is caught. Any other exception, such as a negative
				// byte count in ReadBytes or a too-short field in a BitConverter call, leaves
				// Setup with the dictionary assigned and partly filled, so later Setup calls
				// return false until Clear.
				try
				{
					byte[] readByte = null;
					int dataSize = -1;
                    // The loop has no exit test. It normally ends when ReadInt16 finds fewer than
                    // two bytes left and throws EndOfStreamException, keeping every complete
                    // record read so far.
                    while (true)
                    {

                        // A new default struct per record, so no value carries over from the
                        // previous record.
                        SCharacterData sCharacterData;
                        sCharacterData = new SCharacterData();
                        sCharacterData = new SCharacterData();

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mCharacterId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mSpriteId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mNameId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // bool型に変換して格納
                        sCharacterData.mIsWildAnimal = Getbool(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mLikeItem01 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mLikeItem02 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mLikeItem03 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mLikeItem04 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mLikeItemResponseTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mFavoriteItem01 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mFavoriteItem02 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mFavoriteItemResponseTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mDislikeItem01 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mDislikeItem02 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mDislikeItem03 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mDislikeItem04 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mDislikeItemResponseTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mOrdinaryItemResponseTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mAlreadyReceivedTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mNotReceivedTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mWhileEatingTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mPrivateHookId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mWorkStartTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mWorkEndTextId1 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mWorkEndTextId2 = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mEventRewardReceivedTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mEventRewardNotReceivedTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mThanksgivingReceivedTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mThanksgivingGiftTextId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mThanksgivingGiftItemId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // int型に変換して格納
                        sCharacterData.mWorkItemId = Getint(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // float型に変換して格納
                        sCharacterData.mShadowPositionX = Getfloat(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // float型に変換して格納
                        sCharacterData.mShadowPositionY = Getfloat(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // float型に変換して格納
                        sCharacterData.mShadowPositionZ = Getfloat(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // float型に変換して格納
                        sCharacterData.mShadowScaleX = Getfloat(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // float型に変換して格納
                        sCharacterData.mShadowScaleZ = Getfloat(readByte);

                        // データサイズ取得
                        dataSize = binReader.ReadInt16();


                        // データ読み込み
                        readByte = binReader.ReadBytes(dataSize);
                        // float型に変換して格納
                        sCharacterData.mSpeed = Getfloat(readByte);
                        // Reached only after all 37 fields of the record are read. If every int
                        // and float field is four bytes and the bool is one byte, one record is 37
                        // × 2 + 36 × 4 + 1 = 219 bytes.
                        mCharacterDataStructDic.Add(sCharacterData.mCharacterId, sCharacterData);

                    }

                }
                catch (System.IO.EndOfStreamException e)
                {
                }
            }
        }
        // Runs only when reading ended through EndOfStreamException. An empty asset gets here with
        // Length 0, and Setup still returns true.
        Length = mCharacterDataStructDic.Count;
		// 完了を通達.
		mIsSetupEnd = true;
		
		// Returning true means the whole asset was read; a false return means nothing was loaded
		// by this call.
		return true;
	}

	//--------------------------------
	// 値取得用の関数定義.
	// 値がよくわからなくなったらここでBitConverter通して実数値を出してデバッグ
	
	//--------------------------------.
	// Int.
	private static int Getint(byte[] readByte)
	{
		// Converts the first four bytes in platform byte order and ignores any extra; fewer than
		// four bytes throw an ArgumentException. Example: 2A 00 00 00 gives 42 on a little-endian
		// platform.
		return BitConverter.ToInt32(readByte, 0);
	}
	
	// byte[] -> string.
	private static string Getstring(byte[] readByte)
	{
		// Decodes the whole array as UTF-8. A field holding a single zero byte returns null
		// instead of a one-character string, and other content is returned as decoded, including
		// any zero bytes.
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
		// Uses the first four bytes as an IEEE single in platform byte order; fewer than four
		// throw an ArgumentException.
		return BitConverter.ToSingle(readByte, 0);
	}
	
	//Double.
	private static double Getdouble(byte[] readByte)
	{
		// Needs at least eight bytes, taken from index 0 in platform byte order.
		return BitConverter.ToDouble(readByte, 0);
	}
	
	//Short
	private static short Getshort(byte[] readByte)
	{
		// Takes the first two bytes, so a four-byte field would be read from its low half on a
		// little-endian platform.
		return BitConverter.ToInt16(readByte, 0);
	}
	
	//Ushort
	private static ushort Getushort(byte[] readByte)
	{
		// Same two bytes as Getshort, read as unsigned, so 0xFFFF gives 65535 rather than -1.
		return BitConverter.ToUInt16(readByte, 0);
	}
	
	//Enum
	private static int Getenum(byte[] readByte)
	{
		// Returns the raw four-byte int; turning it into an enum value is left to the caller.
		return BitConverter.ToInt32(readByte, 0);
	}
	
	//Bit
	private static int Getbit(byte[] readByte)
	{
		// Also returns the raw four-byte int, without extracting any bit.
		return BitConverter.ToInt32(readByte, 0);
	}
	
	//bool
	private static bool Getbool(byte[] readByte)
	{
		// Only the first byte matters, and any nonzero value gives true. An empty array throws
		// ArgumentOutOfRangeException.
		return BitConverter.ToBoolean(readByte, 0);
	}

}
