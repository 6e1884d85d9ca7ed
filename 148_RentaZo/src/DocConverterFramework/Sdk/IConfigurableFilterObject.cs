namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Methods and properties that must be populated in order for the UI Control to correctly set the Configuration's
    /// ConfigurableFilterObject property.
    /// </summary>
    public interface IConfigurableFilterObject
    {
        /// <summary>
        /// Name of an additional property which is to be marked as a resource-info property.
        /// </summary>
        string AdditionalResourceInfoProperty { get; }
       
        /// <summary>
        /// Collection of possible extension lists for the additional resource-info property.
        /// </summary>
        System.Collections.Generic.List<string[]> AdditionalResourceInfoPropertyExtensions { get; }

        /// <summary>
        /// Chaining information of the configurable object. The member name is spelled as declared
        /// here, and implementers must match it.
        /// </summary>
        ChainingInformation ChaningInformation { get; }

        string ConverterName { get; }
    }
}
