/*
 * Abstracts file access: existence checks, read or write streams, deletion, and whole-file text
 * reads and writes.
 */
using System.IO;

namespace BravaNex.DotNET
{
	public interface IFileManager
	{
		bool FileExists(string path);
		FileStream OpenFileForReading(string path);
		FileStream OpenFileForWriting(string path);
		void DeleteFile(string path);
		string ReadAllText(string path);
		void WriteAllText(string path, string contents);
	}
}
