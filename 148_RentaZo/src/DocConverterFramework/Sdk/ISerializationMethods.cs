namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Provides way to externally get the serailization methods
    /// of the filter configs.
    /// </summary>
    public interface ISerializationMethods
    {
        /// <summary>
        /// Deserializes the config object from the given bytes
        /// </summary>
        /// <returns>Document converter config</returns>
        DocumentConverterConfigurationBase Deserialize(byte[] fileBytes);

        /// <summary>
        /// Serializes the config object to a file.
        /// The target file must be writable, i.e., no one should hold a Write lock on the file.
        /// </summary>
        /// <param name="config">Document converter config to serialize</param>
        /// <param name="filePath">Target path</param>
        void Serialize(DocumentConverterConfigurationBase config, string filePath);
    }
}
