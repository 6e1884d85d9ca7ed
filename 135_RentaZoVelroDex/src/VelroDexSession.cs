using System;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;
using RentaZo.VelroDex.Helpers;

namespace RentaZo.VelroDex
{
    /// <summary>
    /// The plug-in's lookup and storing session (in no part: written from its callers, the engine, and the helpers it
    /// uses): a segment goes to the service as its text with numbered tags and formatting markup (or as plain text when
    /// the settings say so), and its translation comes back into a segment with the tags and formatting restored.
    /// </summary>
    public class VelroDexSession : ISession, ISessionForStoringTranslations
    {
        private readonly VelroDexSessionInformation sessionInfo;
        private readonly bool sendPlainTextOnly;

        public VelroDexSession(string srcLangCode, string trgLangCode, VelroDexOptions options)
        {
            // The service's language codes are the ones the settings chose with the domain.
            sessionInfo = new VelroDexSessionInformation(RestHelper.FixTrailingBackslashOnUrl(options.GeneralSettings.ServerUrl), options.GeneralSettings.DomainName,
                options.GeneralSettings.Username, options.SecureSettings.Password, options.GeneralSettings.SourceLanguage, options.GeneralSettings.TargetLanguage);
            sendPlainTextOnly = options.GeneralSettings.SendPlainTextOnly;
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegment(new[] { segm }, null, null)[0];
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            var managers = segs.Select(s => new SegmentTranslationManager(s)).ToArray();
            var texts = sendPlainTextOnly ? segs.Select(s => s.PlainText).ToList() : managers.Select(m => m.TextToTranslate).ToList();
            var results = new TranslationResult[segs.Length];
            try
            {
                var translations = VelroDexServiceHelper.BatchTranslate(texts, sessionInfo);
                for (int i = 0; i < segs.Length; i++)
                    results[i] = new TranslationResult
                    {
                        Translation = sendPlainTextOnly ? SegmentBuilder.CreateFromString(translations[i]) : managers[i].GetTranslatedSegment(translations[i])
                    };
            }
            catch (Exception e)
            {
                Exception error = e as MTException ?? new MTException(string.Format(LocalizationHelper.Instance.GetResourceString("NetworkError"), e.Message),
                    "lorvalor translation failed: " + e.Message, e);
                for (int i = 0; i < segs.Length; i++)
                    results[i] = new TranslationResult { Exception = error };
            }
            return results;
        }

        public void StoreTranslation(TranslationUnit transunit)
        {
            VelroDexServiceHelper.StoreTranslation(transunit.Source.PlainText, transunit.Target.PlainText, sessionInfo);
        }

        public int[] StoreTranslation(TranslationUnit[] transunits)
        {
            VelroDexServiceHelper.BatchStoreTranslation(transunits.Select(t => t.Source.PlainText).ToArray(), transunits.Select(t => t.Target.PlainText).ToArray(), sessionInfo);
            return Enumerable.Range(0, transunits.Length).ToArray();
        }

        public void Dispose()
        {
        }
    }
}
