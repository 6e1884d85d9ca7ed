using System;
using System.Drawing;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.ValreLix
{
    /// <summary>Engine of one language pair; its sessions translate with the key of the account's engine of the pair.</summary>
    internal class TorvarexGatewayEngine : EngineBase
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly TorvarexGatewayPluginOptions options;

        public TorvarexGatewayEngine(string srcLangCode, string trgLangCode, TorvarexGatewayPluginOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        public override Image SmallIcon => TorvarexGatewayPluginDirector.Icon();

        public override bool SupportsFuzzyCorrection => false;

        public override ISession CreateLookupSession() => new TorvarexGatewaySession(srcLangCode, trgLangCode, options);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void SetProperty(string name, string value)
        {
        }

        public override void Dispose()
        {
        }
    }

    /// <summary>
    /// Lookup session: the segments go in one document through the gateway with the key of the account's engine of the
    /// pair; the source's inline tags follow each translation. A failed call gives each segment its message.
    /// </summary>
    internal class TorvarexGatewaySession : ISession
    {
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly TorvarexGatewayPluginOptions options;

        public TorvarexGatewaySession(string srcLangCode, string trgLangCode, TorvarexGatewayPluginOptions options)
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
                var engine = TorvarexGatewayPluginDirector.FindEngine(options, srcLangCode, trgLangCode);
                if (engine == null)
                    throw new InvalidOperationException("No engine of the language pair: " + srcLangCode + "-" + trgLangCode);
                var translations = new TorvarexGatewayServiceWrapper(options).TranslateBatch(engine.apiKey, segs);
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
                {
                    result.Translation = null;
                    result.Exception = new MTException(exc.Message, exc.Message, exc);
                }
            }
            return results;
        }

        public void Dispose()
        {
        }
    }
}
