using System;
using System.IO;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Creates and looks up document converters and their configurations.
    /// </summary>
    public interface IDocumentConverterFactory
    {
        /// <summary>
        /// Creates a converter pool.
        /// </summary>
        /// <returns>The pool</returns>
        ConverterPool CreateConverterPool();

        /// <summary>
        /// Gets all the available document converters
        /// </summary>
        /// <returns>Array containing all the document converters</returns>
        IDocumentConverter[] GetAllConverters();

        /// <summary>
        /// Returns the converter for the given file
        /// </summary>
        /// <param name="filePath">File for which we need the document converter</param>
        IDocumentConverter GetConverter(string filePath);

        /// <summary>
        /// Returns the document converter for the given filter name
        /// or null if not found
        /// </summary>
        /// <param name="filterName">Name of the filter</param>
        /// <param name="converterPool">Pool to find and create document converter</param>
        /// <returns>Document converter or null if not found</returns>
        IDocumentConverter GetConverterByFilterName(string filterName, ConverterPool converterPool = null);

        /// <summary>
        /// Creates and returns the converter configuration from its XML text.
        /// </summary>
        /// <param name="filterConfigXml">Xml representation of config object</param>
        /// <param name="filtername">Qualified name of the filter</param>
        DocumentConverterConfigurationBase GetConverterConfigFromXmlText(string filterConfigXml, string filtername = null);
        /// <summary>
        /// Returns the document converter for the given configuration or null if not found.
        /// </summary>
        /// <param name="configuration">Configuration object for which need to get the converter</param>
        IDocumentConverter GetConverterForConfiguration(DocumentConverterConfigurationBase configuration);

        /// <summary>
        /// Returns the document converter for the given configuration or null if not found.
        /// </summary>
        /// <param name="configuration">Configuration object for which need to get the converter</param>
        /// <param name="converterPool">Pool to find and create document converter</param>
        IDocumentConverter GetConverterForConfiguration(DocumentConverterConfigurationBase configuration,
            ConverterPool converterPool);

        /// <summary>
        /// Gets the supported extensions for the embedded documents.
        /// </summary>
        string[] GetSupportedExtensionsForEmbeddedDocuments();

        /// <summary>
        /// Gets the supported extensions for the embedded images.
        /// </summary>
        string[] GetSupportedExtensionsForEmbeddedImages();

       
        /// <summary>
        /// Gets the localized name for the given converter
        /// </summary>
        /// <param name="conv">Converter</param>
        string GetLocalizedFileType(IDocumentConverter conv);

        /// <summary>
        /// Gets the localized filter name for the given filter.
        /// </summary>
        /// <param name="filterName">The qualified name of a filter</param>
        /// <returns>The localized name</returns>
        string GetLocalizedFilterNameByQualifiedName(string filterName);

        /// <summary>
        /// Gets the supported extensions for the given filter
        /// </summary>
        /// <param name="filterName">The name of the filter for which the supported extensions are need to be fetched</param>
        /// <returns>An array containing the supported extensions for the given filter
        /// </returns>
        string[] GetSupportedExtensionsOfFilter(string filterName);

        /// <summary>
        /// Gets the converters extracted from the given top level filter
        /// </summary>
        /// <param name="topLevelFilterName">top level filter name</param>
        IDocumentConverter[] GetExtractedFilters(string topLevelFilterName);

        /// <summary>
        /// Gets only those document converters which 
        /// are capable of creating data acceptable by the composite filter
        /// </summary>
        IDocumentConverter[] GetCompositeCapableFitlers();
    }
}
