/*
 * Reads and writes converter configurations as binary data. Both directions use the binary
 * formatter from the dependency container and a framework serialization binder.
 */
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class SerializationImplementation : ISerializationMethods
    {
        public DocumentConverterConfigurationBase Deserialize(byte[] fileBytes)
        {
            var binaryFormatter = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
            using (var stream = new MemoryStream(fileBytes))
            {
                // The cast throws if the stored root object is not a
                // DocumentConverterConfigurationBase. The memory stream is disposed once
                // deserialization returns.
                return (DocumentConverterConfigurationBase)SerializationHelper.DeserializeFromStream(stream, new DocConverterFrameworkSerializationBinder(), binaryFormatter);
            }
        }

        public void Serialize(DocumentConverterConfigurationBase config, string filePath)
        {
            var binaryFormatter = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
            SerializationHelper.SerializeBinary(config, filePath, new DocConverterFrameworkSerializationBinder(), binaryFormatter);
        }
    }
}
