/*
 * GZip-compresses and decompresses byte arrays entirely in memory using Ionic.Zlib streams. Data
 * is copied through a 4096-byte buffer.
 */
using System.IO;
using Ionic.Zlib;

namespace BravaNex.DotNET
{
	public class DataCompressor : IDataCompressor
	{
		public DataCompressor()
		{

		}

		public byte[] Compress(byte[] data)
		{
			using (var sourceStream = new MemoryStream(data))
			{
				using (var destinationStream = new MemoryStream())
				{
					// The GZip stream is disposed before ToArray runs, so its final block and
					// trailer are already in the destination. ToArray still works on a closed
					// MemoryStream.
					using (var zipStream = new GZipStream(destinationStream, CompressionMode.Compress))
						CopyStream(sourceStream, zipStream);
					return destinationStream.ToArray();
				}
			}
		}

		public byte[] Decompress(byte[] data)
		{
			using (var sourceStream = new MemoryStream(data))
			{
				using (var destinationStream = new MemoryStream())
				{
					using (var zipStream = new GZipStream(sourceStream, CompressionMode.Decompress))
						CopyStream(zipStream, destinationStream);
					return destinationStream.ToArray();
				}
			}
		}

		// MemoryStream.CopyTo doesn't exist on .NET Framework 3.5, hence this code.
		static void CopyStream(Stream from, Stream to)
		{
			var buffer = new byte[4096];
			int read;

			// Copies until Read returns 0, writing only the bytes actually read each time.
			while ((read = from.Read(buffer, 0, buffer.Length)) != 0)
			{
				to.Write(buffer, 0, read);
			}
		}
	}
}
