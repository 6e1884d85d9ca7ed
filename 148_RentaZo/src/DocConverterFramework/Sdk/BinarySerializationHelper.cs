using System;
using System.IO.Abstractions;
using System.Reflection;

namespace RentaZo.DocConverterFramework.Sdk
{
	using Bridarix.Utils;
	using System.Security.Cryptography;

	/// <summary>
	/// A simple helper class for serializing and deserializing an object as binary.
	/// </summary>
	public static class BinarySerializationHelper
	{
		private static readonly Lazy<ISerializationMethods> serializationMethods = new Lazy<ISerializationMethods>(() => new BinaryFormatterSerializationMethods());
		private static readonly object lockObject = new object();

		/// <summary>
		/// Serializes an indicated object as binary into a file.
		/// <remarks>The file shall not be locked by another process.</remarks>
		/// </summary>
		///<example> 
		///   DocumentConverterConfigurationBase serObj = new DocumentConverterConfigurationBase();
		///   BinarySerializationHelper.SerializeBinary(serObj,"File.bin");
		///</example>
		public static void SerializeBinary(DocumentConverterConfigurationBase objToSerialize, string filePath)
		{
			if (objToSerialize == null)
			{
				throw new ArgumentNullException("objToSerialize", "The object you want to serialize must be specified.");
			}

			Type type = objToSerialize.GetType();
			TypeAttributes ta = type.Attributes;
			bool serializable = (ta & TypeAttributes.Serializable) != 0;

			if (!serializable)
			{
				throw new ArgumentException("The object, you want to deserialize must be Serializable", "objToSerialize");
			}

			lock (lockObject)
			{
				serializationMethods.Value.Serialize(objToSerialize, filePath);
			}
		}

		/// <summary>
		/// Deserializes a binary file into the <see cref="DocumentConverterConfigurationBase">object</see>.
		/// <remarks>File shall not be locked by another process and <see cref="DocumentConverterConfigurationBase">object type</see> has to be serializable.</remarks>
		/// </summary>
		/// <example>DocumentConverterConfigurationBase deObj = BinarySerializationHelper.DeserializeBinary("File.bin");</example>
		/// <returns>An object, containing the data read from the file. <see langword="null"/> if the file does not exist.</returns>
		/// <exception cref="UnauthorizedAccessException">Thrown if file is Readonly.</exception>
		/// <exception cref="ArgumentNullException">Thrown if one of the specified parameters is set to <see langword="null"/></exception>
		/// <exception cref="ArgumentException">Thrown if one of the specified parameters is out of range.</exception>
		/// <exception cref="System.IO.PathTooLongException">Thrown if specified path is too long for a file.</exception>
		/// <exception cref="System.IO.IOException"> Thrown if an IO error ocurrs.</exception>
		/// <exception cref="System.IO.FileNotFoundException">Thrown if specified file was not found.</exception>
		public static DocumentConverterConfigurationBase DeserializeBinary(string filePath)
		{
			IFileSystem fs = DocConverterFileSystem.Default;

			if (!SafeSaveLoadFileStream.FileExists(filePath))
			{
				return null;
			}

			lock (lockObject)
			{
				byte[] bytes = fs.File.ReadAllBytes(filePath);

				return serializationMethods.Value.Deserialize(bytes);
			}
		}
	}
}
