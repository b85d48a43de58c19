/*
 * Loads bug race settings from a binary TextAsset into a static dictionary keyed by mPatternId
 * rather than by an mId field. Setup parses five length-prefixed fields per record, two of them
 * floats, then records Length and the setup flag. GetData and Clear both need Setup to have run
 * first.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CBugRaceData
{
	public struct SBugRaceData
	{
		public int mPatternId;
		public float mInputCommandTime;
		public int mCommandMissProbability;
		public float mLockTime;
		public int mBugId;
	}

	public static Dictionary<int, SBugRaceData>	mBugRaceDataStructDic;
	public static int Length { get; private set; }
	static bool	mIsSetupEnd = false;

	public static SBugRaceData	GetData( int id)
	{
		SBugRaceData	cTable = new SBugRaceData();

		// The id passed here is a pattern id. A miss logs an error, pauses the editor and returns
		// zeros for all five fields.
		if( mBugRaceDataStructDic.TryGetValue( id, out cTable) == false)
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

	/// <summary>
	/// Leaves Length at its old value; only the dictionary and the flag are reset.
	/// </summary>
	public static void	Clear()
	{
		mIsSetupEnd = false;
		mBugRaceDataStructDic.Clear();
		mBugRaceDataStructDic = null;
	}

	public static bool	Setup( TextAsset textAsset)
	{
		if( !textAsset || mBugRaceDataStructDic != null)
		{
			return	false;
		}
 
		mBugRaceDataStructDic = new Dictionary<int, SBugRaceData>();

		using (MemoryStream	cMemoryStream = new MemoryStream( textAsset.bytes))
		{
			using (BinaryReader	cReader = new BinaryReader( cMemoryStream))
			{
				try
				{

					byte[]	byteList = null;
					int		size = -1;

					// Stops only through EndOfStreamException from ReadInt16 at the end of the
					// bytes. A record cut short between fields is never added.
					while( true)
					{
						SBugRaceData	cTable = new SBugRaceData();

						// mid mPatternId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mPatternId = Getint( byteList);

						// mid mInputCommandTime
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						// Example: size 4 followed by the four bytes of 1.5f gives
						// mInputCommandTime 1.5 through BitConverter.ToSingle.
						cTable.mInputCommandTime = Getfloat( byteList);

						// mid mCommandMissProbability
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mCommandMissProbability = Getint( byteList);

						// mid mLockTime
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mLockTime = Getfloat( byteList);

						// mid mBugId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mBugId = Getint( byteList);



						// Keyed by mPatternId, so two records with the same pattern throw
						// ArgumentException out of Setup, even if their mBugId values differ.
						mBugRaceDataStructDic.Add( cTable.mPatternId, cTable);
					}
				}
				catch( EndOfStreamException)
				{
				}
			}
		}

		// Length is the number of distinct pattern ids stored.
		Length = mBugRaceDataStructDic.Count;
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
