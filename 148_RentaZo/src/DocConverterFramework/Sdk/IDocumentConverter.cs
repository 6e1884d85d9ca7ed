using System.IO;
using System.IO.Abstractions;
using RentaZo.Common;
using System;
using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Serves as the base outline of all filter implementations.
    /// </summary>
    public interface IDocumentConverter
    {
        /// <summary>
        /// The file system used by the converter
        /// </summary>
        IFileSystem FileSystem { get; }

        /// <summary>
        /// Gets / Sets the name of the current filter.
        /// </summary>
        string FilterName { get; set; }

        /// <summary>
        /// States whether the converter has been requested to create a preview as well
        /// </summary>
        bool CreatePreview { get; set; }

        /// <summary>
        /// Indicates whether the current file format supports breaking line spaces.
        /// </summary>
        bool CanEmitBreakingWS { get; set; }
        
        /// <summary>
        /// Informs us whether the converter supports bilinguals or not.
        /// </summary>
        bool IsBilingual { get; }

        /// <summary>
        /// Informs us whether the converter supports multilinguals or not.
        /// </summary>
        bool IsMultilingual { get; }

        /// <summary>
        /// Informs whether the converter uses a special config for embedded docs (like docx, xlsx)
        /// </summary>
        bool HasSpetialConfigForEmbeddedDocs { get; }

        /// <summary>
        /// Gets the object responsible to select valid segment matches for preview states
        /// </summary>
        ISegmentMatcherProvider SegmentMatcherProvider { get; set; }      

        /// <summary>
        /// Gets the default configuration object for the given input.
        /// </summary>
        DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] filenames = null);

        /// <summary>
        /// Gets the default configuration object for the embedded docs.
        /// </summary>
        /// <returns> Config Object </returns>
        DocumentConverterConfigurationBase GetDefaultConfigurationForEmbeddedDocs();

        /// <summary>
        /// Gets and sets the config objct to be used during the import.
        /// </summary>
        DocumentConverterConfigurationBase Configuration { get; set; }

        /// <summary>
        /// Determines whether the passed in configuration Object is of the type required by the underlying filter implementation or no.
        /// Reader must be open
        /// </summary>
        bool IsMyConfiguration(TextReader xmlConfigReader);

        /// <summary>
        /// A flag that decides whether this filter will be available in the UI, for the creation of new filter config resources
        /// </summary>
        bool AvailableForNewFilterConfigResourceCreation { get; }

        /// <summary>
        /// Determines whether the given configuration object belongs to this converter.
        /// </summary>
        bool IsMyConfiguration(DocumentConverterConfigurationBase configuration);

        /// <summary>
        /// Represents the raw extension description, which describes all the extensions this converter supports in one string,
        /// e.g. "Excel and Word documents (*.docx *.xlsx .*db)"
        /// </summary>
        string ExtensionDescriptionRaw { get; }

        /// <summary>
        /// Represents the localizable extension description, that describes the supported extensions in one string.
        /// </summary>
        string ExtensionDescriptionLocalizable{ get; }               
    }
}
