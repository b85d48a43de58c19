/*
 * Loads building shop entries from a binary TextAsset into a static dictionary keyed by mId. Each
 * entry gives a building, a price and five material item and count pairs. Setup parses thirteen
 * integer fields per record in a fixed order until the bytes run out, then sets Length and the
 * setup flag. GetData returns stored records by id, and Clear discards the dictionary so Setup can
 * reload.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CBuildingShopData
{
	public struct SBuildingShopData
	{
		public int mId;
		public int mBuildingId;
		public int mPrice;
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
	}

	public static Dictionary<int, SBuildingShopData>	mBuildingShopDataStructDic;
	public static int Length { get; private set; }
	static bool	mIsSetupEnd = false;

	/// <summary>
	/// Returns a copy of the struct, so changing the result does not alter the dictionary entry. A
	/// missing id logs an error, pauses the editor and returns all zeros.
	/// </summary>
	public static SBuildingShopData	GetData( int id)
	{
		SBuildingShopData	cTable = new SBuildingShopData();

		if( mBuildingShopDataStructDic.TryGetValue( id, out cTable) == false)
		{
			Debug.LogError("Error: ID[" + id + "] not exist!");
			Debug.Break();
		}

		return	cTable;
	}

	public static bool	IsSetupEnd()
	{
		return	mIsSetupEnd;
	}

	public static void	Clear()
	{
		mIsSetupEnd = false;
		mBuildingShopDataStructDic.Clear();
		mBuildingShopDataStructDic = null;
	}

	public static bool	Setup( TextAsset textAsset)
	{
		// A second Setup without Clear returns false and keeps the first asset's data.
		if( !textAsset || mBuildingShopDataStructDic != null)
		{
			return	false;
		}
 
		mBuildingShopDataStructDic = new Dictionary<int, SBuildingShopData>();

		using (MemoryStream	cMemoryStream = new MemoryStream( textAsset.bytes))
		{
			using (BinaryReader	cReader = new BinaryReader( cMemoryStream))
			{
				try
				{

					byte[]	byteList = null;
					int		size = -1;

					// Each record is 13 pairs of an Int16 length and a payload. ReadInt16 throwing
					// EndOfStreamException at the end of the bytes is the loop's only exit.
					while( true)
					{
						SBuildingShopData	cTable = new SBuildingShopData();

						// mid mId
						size = cReader.ReadInt16();
						// ReadBytes returns fewer bytes than size when the stream is short. Getint
						// then throws ArgumentException if fewer than four remain, and that
						// exception is not caught.
						byteList = cReader.ReadBytes( size);
						cTable.mId = Getint( byteList);

						// mid mBuildingId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mBuildingId = Getint( byteList);

						// mid mPrice
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mPrice = Getint( byteList);

						// mid mMaterialItemId1
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						// Material pairs are read item first, then count, for pairs 1 through 5. A
						// value of 0 is stored exactly as read, with no special handling here.
						cTable.mMaterialItemId1 = Getint( byteList);

						// mid mMaterialNum1
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialNum1 = Getint( byteList);

						// mid mMaterialItemId2
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialItemId2 = Getint( byteList);

						// mid mMaterialNum2
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialNum2 = Getint( byteList);

						// mid mMaterialItemId3
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialItemId3 = Getint( byteList);

						// mid mMaterialNum3
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialNum3 = Getint( byteList);

						// mid mMaterialItemId4
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialItemId4 = Getint( byteList);

						// mid mMaterialNum4
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialNum4 = Getint( byteList);

						// mid mMaterialItemId5
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialItemId5 = Getint( byteList);

						// mid mMaterialNum5
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaterialNum5 = Getint( byteList);



						// Add runs only after all 13 fields are read, so a record truncated
						// between fields is dropped. A repeated mId throws ArgumentException out
						// of Setup.
						mBuildingShopDataStructDic.Add( cTable.mId, cTable);
					}
				}
				catch( EndOfStreamException)
				{
				}
			}
		}

		// Length equals the count of stored records and is set only when parsing ended at the end
		// of the data.
		Length = mBuildingShopDataStructDic.Count;
		mIsSetupEnd = true;

		return	true;
	}

	static int Getint( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static string Getstring( byte[] readByte) { string text = Encoding.UTF8.GetString( readByte); return ( text == "\0") ? default( string) : text; }
	static float Getfloat( byte[] readByte) { return System.BitConverter.ToSingle( readByte, 0); }
	static double Getdouble( byte[] readByte) { return System.BitConverter.ToDouble( readByte, 0); }
	static short Getshort( byte[] readByte) { return System.BitConverter.ToInt16( readByte, 0); }
	static ushort Getushort( byte[] readByte) { return System.BitConverter.ToUInt16( readByte, 0); }
	static int Getenum( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static int Getbit( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static bool Getbool( byte[] readByte) { return System.BitConverter.ToBoolean( readByte, 0); }

}
