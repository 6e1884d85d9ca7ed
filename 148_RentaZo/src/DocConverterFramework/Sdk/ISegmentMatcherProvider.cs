using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Interface for a provider for scoped access to the segment matcher.
    /// </summary>
    public interface ISegmentMatcherProvider
    {
        /// <summary>
        /// Segment matcher available through this provider.
        /// </summary>
        ISegmentMatcher SegmentMatcher { get; }
    }
}
