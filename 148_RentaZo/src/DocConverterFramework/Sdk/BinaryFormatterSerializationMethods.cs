using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Serializes filter configurations with a plain binary formatter that resolves the types through
	/// DocConverterFrameworkSerializationBinder.
	/// </summary>
	internal class BinaryFormatterSerializationMethods : ISerializationMethods
	{
		public DocumentConverterConfigurationBase Deserialize(byte[] fileBytes)
		{
			using (var stream = new MemoryStream(fileBytes))
			{
				return (DocumentConverterConfigurationBase)createFormatter().Deserialize(stream);
			}
		}

		public void Serialize(DocumentConverterConfigurationBase config, string filePath)
		{
			using (Stream stream = DocConverterFileSystem.Default.File.Create(filePath))
			{
				createFormatter().Serialize(stream, config);
			}
		}

		private static BinaryFormatter createFormatter()
		{
			return new BinaryFormatter { Binder = new DocConverterFrameworkSerializationBinder() };
		}
	}
}
