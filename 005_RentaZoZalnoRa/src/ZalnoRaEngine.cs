// The plug-in's engine and session (in no part; written from the director): each segment's plain text translated by the
// service, its inline tags kept at the end; an error is the segment's.
using System;
using System.Drawing;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.ZalnoRa
{
    public class ZalnoRaEngine : EngineBase
    {
        private readonly string srcLangCode, trgLangCode;
        private readonly ZalnoRaOptions options;

        public ZalnoRaEngine(string srcLangCode, string trgLangCode, ZalnoRaOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        public override bool SupportsFuzzyCorrection => false;

        public override Image SmallIcon => new ZalnoRaPluginDirector().DisplayIcon;

        public override void SetProperty(string name, string value)
        {
        }

        public override ISession CreateLookupSession() => new ZalnoRaSession(srcLangCode, trgLangCode, options);

        public override ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();

        public override void Dispose()
        {
        }
    }

    public class ZalnoRaSession : ISession
    {
        private readonly string srcLangCode, trgLangCode;
        private readonly ZalnoRaOptions options;

        public ZalnoRaSession(string srcLangCode, string trgLangCode, ZalnoRaOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            var result = new TranslationResult();
            try
            {
                string translation = ZalnoRaServiceHelper.Translate(options, segm.PlainText, srcLangCode, trgLangCode);
                result.Translation = SegmentBuilder.CreateFromTrimmedStringAndITags(translation, segm.ITags);
            }
            catch (Exception ex)
            {
                result.Exception = ex as MTException ?? new MTException(string.Format(LocalizationHelper.Instance.GetResourceString("NetworkError"), ex.Message),
                    string.Format("A network error occured ({0}).", ex.Message), ex);
            }
            return result;
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets) =>
            Array.ConvertAll(segs, s => TranslateCorrectSegment(s, null, null));

        public void Dispose()
        {
        }
    }
}
