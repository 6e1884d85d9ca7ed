using System;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.PelteTor
{
    /// <summary>
    /// Lookup session: each segment's plain text is translated by the chosen system; the source's inline tags follow the
    /// translation, whose confidence is the settings'. A refused call gives each segment still untranslated the
    /// service's message.
    /// </summary>
    internal class PelteTorSession : ISession
    {
        private readonly PelteTorTranslationProvider provider;
        private readonly PelteTorSettings settings;

        public PelteTorSession(PelteTorTranslationProvider provider, PelteTorSettings settings)
        {
            this.provider = provider;
            this.settings = settings;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            var results = segs.Select(s => new TranslationResult()).ToArray();
            try
            {
                for (int i = 0; i < segs.Length; i++)
                {
                    var sb = new SegmentBuilder();
                    sb.AppendString(provider.Translate(settings.SMTSystemID, segs[i].PlainText));
                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);
                    results[i].Translation = sb.ToSegment();
                    results[i].Confidence = settings.Confidence;
                }
            }
            catch (Exception exc)
            {
                foreach (var result in results.Where(r => r.Translation == null))
                    result.Exception = new MTException(exc.Message, exc.Message, exc);
            }
            return results;
        }

        public void Dispose()
        {
        }
    }
}
