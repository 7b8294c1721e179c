/*
 * Declares the load and save contract for serializers, together with nested exception types for
 * each failure cause. The causes are a missing file, a failed read or write, and an object that
 * could not be deserialized or serialized.
 */
using System;

namespace BravaNex.DotNET
{
	// TryLoad returns default if it fails, TrySave just returns a bool
	public class SerializerException : Exception
	{
		public SerializerException() { }
		/// <summary>
		/// Because each subclass derives from SerializerException, callers can catch every failure
		/// at once or one specific cause.
		/// </summary>
		public class FileDoesntExist : SerializerException { public FileDoesntExist() { } };
		public class CouldNotReadFromFile : SerializerException { public CouldNotReadFromFile() { } };
		public class CouldNotWriteToFile : SerializerException { public CouldNotWriteToFile() { } };
		public class ObjectCouldNotBeDeserialized : SerializerException { public ObjectCouldNotBeDeserialized() { } };
		public class ObjectCouldNotBeSerialized : SerializerException { public ObjectCouldNotBeSerialized() { } };
	}

	public interface ISerializer
	{
		T TryLoad<T>(string path) where T : class;
		bool TrySave<T>(T data, string path) where T : class;
	}
}
