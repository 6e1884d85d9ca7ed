using System;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// S-resources are resources that only arise in the context of a TB. For example, a TB-based QA setting file, or a TB's image resources.
    /// The resource with GUID Guid.Empty is the TB resources resource: it is the resource that always belongs to a Guid, and has units of names (UTF-16) and values (VLQ).
    /// The unit names are resource file names, and their values are contents that they had when the resource was last updated. UTF-8 is not
    /// supported, because values could not be represented in an XML document, which is required for an S-resource.
    /// </summary>
    public interface ITBSatelliteResource : IDisposable
    {
        /// <summary>
        /// Recommends the filename by the ID of the resource. The resource with GUID Guid.Empty will return an empty string.
        /// </summary>
        string RecommendFilename(Guid guid);

        /// <summary>
        /// Saves the resource to the given filename as it was present at the last check out of the TB: in case of multi-threaded or multi-client use, the resource
        /// may have been updated by someone since the last TB check-out. It is necessary that the resource itself remain unchanged at all times during the operation,
        /// for example if you're serializing a TB by consecutive steps.
        /// </summary>
        void Export(string filename);

        /// <summary>
        /// Clones the resource. Cloned resources can be altered and/or imported to other TBs.
        /// </summary>
        ITBSatelliteResource Clone();
    }
}
