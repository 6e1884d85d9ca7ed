using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Represents the chaining functionality on filter configuration level.
    /// </summary>
    public interface IChainedConfig
    {
        /// <summary>
        /// Adds a new filter configuration.
        /// </summary>
        /// <param name="converterName">Name of the document converter for which the configuration was created</param>
        /// <param name="configuration">Configuration to be added</param>
        void AddFilterConfiguration(string converterName, DocumentConverterConfigurationBase configuration);

        /// <summary>
        /// Returns the filter configuration for the index specified.
        /// </summary>
        /// <param name="index">Index of filter configuration</param>
        /// <returns>Filter configuration at the specified index</returns>
        DocumentConverterConfigurationBase GetFilterConfiguration(int index);

        /// <summary>
        /// Returns a list with all configurations added.
        /// </summary>
        /// <returns>List with all configurations added</returns>
        List<DocumentConverterConfigurationBase> GetFilterConfigurations();

        /// <summary>
        /// Returns a list with all configuration names added.
        /// </summary>
        /// <returns>List with all configuration names added</returns>
        List<string> GetFilterConfigNames();
        
        /// <summary>
        /// Returns the last filter configuration or null if no filter configuration exists.
        /// </summary>
        /// <returns>Last filter configuration or null</returns>
        DocumentConverterConfigurationBase GetLastFilterConfiguration();

        /// <summary>
        /// Removes the last filter configuration from the list.
        /// </summary>
        void RemoveLastFilterConfiguration();

        /// <summary>
        /// Splits the configuration into two where the first one will be the configuration of the first filter
        /// and the second one will contain the rest of the configurations.
        /// </summary>
        /// <param name="firstConfig">Configuration of the first filter</param>
        /// <param name="restConfiguration">Configuration of the outstanding filters</param>
        void SplitConfiguration(out DocumentConverterConfigurationBase firstConfig, out IChainedConfig restConfiguration);

        /// <summary>
        /// Returns the first filter configuration or null if no configuration exists
        /// </summary>
        /// <returns>Configuration of the first filter in the list or null</returns>
        DocumentConverterConfigurationBase GetFirstFilterConfiguration();

        /// <summary>
        /// Returns the number of configurations
        /// </summary>
        int ChaninedConfigCount { get; }

        /// <summary>
        /// Creates a shallow copy of this instance.
        /// </summary>
        /// <returns></returns>
        DocumentConverterConfigurationBase CreateShallowCopy();

        /// <summary>
        /// Returns true if this instance is the configuration for a chained conversion step which happened after a previous regular
        /// conversion step.
        /// </summary>
        bool IsResultOfChainedImport { get; }

        /// <summary>
        /// Convenience method to remove all on the fly modifcations from the instance. (Throws an exception if IsResultOfChainedImport is false)
        /// </summary>
        /// <returns></returns>
        DocumentConverterConfigurationBase StripOnTheFlyAdditions();

        /// <summary>
        /// Converter name of the first configuration in the chain.
        /// </summary>
        string FirstFilterConfigurationConverterName { get; }
    }
}
