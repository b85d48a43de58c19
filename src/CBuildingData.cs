/*
 * Loads building definitions from a binary TextAsset into a static dictionary keyed by mId. Setup
 * reads nine length-prefixed fields per record, seven ints and two bools, until the data runs out,
 * then sets Length and the setup flag that IsSetupEnd reports. GetData serves copies of records,
 * and Clear nulls the dictionary so Setup accepts a new asset.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CBuildingData
{
	public struct SBuildingData
	{
		public int mId;
		public int mParentId;
		public int mLevel;
		public int mSpriteId;
		public int mNameId;
		public int mDescriptionID;
		public int mConstructionDay;
		public bool mHasSeason;
		public bool mIsPermanent;
	}

	public static Dictionary<int, SBuildingData>	mBuildingDataStructDic;
	public static int Length { get; private set; }
	static bool	mIsSetupEnd = false;

	public static SBuildingData	GetData( int id)
	{
		SBuildingData	cTable = new SBuildingData();

		// Without a prior Setup the dictionary is null, and this line throws
		// NullReferenceException instead of logging.
		if( mBuildingDataStructDic.TryGetValue( id, out cTable) == false)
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
		mBuildingDataStructDic.Clear();
		mBuildingDataStructDic = null;
	}

	public static bool	Setup( TextAsset textAsset)
	{
		// Refuses null or destroyed assets and any call made while a dictionary exists, returning
		// false without touching state.
		if( !textAsset || mBuildingDataStructDic != null)
		{
			return	false;
		}
 
		mBuildingDataStructDic = new Dictionary<int, SBuildingData>();

		using (MemoryStream	cMemoryStream = new MemoryStream( textAsset.bytes))
		{
			using (BinaryReader	cReader = new BinaryReader( cMemoryStream))
			{
				try
				{

					byte[]	byteList = null;
					int		size = -1;

					// One iteration per building record. The fields must be read in exactly this
					// sequence, because reading one out of place shifts every later value.
					while( true)
					{
						SBuildingData	cTable = new SBuildingData();

						// mid mId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mId = Getint( byteList);

						// mid mParentId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mParentId = Getint( byteList);

						// mid mLevel
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mLevel = Getint( byteList);

						// mid mSpriteId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mSpriteId = Getint( byteList);

						// mid mNameId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mNameId = Getint( byteList);

						// mid mDescriptionID
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mDescriptionID = Getint( byteList);

						// mid mConstructionDay
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mConstructionDay = Getint( byteList);

						// mid mHasSeason
						size = cReader.ReadInt16();
						// The bool fields are still length-prefixed. Getbool looks only at the
						// first byte: 0 gives false and any other value gives true.
						byteList = cReader.ReadBytes( size);
						cTable.mHasSeason = Getbool( byteList);

						// mid mIsPermanent
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mIsPermanent = Getbool( byteList);



						// A repeated mId throws ArgumentException out of Setup, leaving
						// mIsSetupEnd false and the dictionary partly filled, so later Setup calls
						// return false until Clear runs.
						mBuildingDataStructDic.Add( cTable.mId, cTable);
					}
				}
				catch( EndOfStreamException)
				{
				}
			}
		}

		Length = mBuildingDataStructDic.Count;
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
	/// <summary>
	/// BitConverter.ToBoolean reads one byte at index 0, so a field with size 0 yields an empty
	/// array and throws.
	/// </summary>
	static bool Getbool( byte[] readByte) { return System.BitConverter.ToBoolean( readByte, 0); }

}
