/*
 * Translates segments with a Systran API client for one fixed language pair. When no TM target is
 * given, segments are packed into size-limited batches and each batch is sent in one request. When
 * any TM target is given, each segment is sent on its own with its TM text. Batch helpers record
 * each segment's original index, so results land in input order. Every reply is stripped of its
 * HTML wrapper, decoded, turned back into a segment with the source's tags, and
 * whitespace-normalized around tags; failures become results that carry an MTException.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using RentaZo.SystranMT.ApiClient;
using RentaZo.SystranMT.JsonObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using HttpUtility = System.Web.HttpUtility;

namespace RentaZo.SystranMT
{
    public class Session_v8 : SessionBase
    {
        /// <summary>
        /// A batch closes at 50 units or when the summed URL-escaped text length would pass 6,000,
        /// whichever comes first.
        /// </summary>
        private const int batchCountLimit = 50;
        private const int batchEncodedLengthLimit = 6_000;

        private readonly ISystranApiClient apiClient;
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        private readonly Options options;
        /// <summary>
        /// The three-letter forms are only used for whitespace normalization in buildResult.
        /// </summary>
        private string srcLang3LetterCode => LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(srcLangCode);
        private string trgLang3LetterCode => LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(trgLangCode);

        internal Session_v8(string srcLangCode, string trgLangCode, Options options, ISystranApiClient apiClient)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
            this.apiClient = apiClient;
        }

        public override TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            // Only the TM target is forwarded, so a non-null tmTarget sends this single segment
            // down the fuzzy path.
            return translateSegments([segm], [tmTarget])[0];
        }

        public override TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            return translateSegments(segs, tmTargets);
        }

        private TranslationResult[] translateSegments(Segment[] segments, Segment[] tmTargets)
        {
            // The profile is looked up with the session's own codes, before the Chinese conversion
            // below.
            var profile = GetProfile();
            var sourceLangCode = srcLangCode;
            var targetLangCode = trgLangCode;
            if (srcLangCode.StartsWith("zh"))
            {
                sourceLangCode = LanguageCodeHelper_v8.GetSytranCorrespondentOfChinese(srcLangCode);
            }
            if (trgLangCode.StartsWith("zh"))
            {
                targetLangCode = LanguageCodeHelper_v8.GetSytranCorrespondentOfChinese(trgLangCode);
            }

            // A single non-null entry is enough to switch the whole call to one request per
            // segment.
            var fuzzy = tmTargets != null && tmTargets.Count() > 0 && tmTargets.Any(s => s != null);

            if (!fuzzy)
                return translateBatch(segments, sourceLangCode, targetLangCode, profile);
            else
                return translateWithFuzzy(segments, tmTargets, sourceLangCode, targetLangCode, profile);
        }

        private TranslationResult[] translateBatch(Segment[] segments, string sourceLanguage, string targetLanguage, (string Code, string Name) profile)
        {
            // Results are filled by original index, because batches are processed in order but
            // written back through each unit's OriginalIndex.
            TranslationResult[] results = new TranslationResult[segments.Length];

            // The provider always holds at least one batch, because its constructor creates the
            // first one.
            SystranBatchProvider batchProvider = new(batchCountLimit, batchEncodedLengthLimit);
            for (int i = 0; i < segments.Length; i++)
            {
                var segmentAsText = SegmentXMLConverter.ConvertSegment2XmlAndPairlessTagsConverter(segments[i], true, false, true);
                batchProvider.Add(segmentAsText, segments[i], i);
            }

            foreach (SystranBatch batch in batchProvider.Batches)
            {
                this.processBatch(results, batch, sourceLanguage, targetLanguage, profile);
            }

            return results;
        }

        private void processBatch(TranslationResult[] results, SystranBatch batch, string sourceLanguage, string targetLanguage, (string Code, string Name) profile)
        {
            // The array fixes the order of the texts in the request, so output i belongs to
            // units[i].
            SystranBatchUnit[] units = batch.Units.ToArray();

            try
            {
                var list = new List<string>();
                list.AddRange(units.Select(u => u.Text));

                // The async client call is blocked on here, so batches are sent one after another.
                Translation translation = this.apiClient.TranslateAsync(list, sourceLanguage, targetLanguage, profile.Code).GetAwaiter().GetResult();

                for (int i = 0; i < units.Length; i++)
                {
                    results[units[i].OriginalIndex] = this.buildResult(translation, i, units[i].OriginalSegment);
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the request or from building a result, marks every
                // unit of the batch as failed. This overwrites results already set for earlier
                // units in the same batch.
                foreach (SystranBatchUnit unit in units)
                {
                    results[unit.OriginalIndex] = new()
                    {
                        Exception = new MTException(LocalizationHelper.Instance.GetResourceString("Translation.Error"), LocalizationHelper.Instance.GetEnglishString("Translation.Error"), ex)
                    };
                }
            }
        }


        /// <summary>
        /// Each segment gets its own request and its own error handling, so one failure does not
        /// affect the others. Results are appended, so their order matches segments.
        /// </summary>
        private TranslationResult[] translateWithFuzzy(Segment[] segments, Segment[] tmTargets, string sourceLanguage, string targetLanguage, (string Code, string Name) profile)
        {
            List<TranslationResult> translationResults = new();

            for(int i = 0; i < segments.Length; i++)
            {
                string tmTarget = null;
                // A null TM entry or one with empty plain text sends null, and that segment is
                // translated without TM text.
                if(tmTargets[i] != null && !string.IsNullOrEmpty(tmTargets[i].PlainText))
                {
                    tmTarget = tmTargets[i].PlainText;
                }

                var segmentAsText = SegmentXMLConverter.ConvertSegment2XmlAndPairlessTagsConverter(segments[i], true, false, true);
                try
                {
                    // Because a single text is sent, its output is read at index 0.
                    Translation translation = apiClient.TranslateAsync([segmentAsText], sourceLanguage, targetLanguage, profile.Code, tmTarget).GetAwaiter().GetResult();
                    translationResults.Add(this.buildResult(translation, 0, segments[i]));
                }
                catch (Exception ex)
                {
                    translationResults.Add(new()
                    {
                        Exception = new MTException(LocalizationHelper.Instance.GetResourceString("Translation.Error"), LocalizationHelper.Instance.GetEnglishString("Translation.Error"), ex)
                    });
                }
            }

            return translationResults.ToArray();
        }

        /// <summary>
        /// An output that is null or empty becomes an empty XML string, which is still converted
        /// with the original's tags. The result is then a translation rather than an exception.
        /// </summary>
        private TranslationResult buildResult(Translation translation, int outputIndex, Segment originalSegment)
        {
            var translationBuilder = new SegmentBuilder();
            var translationXMLString = string.Empty;
            if (!string.IsNullOrEmpty(translation.outputs[outputIndex]?.output))
            {
                translationXMLString = removeSystranMetaDataFromTranslation(translation.outputs[outputIndex].output);
            }

            // The original segment's tags are passed in so that the tags in the returned XML can
            // be resolved against them.
            Segment seg = SegmentXMLConverter.ConvertXML2Segment(translationXMLString, originalSegment.ITags);
            translationBuilder.AppendSegment(TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(originalSegment, seg, srcLang3LetterCode, trgLang3LetterCode));

            return new()
            {
                Translation = translationBuilder.ToSegment(),
            };
        }

        private (string Code, string Name) GetProfile()
        {
            // A profile matches when its source and target, converted to three letters and back to
            // the Systran two-letter form, equal the session codes. The first match wins.
            var profile = options.GeneralSettings.AssignedProfils.FirstOrDefault(p => LanguageCodeHelper_v8.ConvertToSystranCompatible2LetterISOCode(LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(p.Source), "").Equals(srcLangCode) && LanguageCodeHelper_v8.ConvertToSystranCompatible2LetterISOCode(LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(p.Target), "").Equals(trgLangCode));
            // With no match, the code and name are empty strings, and the empty code is still
            // passed to the client.
            return profile != null
                ? (profile.Code, profile.Name)
                : (string.Empty, string.Empty);
        }

        private string removeSystranMetaDataFromTranslation(string translationResult)
        {
            //Remove ending html tags
            var untaggedTranslation = translationResult;
            // When the meta line is present, everything up to and including it and its newline is
            // dropped.
            var metaDataStartIndex = untaggedTranslation.IndexOf("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n", StringComparison.Ordinal);
            // The flag is true when the meta line was found.
            var indexWasNotFound = !(metaDataStartIndex == -1);

            if (indexWasNotFound)
            {
                untaggedTranslation = untaggedTranslation.Substring(metaDataStartIndex + "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n".Length);
            }
            // The html wrapper is removed only when it opens or closes the remaining text exactly.
            // For example, "<html>a &amp; b</html>" becomes "a &amp; b" and then decodes to "a &
            // b".
            if (untaggedTranslation.StartsWith("<html>"))
            {
                untaggedTranslation = untaggedTranslation.Substring("<html>".Length);
            }

            if (untaggedTranslation.EndsWith("</html>"))
            {
                untaggedTranslation = untaggedTranslation.Remove(untaggedTranslation.Length - "</html>".Length);
            }

            //Replace non pair tags closing surrounded with spaces, ' />' with '/>'
            untaggedTranslation = untaggedTranslation.Replace(" />", "/>");
            // Decoding comes last, so entities produced by the service are turned back into
            // characters after the wrapper is gone.
            return HttpUtility.HtmlDecode(untaggedTranslation);
        }
    }

    /// <summary>
    /// A batch groups units under a count limit and a limit on the summed length of their
    /// URL-escaped texts.
    /// </summary>
    internal class SystranBatch
    {
        private readonly int batchCountLimit;
        private readonly int encodedLengthLimit;

        /// <summary>
        /// This is the running total of the escaped lengths of accepted units and only grows.
        /// </summary>
        private int sumEncodedLength;
        private readonly List<SystranBatchUnit> units = new List<SystranBatchUnit>();

        public SystranBatch(int batchCountLimit, int encodedLengthLimit)
        {
            this.batchCountLimit = batchCountLimit;
            this.encodedLengthLimit = encodedLengthLimit;
        }

        public IEnumerable<SystranBatchUnit> Units => this.units;

        public bool TryAdd(SystranBatchUnit unit)
        {
            if (this.units.Count == this.batchCountLimit)
            {
                return false;
            }

            var encodedLength = Uri.EscapeDataString(unit.Text).Length;
            // An empty batch accepts a unit of any length, so an oversized text still gets a batch
            // of its own. With escaped lengths of 2,500 each, the first two units fit at 5,000,
            // and a third would reach 7,500 and is refused.
            if (this.sumEncodedLength + encodedLength > this.encodedLengthLimit && this.units.Count != 0)
            {
                return false;
            }

            this.sumEncodedLength += encodedLength;
            this.units.Add(unit);

            return true;
        }
    }

    internal class SystranBatchProvider
    {
        private readonly int batchCountLimit;
        private readonly int encodedLengthLimit;

        /// <summary>
        /// This is the batch that receives new units, and it is always the last entry in batches.
        /// </summary>
        private SystranBatch currentBatch;
        private readonly List<SystranBatch> batches = new List<SystranBatch>();

        public SystranBatchProvider(int batchCountLimit, int encodedLengthLimit)
        {
            this.batchCountLimit = batchCountLimit;
            this.encodedLengthLimit = encodedLengthLimit;

            this.currentBatch = new SystranBatch(batchCountLimit, encodedLengthLimit);
            this.batches.Add(this.currentBatch);
        }

        public IEnumerable<SystranBatch> Batches => this.batches;

        /// <summary>
        /// Units are placed in arrival order, and a batch never gets new units once a later batch
        /// has been opened.
        /// </summary>
        public void Add(string text, Segment originalSegment, int originalIndex)
        {
            var unit = new SystranBatchUnit(text, originalSegment, originalIndex);
            if (!this.currentBatch.TryAdd(unit))
            {
                this.currentBatch = new SystranBatch(this.batchCountLimit, this.encodedLengthLimit);
                this.batches.Add(this.currentBatch);
                // This add always succeeds, because the new batch is empty and TryAdd accepts any
                // unit into an empty batch.
                this.currentBatch.TryAdd(unit);
            }
        }
    }

    /// <summary>
    /// OriginalIndex is the segment's position in the input array and is where its result is
    /// stored.
    /// </summary>
    internal record SystranBatchUnit(string Text, Segment OriginalSegment, int OriginalIndex);



}
