/*
 * Contract for turning a byte array into a compressed one and back.
 */
namespace BravaNex.DotNET
{
	public interface IDataCompressor
	{
		byte[] Compress(byte[] data);
		byte[] Decompress(byte[] data);
	}
}
