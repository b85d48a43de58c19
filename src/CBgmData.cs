/*
 * Loads a binary table of BGM entries from a Unity TextAsset into a static dictionary keyed by id,
 * and serves lookups from it. Setup parses the bytes once and sets Length and the setup flag.
 * GetData reads the dictionary. Clear empties it and sets it to null so Setup can load again.
 * GetData and Clear both dereference the dictionary, so Setup must run first.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CBgmData
{
	public struct SBgmData
	{
		public int mId;
		public int mTextId;
	}

	public static Dictionary<int, SBgmData>	mBgmDataStructDic;
	public static int Length { get; private set; }
	static bool	mIsSetupEnd = false;

	public static SBgmData	GetData( int id)
	{
		SBgmData	cTable = new SBgmData();

		// A missing id logs an error, pauses the editor and returns the default struct, so both
		// fields read 0.
		if( mBgmDataStructDic.TryGetValue( id, out cTable) == false)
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
		mBgmDataStructDic.Clear();
		mBgmDataStructDic = null;
	}

	public static bool	Setup( TextAsset textAsset)
	{
		// Also returns false while a dictionary already exists, so calling Setup without a prior
		// Clear keeps the loaded data.
		if( !textAsset || mBgmDataStructDic != null)
		{
			return	false;
		}
 
		mBgmDataStructDic = new Dictionary<int, SBgmData>();

		using (MemoryStream	cMemoryStream = new MemoryStream( textAsset.bytes))
		{
			using (BinaryReader	cReader = new BinaryReader( cMemoryStream))
			{
				try
				{

					byte[]	byteList = null;
					int		size = -1;

					// Loops until ReadInt16 finds no bytes left and throws EndOfStreamException,
					// which is caught below as the normal end of data.
					while( true)
					{
						SBgmData	cTable = new SBgmData();

						// mid mId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mId = Getint( byteList);

						// mid mTextId
						size = cReader.ReadInt16();
						byteList = cReader.ReadBytes( size);
						cTable.mTextId = Getint( byteList);


						mBgmDataStructDic.Add( cTable.mId, cTable);
					}
				}
				catch( EndOfStreamException)
				{
				}
			}
		}

		Length = mBgmDataStructDic.Count;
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
