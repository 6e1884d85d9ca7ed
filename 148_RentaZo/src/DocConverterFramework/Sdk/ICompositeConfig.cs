using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Represents the filter building functionality on filter configuration level.
    /// </summary>
    public interface ICompositeConfig
    {
        /// <summary>
        /// Adds the top-level filter to the composite collection
        /// </summary>
        /// <param name="topConfiguration">The filter configuration to add</param>
        void AddTopLevelElement(DocumentConverterConfigurationBase topConfiguration);

        /// <summary>
        /// Adds a lower-level filter to the nest in a top-level composite filter
        /// </summary>
        /// <param name="converterNamePath">
        /// The path leading to the nesting filter
        /// </param>
        /// <param name="configuration">The configuration of the filter to add</param>
        void AddLowerLevelElement(List<string> converterNamePath, DocumentConverterConfigurationBase configuration);

        /// <summary>
        /// The converter name of the top-level filter.
        /// </summary>
        string TopLevelConverterName { get; }

        /// <summary>
        /// The filter configuration of the top level filter.
        /// </summary>
        DocumentConverterConfigurationBase TopLevelConfiguration { get; }

        /// <summary>
        /// Returns the configuration found by following the given filter path from the top-level
        /// filter.
        /// </summary>
        DocumentConverterConfigurationBase GetConfigurationForFilterPath(string[] filterPath);
    }
}
