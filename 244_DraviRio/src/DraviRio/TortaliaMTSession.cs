using System;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace DraviRio
{
    /// <summary>
    /// Lookup session: the segments' plain texts go in one call to the account's engine of the pair; the source's inline
    /// tags follow each translation. A refused call gives each segment the service's message.
    /// </summary>
    internal class TortaliaMTSession : ISession
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly TortaliaMTOptions options;

        public TortaliaMTSession(string srcLangCode, string trgLangCode, TortaliaMTOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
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
                int engineId = TortaliaMTLanguageHelper.GetMatchingEngineIdForSrcAndTrgLanguages(srcLangCode, trgLangCode, options.GeneralSettings.Engines);
                var translations = new TortaliaServiceClient(options).Translate(engineId, segs.Select(s => s.PlainText).ToList());
                for (int i = 0; i < segs.Length; i++)
                {
                    var sb = new SegmentBuilder();
                    sb.AppendString(translations[i]);
                    foreach (InlineTag iTag in segs[i].ITags)
                        sb.AppendInlineTag(iTag);
                    results[i].Translation = sb.ToSegment();
                }
            }
            catch (Exception exc)
            {
                foreach (var result in results)
                    result.Exception = new MTException(exc.Message, exc.Message, exc);
            }
            return results;
        }

        public void Dispose()
        {
        }
    }
}
