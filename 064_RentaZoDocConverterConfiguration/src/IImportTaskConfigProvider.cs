/*
 * Declares what an import task exposes about its filter setup: the filter name and configuration,
 * one method taking a configuration together with ImportMetaData, the bilingual format, the
 * auto-selected config type, and a flag for configs determined by examination.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration
{
    public interface IImportTaskConfigProvider
    {
        String FilterName { get; }

      DocumentConverterConfigurationBase FilterConfiguration { get; }

      void SetFilterConfigAndMetaData(DocumentConverterConfigurationBase filterConfiguration, ImportMetaData importMetaData);

      ImportOptions.BilingualFormats BilingualFormat { get; }
    ImportOptions.AutoSelectedConfigTypes AutoSelectedConfigType { get; }
    bool ImportConfigDeterminedBasedOnExamination { get; }

    }
}
