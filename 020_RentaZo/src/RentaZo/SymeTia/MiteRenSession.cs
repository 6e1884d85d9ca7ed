using MiteRen.Models;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.SymeTia
{
    /// <summary>
    /// Implements a translation session that interacts with the translation service.
    /// </summary>
    public class MiteRenSession : ISessionWithMetadata, ISessionForStoringTranslations
    {
        #region private fields
        /// <summary>
        /// Source language code.
        /// </summary>
        private readonly string srcLangCode;

        /// <summary>
        /// Target language code.
        /// </summary>
        private readonly string trgLangCode;

        /// <summary>
        /// A configuration object with the saved options.
        /// </summary>
        private readonly MiteRenSettings options;

        /// <summary>
        /// Maps the host's language codes to the codes the translation service expects; it is
        /// filled once per session in the constructor and then passed to every
        /// MiteRenUtl that converts codes.
        /// </summary>
        private Dictionary<string, string> RentaZoAlexaLanguageCodeDictionary;
        #endregion

        #region constructor

        /// <summary>
        /// Creates a new definition of the session class.
        /// </summary>
        /// <param name="srcLangCode">source language</param>
        /// <param name="trgLangCode">target language</param>
        /// <param name="options">translation service options</param>
        public MiteRenSession(string srcLangCode, string trgLangCode, MiteRenSettings options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;

            // The code table is fetched when the session is created, so a failure here surfaces
            // from the constructor and not as an MTException on a translation result.
            YMTService ymtService = new YMTService(options.GeneralSettings.ServiceUrl);
            Dictionary<string, Dictionary<string, string>> langCodeDict = ymtService.GetRentazoLangCodes();
            // Throws KeyNotFoundException if the returned table has no
            // "rentazo_alexa_lang_code_dict" entry.
            this.RentaZoAlexaLanguageCodeDictionary = langCodeDict["rentazo_alexa_lang_code_dict"];
        }

        #endregion

        /// <summary>
        /// Builds one metadata entry per segment, in segment order. Project and document ids are
        /// shared by every entry. Segment id and status are taken from the segment-level entry
        /// whose SegmentIndex equals the position, and they stay null when no entry matches. A null
        /// metaData gives entries with all fields null.
        /// </summary>
        private List<RentaZoSegmentMeta> BuildRentaZoMetadata(Segment[] segs, MTRequestMetadata metaData)
        {
            var result = new List<RentaZoSegmentMeta>();

            for (int i = 0; i < segs.Length; i++)
            {
                SegmentMetadata specificSegmentData = null;
                if (metaData?.SegmentLevelMetadata != null)
                {
                    // If several entries share an index, the first one wins.
                    specificSegmentData = metaData.SegmentLevelMetadata.FirstOrDefault(x => x.SegmentIndex == i);
                }

                result.Add(new RentaZoSegmentMeta
                {
                    ProjectGuid = metaData?.ProjectGuid.ToString(),
                    DocumentId = metaData?.DocumentID.ToString(),
                    SegmentId = specificSegmentData?.SegmentID.ToString(),
                    SegmentStatus = specificSegmentData?.SegmentStatus.ToString(),
                });
            }

            return result;
        }

        /// <summary>
        /// This one translates one segment to the target language.
        /// </summary>
        /// <param name="segm">original segment to translate</param>
        /// <param name="tmSource">original source segment</param>
        /// <param name="tmTarget">original target segment</param>
        /// <returns>the translated segment</returns>
        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            return TranslateCorrectSegmentInternal(segm, tmSource, tmTarget, null);
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget, MTRequestMetadata metaData)
        {
            // With a single segment, the index is always 0, so only a segment-level entry with
            // SegmentIndex 0 is used.
            var reqMeta = BuildRentaZoMetadata(new[] { segm }, metaData).FirstOrDefault();
            return TranslateCorrectSegmentInternal(segm, tmSource, tmTarget, reqMeta);
        }

        private TranslationResult TranslateCorrectSegmentInternal(Segment segm, Segment tmSource, Segment tmTarget, RentaZoSegmentMeta meta)
        {
            MiteRenUtl utl = new MiteRenUtl(this.options, RentaZoAlexaLanguageCodeDictionary);
            TranslationResult res = new TranslationResult();
            MiteRenUtl translationUtility = new MiteRenUtl();

            try
            {
                string textToTranslate = createTextFromSegment(segm, this.options.GeneralSettings.FormattingAndTagUsage);
                // Kept is always false, so the "." appended below never applies; the flag is
                // carried only so both translate paths treat results the same way.
                MustKeepModel retVal = GetMustKeepModel(translationUtility, textToTranslate);
                string tempTranslatedText = retVal.TextValue;

                string translatedText = string.Empty;
                // Codes are reduced to their main part, except for Chinese, where the full code is
                // kept. They are then mapped through the service's code table.
                translatedText = MiteRenServiceHelper.Translate(options, tempTranslatedText, utl.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.srcLangCode)), utl.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.trgLangCode)), meta);
                if (retVal.Kept)
                {
                    translatedText += ".";
                }

                res.Translation = createSegmentFromResult(segm, translatedText, this.options.GeneralSettings.FormattingAndTagUsage, retVal.IsHtmlEncoded);
            }
            // this is unfortunate, PluginSamples are not consistent with the way they report exceptions - some of them just
            // rethrow everything, some wrap them and some replace them with less informative messages. 
            // Here we wrap it and we can hope that rentaZo will unwrap it and display the inner message.
            catch (Exception ex)
            {
                // this formats the original non-localized message, English
                string cannotConnectFormat = "A network error occured ({0})";
                // Every failure, including tag conversion and code lookup errors, is reported as a
                // network error. It is attached to the result and not thrown.
                res.Exception = new MTException(string.Format(cannotConnectFormat, ex.Message),
                    string.Format("A network error occured ({0}).", ex.Message), ex);
            }

            return res;
        }

        internal MustKeepModel GetMustKeepModel(MiteRenUtl utl, string txt)
        {
            MustKeepModel ret = new MustKeepModel();

            bool isHTMLEncoded = utl.IsHtmlEncoded(txt);
            bool kept = false;

            ret.Kept = kept;
            ret.TextValue = txt;
            ret.IsHtmlEncoded = isHTMLEncoded;

            return ret;
        }

        private TranslationSet CreateTextListFromSegment(Segment[] segs, FormattingAndTagsUsageOption formattingAndTagOption)
        {
            List<string> retVal = new List<string>();
            List<bool> keptList = new List<bool>();
            List<bool> isHTMLEncodedList = new List<bool>();
            TranslationSet set = null;
            try
            {
                foreach (Segment seg in segs)
                {
                    // Empty segments are skipped, so the returned lists can be shorter than segs.
                    // List index i then need not match segs[i].
                    if (!seg.IsEmpty && seg.Length != 0)
                    {
                        string textToTranslate = createTextFromSegment(seg, formattingAndTagOption);
                        MiteRenUtl translationUtility = new MiteRenUtl();
                        MustKeepModel mkret = GetMustKeepModel(translationUtility, textToTranslate);
                        keptList.Add(mkret.Kept);
                        retVal.Add(mkret.TextValue);
                        isHTMLEncodedList.Add(mkret.IsHtmlEncoded);
                    }
                }
            }
            // this is unfortunate, PluginSamples are not consistent with the way they report exceptions - some of them just
            // rethrow everything, some wrap them and some replace them with less informative messages. 
            // Here we wrap it and we can hope that rentaZo will unwrap it and display the inner message.
            catch (Exception ex)
            {
                // Wraps any conversion failure so that the batch caller receives an MTException.
                throw new MTException(ex.Message, ex.Message, ex);
            }

            set = new TranslationSet();
            set.TranslationList = retVal;
            set.KeptList = keptList;
            set.IsHtmlEncodedList = isHTMLEncodedList;

            return set;
        }

        /// <summary>
        /// This one translates more segments to the target language.
        /// </summary>
        /// <param name="segs">original segments to translate</param>
        /// <param name="tmSources">original source segments</param>
        /// <param name="tmTargets">original target segments</param>
        /// <returns>the translated segment</returns>
        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            return TranslateCorrectSegment(segs, tmSources, tmTargets, null);
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets, MTRequestMetadata metaData)
        {
            MiteRenUtl utl = new MiteRenUtl(this.options, RentaZoAlexaLanguageCodeDictionary);
            TranslationSet set = CreateTextListFromSegment(segs, options.GeneralSettings.FormattingAndTagUsage);
            List<string> textListToTranslate = set.TranslationList;
            List<bool> lstKept = set.KeptList;
            List<bool> lstIsHtmlEncoded = set.IsHtmlEncodedList;

            // Positions in segs of the non-empty segments, in the same order as the texts sent.
            List<int> sentIndexes = Enumerable.Range(0, segs.Length).Where(i => !segs[i].IsEmpty && segs[i].Length != 0).ToList();

            // Sized from segs; each translation is placed at the position of its original segment,
            // and an empty segment is returned as it is.
            TranslationResult[] results = new TranslationResult[segs.Length];
            foreach (int i in Enumerable.Range(0, segs.Length).Except(sentIndexes))
            {
                results[i] = new TranslationResult();
                results[i].Translation = segs[i];
            }

            try
            {
                int count = 0;

                IEnumerable<string> retVal = new List<string>();

                // Metadata is built for all segs, then only the entries of the segments sent are
                // kept, so they line up with the texts sent.
                List<RentaZoSegmentMeta> reqMetaData = metaData == null ? null : BuildRentaZoMetadata(segs, metaData).Where((m, i) => sentIndexes.Contains(i)).ToList();
                retVal = MiteRenServiceHelper.BatchTranslate(this.options, textListToTranslate, utl.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.srcLangCode)), utl.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.trgLangCode)), reqMetaData);
                // The code assumes the service returns results in the same order as the texts and
                // with no more of them than were sent; an extra result would index past lstKept
                // and results.
                foreach (string str in retVal)
                {
                    string translatedText = string.Empty;
                    if (lstKept[count])
                    {
                        translatedText = str + ".";
                    }
                    else
                    {
                        translatedText = str;
                    }
                    int segIndex = sentIndexes[count];
                    results[segIndex] = new TranslationResult();
                    results[segIndex].Translation = createSegmentFromResult(segs[segIndex], translatedText, options.GeneralSettings.FormattingAndTagUsage, lstIsHtmlEncoded[count]);
                    count++;
                }
            }
            // this is unfortunate, PluginSamples are not consistent with the way they report exceptions - some of them just
            // rethrow everything, some wrap them and some replace them with less informative messages. 
            // Here we wrap it and we can hope that rentaZo will unwrap it and display the inner message.
            catch (Exception ex)
            {
                // A failure partway through marks every slot with the exception, including slots
                // that already hold a translation.
                for (int i = 0; i < results.Length; i++)
                {
                    if (results[i] == null)
                        results[i] = new TranslationResult();
                    results[i].Exception = new MTException(ex.Message, ex.Message, ex);
                }
            }

            return results;
        }

        private string createTextFromSegment(Segment segment, FormattingAndTagsUsageOption formattingAndTagOption)
        {
            string textToTranslate = string.Empty;

            // Only BothFormattingAndTags sends HTML. The other options send plain text, so for
            // those options tags and formatting are not sent to the service.
            if (formattingAndTagOption == FormattingAndTagsUsageOption.BothFormattingAndTags)
            {
                textToTranslate = SegmentHtmlConverter.ConvertSegment2Html(segment, (formattingAndTagOption == FormattingAndTagsUsageOption.BothFormattingAndTags) ? true : false, false);
            }
            else
                textToTranslate = segment.PlainText;

            return textToTranslate;
        }

        private Segment createSegmentFromResult(Segment originalSegment, string translatedText, FormattingAndTagsUsageOption formattingAndTagUsage, bool IsHtmlEncoded)
        {
            Segment segmentToReturn;
            MiteRenUtl utl = new MiteRenUtl();
            // In OnlyTags mode the plain-text translation is rebuilt with the original inline
            // tags, and no HTML parsing is done.
            if (formattingAndTagUsage == FormattingAndTagsUsageOption.OnlyTags)
            {
                return SegmentBuilder.CreateFromTrimmedStringAndITags(translatedText, originalSegment.ITags);
            }

            try
            {
                bool IsRentazoTagged = utl.IsRentaZoTagged(translatedText);

                if (IsRentazoTagged)
                {
                    // All three branches convert in the same way; the tag and encoding checks do
                    // not change the outcome.
                    segmentToReturn = SegmentHtmlConverter.ConvertHtml2Segment(translatedText, originalSegment.ITags.ToList());
                }
                else if (IsHtmlEncoded)
                {
                    segmentToReturn = SegmentHtmlConverter.ConvertHtml2Segment(translatedText, originalSegment.ITags.ToList());
                }
                else
                {
                    segmentToReturn = SegmentHtmlConverter.ConvertHtml2Segment(translatedText, originalSegment.ITags.ToList());
                }

            }
            catch (Exception ex)
            {
                // If the HTML cannot be parsed back into a segment, the plain source text is
                // translated again without metadata. That is a second service call, and any error
                // from it goes to the caller.
                MiteRenUtl alexaUtility = new MiteRenUtl(this.options, this.RentaZoAlexaLanguageCodeDictionary);
                string translatedTextWithoutTags = MiteRenServiceHelper.Translate(options, originalSegment.PlainText, alexaUtility.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.srcLangCode)), alexaUtility.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.trgLangCode)), null);
                segmentToReturn = SegmentBuilder.CreateFromTrimmedStringAndITags(translatedTextWithoutTags, originalSegment.ITags);
            }
            return segmentToReturn;
        }

        public void StoreTranslation(TranslationUnit transunit)
        {
            try
            {
                MiteRenUtl lynguanxUtility = new MiteRenUtl(this.options, RentaZoAlexaLanguageCodeDictionary);
                string convertedLanguageCode = lynguanxUtility.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.srcLangCode));
                string convertedTranslatedLanguageCode = lynguanxUtility.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.trgLangCode));
                // Only plain text is stored, so tags and formatting in the confirmed translation
                // are dropped.
                MiteRenServiceHelper.StoreTranslation(this.options, transunit.Source.PlainText, transunit.Target.PlainText, convertedLanguageCode, convertedTranslatedLanguageCode);
            }
            catch (Exception ex)
            {
                // The localized "NetworkError" resource is expected to contain a {0} placeholder
                // for the inner message.
                string cannotConnectFormat = LocalizationHelper.Instance.GetResourceString("NetworkError");
                throw new MTException(string.Format(cannotConnectFormat, ex.Message),
                    string.Format("A network error occured ({0}).", ex.Message), ex);
            }
        }

        public int[] StoreTranslation(TranslationUnit[] transunits)
        {
            try
            {
                MiteRenUtl lynguanxUtility = new MiteRenUtl(this.options, RentaZoAlexaLanguageCodeDictionary);
                string convertedLanguageCode = lynguanxUtility.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.srcLangCode));
                string convertedTranslatedLanguageCode = lynguanxUtility.LanguageCodeConverter(LanguageHelper.GetMainLangCodeOrFullCodeForChinese(this.trgLangCode));

                // Source and target lists are built in the same order, so index i in both refers
                // to the same unit. The meaning of the returned int array comes from the service
                // helper.
                return MiteRenServiceHelper.BatchStoreTranslation(this.options, transunits.Select(s => s.Source.PlainText).ToList(), transunits.Select(s => s.Target.PlainText).ToList(), convertedLanguageCode, convertedTranslatedLanguageCode);
            }
            catch (Exception ex)
            {
                string cannotConnectFormat = LocalizationHelper.Instance.GetResourceString("NetworkError");
                throw new MTException(string.Format(cannotConnectFormat, ex.Message),
                    string.Format("A network error occured ({0}).", ex.Message), ex);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The session holds no disposable resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
