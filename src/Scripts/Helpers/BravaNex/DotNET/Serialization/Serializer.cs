/*
 * Loads and saves objects through an injected IFormatter and IFileManager. Load and Save throw
 * SerializerException subtypes that describe the failure. TryLoad and TrySave wrap them and return
 * null or false instead.
 */
using System.Runtime.Serialization;
using System;

namespace BravaNex.DotNET
{
	public class Serializer : ISerializer
	{
		readonly IFormatter formatter;
		readonly IFileManager fileManager;

		public Serializer(IFormatter formatter, IFileManager fileManager)
		{
			this.formatter = formatter;
			this.fileManager = fileManager;
		}
			
		public T TryLoad<T>(string path) where T : class
		{
			try { return Load<T>(path); }
			catch (Exception) { return null; }
		}

		/// <summary>
		/// A missing file fails before anything is opened. A deserialized object that is not a T
		/// raises ObjectCouldNotBeDeserialized. The first catch rethrows SerializerExceptions
		/// unchanged, so the general catch cannot relabel them as CouldNotReadFromFile.
		/// </summary>
		public T Load<T>(string path) where T : class
		{
			if (!fileManager.FileExists(path))
				throw new SerializerException.FileDoesntExist();
			try
			{
				using (var fileStream = fileManager.OpenFileForReading(path))
				{
					var save = formatter.Deserialize(fileStream) as T;
					if (save == null)
						throw new SerializerException.ObjectCouldNotBeDeserialized();
					return save;
				}
			}
			catch (SerializerException) { throw; }
			catch (Exception) { throw new SerializerException.CouldNotReadFromFile(); }
		}

		public bool TrySave<T>(T data, string path) where T : class
		{
			try
			{
				Save(data, path);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
			
		/// <summary>
		/// A SerializationException from the formatter becomes ObjectCouldNotBeSerialized. Any
		/// other error, including failure to create the file, becomes CouldNotWriteToFile.
		/// </summary>
		public void Save<T>(T data, string path) where T : class
		{
			try
			{
				using (var fileStream = fileManager.OpenFileForWriting(path))
				{
					formatter.Serialize(fileStream, data);
				}
			}
			catch (SerializationException) { throw new SerializerException.ObjectCouldNotBeSerialized(); }
			catch (Exception) { throw new SerializerException.CouldNotWriteToFile(); }
		}
	}
}
