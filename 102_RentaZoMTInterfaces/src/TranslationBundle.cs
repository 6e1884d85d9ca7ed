/*
 * Defines the inputs and contracts for context-aware translation. A TranslationBundle pairs one
 * source Segment with two context lists, one of segment pairs and one of plain-text pairs, and
 * each item carries a Kind string and a float. IRichSession translates a list of bundles
 * asynchronously and accepts a cancellation token, and IRichSession2 adds a string parameter
 * dictionary to that call. ISessionWithMetadata adds TranslateCorrectSegment, which takes
 * translation-memory source and target segments plus request metadata.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.MTInterfaces
{
    public class PlainTextContextItem
    {
        public string Kind;
        public string Text1;
        public string Text2;
        public float NumericValue;
    }

    /// <summary>
    /// Same shape as PlainTextContextItem, but carries Segment objects instead of plain strings.
    /// </summary>
    public class SegmentContextItem
    {
        public string Kind;
        public Segment SourceSegment;
        public Segment TargetSegment;
        public float NumericValue;
    }

    public class SegmentMetadata
    {
        public Guid SegmentID { get; set; }
        public ushort SegmentStatus { get; set; }
        public int SegmentIndex { get; set; }
    }

    public class TranslationBundle
    {
        public Segment Source;

        public List<SegmentContextItem> SegmentContext;

        public List<PlainTextContextItem> PlainTextContext;
    }

    public interface IRichSession : IDisposable
    {
        System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<TranslationResult>> TranslateBundlesAsync(
            System.Collections.Generic.IReadOnlyList<TranslationBundle> bundles,
            System.Threading.CancellationToken cancellationToken);
    }

    public interface IRichSession2 : IRichSession, IDisposable
    {
        /// <summary>
        /// This overload sits alongside the inherited one, so an implementer must supply both
        /// signatures.
        /// </summary>
        Task<IReadOnlyList<TranslationResult>> TranslateBundlesAsync(
            IReadOnlyList<TranslationBundle> bundles,
            IReadOnlyDictionary<string, string> parameters,
            CancellationToken cancellationToken);
    }

    public interface ISessionWithMetadata : ISession, IDisposable
    {
        TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget, MTRequestMetadata metaData);
        /// <summary>
        /// The array overload takes the segments, tmSources and tmTargets as separate arrays, which
        /// share one metadata object.
        /// </summary>
        TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets, MTRequestMetadata metaData);
    }
}
