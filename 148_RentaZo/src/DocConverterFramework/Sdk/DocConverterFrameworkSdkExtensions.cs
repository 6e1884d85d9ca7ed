/*
 * Registers the converter framework's serialization services in a dependency container: a keyed
 * transient BinaryFormatter factory, an ISerializationMethods singleton and, if asked, an encoding
 * surrogate selector creator. GetBinaryFormatter later resolves a formatter under the same key.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RentaZo.DocConverterFramework.Sdk.SerializationSurrogating;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DocConverterFramework.Sdk
{
    public static class DocConverterFrameworkSdkExtensions
    {
        public static readonly string ServiceKey = "DocConverterFrameworkSdk";

        public static IServiceCollection AddDocConverterFrameworkSdk(this IServiceCollection services, bool addDotnetCoreCompatibilitySurrogates = false)
        {
            // We need the encoding serialization surrogate in .Net Core only. See more details in
            // documentation beside the type (RentaZo.DocConverterFramework.Sdk.SerializationSurrogating.EncodingSurrogateSelectorCreator) in file EncodingSurrogateSelectorCreator.cs.
            if (addDotnetCoreCompatibilitySurrogates)
                services.AddSingleton<IEncodingSurrogateSelectorCreator, EncodingSurrogateSelectorCreator>();

            // Because this is transient, each resolution under ServiceKey builds a new formatter.
            // The surrogate selector is attached only when the flag is set, and it relies on the
            // singleton registered just above.
            services.AddKeyedTransient(
                ServiceKey,
                (serviceProvider, key) =>
                {
                    var binaryFormatter = new BinaryFormatter();
                    if (addDotnetCoreCompatibilitySurrogates)
                        binaryFormatter.SurrogateSelector = serviceProvider.GetRequiredService<IEncodingSurrogateSelectorCreator>().CreateCommonEncodingsSurrogateSelector();

                    return binaryFormatter;
                });
            services.AddSingleton<ISerializationMethods, SerializationImplementation>();
            return services;
        }

        /// <summary>
        /// Uses GetKeyedService rather than the required variant, so it returns null if
        /// AddDocConverterFrameworkSdk was never applied to the container.
        /// </summary>
        public static IFormatter GetBinaryFormatter(this IServiceProvider serviceProvider)
            => serviceProvider.GetKeyedService<BinaryFormatter>(ServiceKey);
    }
}
