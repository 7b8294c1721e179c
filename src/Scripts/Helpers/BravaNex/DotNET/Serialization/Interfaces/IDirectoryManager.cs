/*
 * Lists the files under a path that match a search pattern.
 */
namespace BravaNex.DotNET
{
	public interface IDirectoryManager
	{
		string[] GetFiles(string path, string searchPattern);
	}
}
