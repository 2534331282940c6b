/*
 * Compresses or decompresses a byte array in place by writing it through a ZOutputStream into a
 * MemoryStream. The caller's array is replaced with the result, or with null on any exception.
 */
using System.IO;
using zlib;
using System.Runtime.CompilerServices;
public class ZLibUtil
{
	[MethodImpl (MethodImplOptions.NoInlining)]
	public ZLibUtil()
	{
		
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void Compress(ref byte[] sourceBytes)
	{
		try
		{
			MemoryStream input = new MemoryStream();
			// Level 9 is zlib's strongest compression setting.
			ZOutputStream compressedzStream = new ZOutputStream(input, 9);
			compressedzStream.Write(sourceBytes, 0, sourceBytes.Length);
			// finish flushes the pending output, and it must run before ToArray, or the final
			// bytes would be missing.
			compressedzStream.finish();
			sourceBytes = input.ToArray();
			compressedzStream.Dispose();
			input.Dispose();
			compressedzStream = null;
			input = null;
		}
		catch
		{
			// Callers must check for null, because any failure discards the input.
			sourceBytes = null;
		}
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void DeCompress(ref byte[] sourceBytes)
	{
		try
		{
			MemoryStream outFile = new MemoryStream();
			ZOutputStream outZStream = new ZOutputStream(outFile);
			outZStream.Write(sourceBytes, 0, sourceBytes.Length);
			outZStream.finish();
			sourceBytes = outFile.ToArray();
			outZStream.Dispose();
			outFile.Dispose();
			outZStream = null;
			outFile = null;
		}
		catch
		{
			sourceBytes = null;
		}
	}
}
