/*
 * Encodes a string as Base64 text of a 4-byte length prefix, the UTF-8 byte count, followed by a
 * BZip2 stream of those bytes. UnzipString reverses this, reading the prefix to size its output
 * buffer. Input that is not valid Base64 comes back unchanged, so uncompressed text passes
 * through.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;

public struct Zipper
{
	public static string ZipString(string s_buffer)
	{
		MemoryStream memoryStream = null;
		BZip2OutputStream bZip2OutputStream = null;
		try
		{
			memoryStream = new MemoryStream();
			byte[] bytes = Encoding.UTF8.GetBytes(s_buffer);
			int num = bytes.Length;
			string result;
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.ASCII))
			{
				binaryWriter.Write(num);
				bZip2OutputStream = new BZip2OutputStream(memoryStream);
				bZip2OutputStream.Write(bytes, 0, num);
				// BZip2 writes its final block only on Close, so the array is taken after this
				// call.
				bZip2OutputStream.Close();
				result = Convert.ToBase64String(memoryStream.ToArray());
				memoryStream.Close();
				binaryWriter.Close();
			}
			return result;
		}
		finally
		{
			if (bZip2OutputStream != null)
			{
				bZip2OutputStream.Dispose();
			}
			if (memoryStream != null)
			{
				memoryStream.Dispose();
			}
		}
	}

	public static string UnzipString(string compbytes)
	{
		MemoryStream memoryStream = null;
		BZip2InputStream bZip2InputStream = null;
		try
		{
			memoryStream = new MemoryStream(Convert.FromBase64String(compbytes));
			string result;
			using (BinaryReader binaryReader = new BinaryReader(memoryStream, Encoding.ASCII))
			{
				// The prefix is read first because the BZip2 data starts right after these four
				// bytes.
				int size = binaryReader.ReadInt32();
				bZip2InputStream = new BZip2InputStream(memoryStream);
				byte[] array = new byte[size];
				bZip2InputStream.Read(array, 0, array.Length);
				bZip2InputStream.Close();
				memoryStream.Close();
				result = Encoding.UTF8.GetString(array);
				binaryReader.Close();
			}
			return result;
		}
		catch (FormatException)
		{
			return compbytes;
		}
		finally
		{
			if (bZip2InputStream != null)
			{
				bZip2InputStream.Dispose();
			}
			if (memoryStream != null)
			{
				memoryStream.Dispose();
			}
		}
	}
}
