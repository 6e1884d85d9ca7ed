/*
 * Turns an object into a Base64 string with a binary formatter, and turns such a string back into
 * an object. Both directions use DocConverterFrameworkImportWorkerSerializationBinder, so type
 * names are rewritten when written and resolved when read.
 */
using System;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.IO;

namespace RentaZo.DocConverterFramework.Import
{
    /// <summary>
    /// Dirty hack to send complex objects accross compiled process boundaries.
    /// </summary>
    public class Base64StringSerializationHelper
    {
        public static string SerializeToBase64String<T>(T obj)
        {
            var bFormat = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
            bFormat.Binder = new DocConverterFrameworkImportWorkerSerializationBinder();

            MemoryStream memoryStream = new MemoryStream();

            bFormat.Serialize(memoryStream, obj);

            return Convert.ToBase64String(memoryStream.ToArray());
        }

        public static T DeserializeBase64String<T>(string base64String)
        {
            var bFormat = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
            // Reading wraps the same binder in KnownTypesSerializationBinder, while writing uses
            // it alone.
            bFormat.Binder = new Bridarix.Utils.Serialization.KnownTypesSerializationBinder(new DocConverterFrameworkImportWorkerSerializationBinder());

            // Invalid Base64 throws FormatException here; a result of another type fails at the
            // cast with InvalidCastException.
            byte[] serializedData = Convert.FromBase64String(base64String);
            using (MemoryStream memoryStream = new MemoryStream(serializedData))
            {
                return (T)bFormat.Deserialize(memoryStream);
            }
        }
    }
}
