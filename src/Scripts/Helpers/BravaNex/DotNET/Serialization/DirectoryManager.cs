/*
 * Lists files matching a search pattern through IDirectoryManager, forwarding to
 * Directory.GetFiles.
 */
using System.IO;

namespace BravaNex.DotNET
{
	public class DirectoryManager : IDirectoryManager
	{
		public DirectoryManager()
		{
		}

		public string[] GetFiles(string path, string searchPattern)
		{
			return Directory.GetFiles(path, searchPattern);
		}
	}
}
