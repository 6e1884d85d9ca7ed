namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Provides a way for the factory method to set the config in the filter config object controls
    /// </summary>
    public interface IConfigurabelFilterObjectControl
    {
        /// <summary>
        /// Gets and sets the underlying filter config object
        /// </summary>
        IConfigurableFilterObject ConfigurableObjectState { get; set; }
        /// <summary>
        /// Reports whether the object has been changed since the initial binding
        /// </summary>
        bool Dirty { get; }
        /// <summary>
        /// Event which allows others to track configuration changes
        /// </summary>
        event System.Action ConfigChanged;
        /// <summary>
        /// Allows for a sample document file to be used in the UI
        /// </summary>
        /// <param name="primarySample">Full valid file path of some sample file of this document type</param>
        /// <param name="additionalSamples">All the other sample files</param>
        /// <param name="configModificationAllowedIfNeeded">True if the config UI is allowed to use the sample
        /// document to infer more information about the config</param>
        void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded);
        /// <summary>
        /// Adds a default config option as key-value pair
        /// </summary>
        void AddConfigOption(string key, string value);
        /// <summary>
        /// Gets and sets whether the configuration is a cascading config.
        /// </summary>
        bool IsCascadingConfig { get; set; }
    }
}
