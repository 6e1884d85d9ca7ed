/*
 * Bundles a document converter configuration with import metadata into one read-only object. The
 * constructor rejects null for either value, so both properties always hold a value once it is
 * built.
 */
using System;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	public class FilterConfiguration
	{
		public FilterConfiguration(DocumentConverterConfigurationBase docConverterConfiguration,
		                           ImportMetaData importMetaData)
		{
			DocConverterConfiguration = docConverterConfiguration ??
			                            throw new ArgumentNullException(nameof(docConverterConfiguration));
			ImportMetaData = importMetaData ?? throw new ArgumentNullException(nameof(importMetaData));
		}

		public DocumentConverterConfigurationBase DocConverterConfiguration { get; }

		public ImportMetaData ImportMetaData { get; }
	}
}
