/*
 * Loads bug point entries, nine integer fields per record, from a binary TextAsset into a static
 * dictionary keyed by mId. Setup runs once until Clear sets the dictionary back to null. GetData
 * returns copies of the stored structs, and IsSetupEnd tells callers whether parsing completed.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CBugPointData
{
	public struct SBugPointData
	{
		public int mId;
		public int mPointId;
		public int mBugId;
		public int mMaxCount;
		public int mSeason;
		public int mStartTime;
		public int mEndTime;
		public int mWeather;
		public int mWeight;
	}

	public static Dictionary<int, SBugPointData>	mBugPointDataStructDic;
	public static int Length { get; private set; }
	static bool	mIsSetupEnd = false;

	public static SBugPointData	GetData( int id)
	{
		SBugPointData	cTable = new SBugPointData();

		// An unknown id is logged and pauses the editor, then yields an all-zero record, including
		// mWeight and mMaxCount, which callers cannot tell apart from real zeros.
		if( mBugPointDataStructDic.TryGetValue( id, out cTable) == false)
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
		mBugPointDataStructDic.Clear();
		mBugPointDataStructDic = null;
	}

	public static bool	Setup( TextAsset textAsset)
	{
		// The ! uses UnityEngine.Object's bool conversion, which is false for null or for a
		// destroyed asset.
		if( !textAsset || mBugPointDataStructDic != null)
		{
			return	false;
		}
 
		mBugPointDataStructDic = new Dictionary<int, SBugPointData>();

		using (MemoryStream	cMemoryStream = new MemoryStream( textAsset.bytes))
		{
			using (BinaryReader	cReader = new BinaryReader( cMemoryStream))
			{
				try
				{

					byte[]	byteList = null;
					int		size = -1;

					// Every field of a record is an Int16 length followed by that many bytes. All
					// nine here go through Getint, which reads the first four bytes and needs at
					// least four.
					while( true)
					{
						SBugPointData	cTable = new SBugPointData();

						// mid mId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mId = Getint( byteList);

						// mid mPointId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mPointId = Getint( byteList);

						// mid mBugId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mBugId = Getint( byteList);

						// mid mMaxCount
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mMaxCount = Getint( byteList);

						// mid mSeason
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mSeason = Getint( byteList);

						// mid mStartTime
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mStartTime = Getint( byteList);

						// mid mEndTime
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mEndTime = Getint( byteList);

						// mid mWeather
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mWeather = Getint( byteList);

						// mid mWeight
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mWeight = Getint( byteList);



						// A duplicate mId makes Add throw ArgumentException, which escapes Setup
						// because only EndOfStreamException is caught.
						mBugPointDataStructDic.Add( cTable.mId, cTable);
					}
				}
				catch( EndOfStreamException)
				{
				}
			}
		}

		// Reached only after the loop ends at the end of the data, so Length and the flag describe
		// a finished load.
		Length = mBugPointDataStructDic.Count;
		mIsSetupEnd = true;

		return	true;
	}

	static int Getint( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	/// <summary>
	/// Decodes UTF-8 and maps a lone NUL character to null; no field in this table uses it.
	/// </summary>
	static string Getstring( byte[] readByte) { string text = Encoding.UTF8.GetString( readByte); return ( text == "\0") ? default( string) : text; }
	static float Getfloat( byte[] readByte) { return System.BitConverter.ToSingle( readByte, 0); }
	static double Getdouble( byte[] readByte) { return System.BitConverter.ToDouble( readByte, 0); }
	static short Getshort( byte[] readByte) { return System.BitConverter.ToInt16( readByte, 0); }
	static ushort Getushort( byte[] readByte) { return System.BitConverter.ToUInt16( readByte, 0); }
	static int Getenum( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static int Getbit( byte[] readByte) { return System.BitConverter.ToInt32( readByte, 0); }
	static bool Getbool( byte[] readByte) { return System.BitConverter.ToBoolean( readByte, 0); }

}
