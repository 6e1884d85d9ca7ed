/*
 * Abstract base for import controllers, each exposing its document converter, an import entry
 * point, and the segment matcher it provides.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverterFramework
{
    public abstract class ConvertControllerBase : ISegmentMatcherProvider
    {
        public abstract IDocumentConverter DocumentConverter { get; }
        public abstract void ImportDocument();
        public abstract ISegmentMatcher SegmentMatcher { get; }
    }
}
