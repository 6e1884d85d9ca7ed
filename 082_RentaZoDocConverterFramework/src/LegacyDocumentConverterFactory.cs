using System;
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework.Legacy
{
    /// <summary>
    /// Finds the older converter (this namespace's IDocumentConverter) of an older configuration, written from its call in
    /// the older DocumentConverterConfigurationBase.GetControl. The filters are loaded by the built
    /// RentaZo.DocConverterFramework.DocumentConverterFactory; a loaded filter serves here when it also implements the older
    /// contract and its filter name or type name is the configuration's ConverterName (the built factory's rule).
    /// </summary>
    internal static class DocumentConverterFactory
    {
        public static IDocumentConverter GetConverterForConfiguration(DocumentConverterConfigurationBase configuration, ConverterPool converterPool = null)
        {
            List<Sdk.IDocumentConverter> candidates = new List<Sdk.IDocumentConverter>(converterPool == null
                ? RentaZo.DocConverterFramework.DocumentConverterFactory.GetAllConverters()
                : converterPool.ListingConverters);
            if (converterPool != null)
            {
                candidates.AddRange(converterPool.NonListingConverters);
            }
            foreach (Sdk.IDocumentConverter candidate in candidates)
            {
                IDocumentConverter older = candidate as IDocumentConverter;
                if (older != null && (configuration.ConverterName == candidate.FilterName || configuration.ConverterName == candidate.GetType().FullName))
                {
                    return older;
                }
            }
            throw new ApplicationException("No older converter found for the configuration " + configuration.ConverterName + ".");
        }
    }
}
