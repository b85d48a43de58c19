/*
 * Loads carnival entries from a binary TextAsset into a static dictionary keyed by mId. Each
 * record has fifteen integer fields covering text, icon, map and event ids, plus a season, a day
 * and start and end hours and minutes. Setup parses once and sets Length and the setup flag.
 * GetData and Clear rely on the dictionary and throw NullReferenceException if it is null.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CCarnivalData
{
	public struct SCarnivalData
	{
		public int mId;
		public int mNameId;
		public int mInfoTextId;
		public int mType;
		public int mIconId;
		public int mCalenderIconId;
		public int mMapId;
		public int mBeginEventId;
		public int mEndEventId;
		public int mSeason;
		public int mDay;
		public int mStartHour;
		public int mStartMin;
		public int mEndHour;
		public int mEndMin;
	}

	public static Dictionary<int, SCarnivalData>	mCarnivalDataStructDic;
	public static int Length { get; private set; }
	/// <summary>
	/// True only between a completed Setup and the next Clear; an exception during parsing leaves
	/// it false.
	/// </summary>
	static bool	mIsSetupEnd = false;

	public static SCarnivalData	GetData( int id)
	{
		SCarnivalData	cTable = new SCarnivalData();

		// On a miss, every field, including mStartHour and mEndHour, comes back 0 after the logged
		// error and the editor pause.
		if( mCarnivalDataStructDic.TryGetValue( id, out cTable) == false)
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
		mCarnivalDataStructDic.Clear();
		mCarnivalDataStructDic = null;
	}

	public static bool	Setup( TextAsset textAsset)
	{
		// UnityEngine.Object's implicit bool conversion makes this reject both a null reference
		// and a destroyed asset.
		if( !textAsset || mCarnivalDataStructDic != null)
		{
			return	false;
		}
 
		mCarnivalDataStructDic = new Dictionary<int, SCarnivalData>();

		using (MemoryStream	cMemoryStream = new MemoryStream( textAsset.bytes))
		{
			using (BinaryReader	cReader = new BinaryReader( cMemoryStream))
			{
				try
				{

					byte[]	byteList = null;
					int		size = -1;

					// Reads fields in a fixed order, each preceded by an Int16 length. The end of
					// the data surfaces as EndOfStreamException from ReadInt16, which is the only
					// way out of this loop.
					while( true)
					{
						SCarnivalData	cTable = new SCarnivalData();

						// mid mId
						size = cReader.ReadInt16();
						// Example: prefix 04 00 reads as size 4, and payload 03 00 00 00 then
						// gives mId 3 through Getint on a little-endian machine.
						byteList = cReader.ReadBytes( size);
						cTable.mId = Getint( byteList);

						// mid mNameId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mNameId = Getint( byteList);

						// mid mInfoTextId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mInfoTextId = Getint( byteList);

						// mid mType
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mType = Getint( byteList);

						// mid mIconId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mIconId = Getint( byteList);

						// mid mCalenderIconId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mCalenderIconId = Getint( byteList);

						// mid mMapId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMapId = Getint( byteList);

						// mid mBeginEventId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mBeginEventId = Getint( byteList);

						// mid mEndEventId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mEndEventId = Getint( byteList);

						// mid mSeason
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mSeason = Getint( byteList);

						// mid mDay
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mDay = Getint( byteList);

						// mid mStartHour
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						// Hours and minutes are kept as separate ints, exactly as read.
						cTable.mStartHour = Getint( byteList);

						// mid mStartMin
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mStartMin = Getint( byteList);

						// mid mEndHour
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mEndHour = Getint( byteList);

						// mid mEndMin
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mEndMin = Getint( byteList);



						// A duplicate mId throws ArgumentException, which is not caught, so Setup
						// does not return and mIsSetupEnd stays false.
						mCarnivalDataStructDic.Add( cTable.mId, cTable);
					}
				}
				catch( EndOfStreamException)
				{
				}
			}
		}

		// Length counts the stored records and keeps this value until another Setup completes,
		// because Clear does not reset it.
		Length = mCarnivalDataStructDic.Count;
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
	/// These BitConverter helpers read from index 0 in the machine's byte order; only Getint is
	/// used by this table.
	/// </summary>
	static bool Getbool( byte[] readByte) { return System.BitConverter.ToBoolean( readByte, 0); }

}
