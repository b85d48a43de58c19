/*
 * Reads fourteen-int records from a Unity TextAsset into a static dictionary keyed by the first
 * int, and serves them through GetData. Setup parses the whole asset once, then records the count
 * in Length and sets the ready flag. Clear discards the dictionary and clears the flag so a new
 * Setup is accepted. Both GetData and Clear use the dictionary without a null check, so they need
 * a prior successful Setup.
 */
using UnityEngine;
using System;
using System.IO;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public static class CUpgradeToolShopData
{
    /// <summary>
    /// Setup fills these fourteen ints in declaration order from positional fields. Adding,
    /// removing or reordering members needs the same change in the data and in the read sequence
    /// below.
    /// </summary>
    public struct SUpgradeToolShopData
    {
        public int mId;
        public int mItemId;
        public int mMaterialItemId1;
        public int mMaterialNum1;
        public int mMaterialItemId2;
        public int mMaterialNum2;
        public int mMaterialItemId3;
        public int mMaterialNum3;
        public int mMaterialItemId4;
        public int mMaterialNum4;
        public int mMaterialItemId5;
        public int mMaterialNum5;
        public int mPrice;
        public int mEventId;
    }

    static bool mIsSetupEnd = false;
	public static Dictionary<int, SUpgradeToolShopData> mUpgradeToolShopDataStructDic = null;

	public static int Length  { get; private set; }


	public static SUpgradeToolShopData GetData( int id )
	{
		// For an absent id, this logs an error, pauses the editor, and returns a struct whose
		// fourteen ints are all 0. The struct is returned by value, so edits to it are not saved.
		SUpgradeToolShopData sUpgradeToolShopDataIns = new SUpgradeToolShopData();
		bool isSucceedInTryGetValue = mUpgradeToolShopDataStructDic.TryGetValue( id, out sUpgradeToolShopDataIns );
		if( false == isSucceedInTryGetValue )
		{
			string errorText = "Error: ID[" + id + "] not exist!";
			Debug.LogError( errorText );
			Debug.Break();
		}

		return sUpgradeToolShopDataIns;
	}

	public static bool IsSetupEnd()
	{
		return mIsSetupEnd;
	}

    public static void Clear()
	{
        // Clear has no null check, so it fails if Setup never created the dictionary.
        mIsSetupEnd = false;
		mUpgradeToolShopDataStructDic.Clear();
		mUpgradeToolShopDataStructDic = null;
	}

	public static bool Setup( TextAsset textAsset )
	{
		// If the asset is null or a table is already loaded, this returns false and nothing is
		// read or changed.
		if( null == textAsset ||
			null != mUpgradeToolShopDataStructDic )
			return false;

		mUpgradeToolShopDataStructDic = new Dictionary<int, SUpgradeToolShopData>();
		using( MemoryStream memoryStream = new MemoryStream( textAsset.bytes ) )
		{
			using( BinaryReader binaryReader = new BinaryReader( memoryStream ) )
			{
				try
				{
					byte[] readByte = null;
					int readByteLength = -1;

					SUpgradeToolShopData sUpgradeToolShopDataIns = new SUpgradeToolShopData();
					while( true )
					{
					    sUpgradeToolShopDataIns = new SUpgradeToolShopData();
 
 						// Each field is a little-endian Int16 byte count plus that many bytes. For
 						// example, 04 00 followed by 64 00 00 00 gives 100.
 						readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mItemId = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						// The material id and count fields alternate, and pair N is read as an id
						// followed by a count. Swapping them in the data swaps them here too,
						// because no names are checked.
						sUpgradeToolShopDataIns.mMaterialItemId1 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialNum1 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialItemId2 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialNum2 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialItemId3 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialNum3 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialItemId4 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialNum4 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialItemId5 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mMaterialNum5 = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						// The price and the last int follow the five material pairs. These are the
						// thirteenth and fourteenth fields of each record.
						sUpgradeToolShopDataIns.mPrice = Getint( readByte );
                        readByteLength = binaryReader.ReadInt16();
						readByte = binaryReader.ReadBytes( readByteLength );
						sUpgradeToolShopDataIns.mEventId = Getint( readByte );

						// The record is added only after all fourteen fields are read, so a record
						// that ends early is not stored. A repeated id throws from Add, and Setup
						// exits with the dictionary assigned and the flag false.
						mUpgradeToolShopDataStructDic.Add( sUpgradeToolShopDataIns.mId, sUpgradeToolShopDataIns );
					}
				}
				catch( EndOfStreamException )
				{
				}
			}
		}

	    // This point is reached only through the EndOfStreamException from a read at the end of
	    // the stream.
	    Length = mUpgradeToolShopDataStructDic.Count;
        mIsSetupEnd = true;

		return true;
	}
	/// <summary>
	/// Reads four bytes in the machine's byte order. If a field has fewer than four bytes, it
	/// throws ArgumentException.
	/// </summary>
	static int Getint( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static string Getstring( byte[] readByte ) { string stringIns = System.Text.Encoding.UTF8.GetString( readByte ); return ( stringIns == "\0" ) ? null : stringIns; }
	static float Getfloat( byte[] readByte ) { return System.BitConverter.ToSingle( readByte, 0 ); }
	static double Getdouble( byte[] readByte ) { return System.BitConverter.ToDouble( readByte, 0 ); }
	static short Getshort( byte[] readByte ) { return System.BitConverter.ToInt16( readByte, 0 ); }
	static ushort Getushort( byte[] readByte ) { return System.BitConverter.ToUInt16( readByte, 0 ); }
	static int Getenum( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static int Getbit( byte[] readByte ) { return System.BitConverter.ToInt32( readByte, 0 ); }
	static bool Getbool( byte[] readByte ) { return System.BitConverter.ToBoolean( readByte, 0 ); }
}
