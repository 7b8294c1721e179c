/*
 * Implements IFileManager by forwarding each call to System.IO.File. OpenFileForWriting uses
 * File.Create, which truncates an existing file. The caller must dispose the returned streams.
 */
using System.IO;

namespace BravaNex.DotNET
{
	public class FileManager : IFileManager
	{
		public FileManager()
		{
		}

		public bool FileExists(string path)
		{
			return File.Exists(path);
		}

		public FileStream OpenFileForReading(string path)
		{
			return File.OpenRead(path);
		}

		public FileStream OpenFileForWriting(string path)
		{
			return File.Create(path);
		}

		public void DeleteFile(string path)
		{
			File.Delete(path);
		}

		public string ReadAllText(string path)
		{
			return File.ReadAllText(path);
		}

		public void WriteAllText(string path, string contents)
		{
			File.WriteAllText(path, contents);
		}
	}
}
