/*
 * Translates segments through DeepL. Each segment is turned into XML or HTML text, the texts are
 * grouped into batches by count and character limits, and each batch goes out as one request, with
 * batches running in parallel. The results array is indexed by each segment's position in the
 * input, so empty segments, translated ones and failed batches each fill their own slots. A
 * request is retried with exponential backoff on HTTP 429 and turned into an MTException on any
 * other failure, and that exception is attached to every segment of the batch rather than thrown.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.DeepLV2MT.ApiClient;
using RentaZo.DeepLV2MT.ApiClient.Models;
using RentaZo.DeepLV2MT.Settings;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.DeepLV2MT
{
    internal class DeepLMTSession : ISession
    {
        private readonly string srcLangName;
        private readonly string trgLangName;
        private readonly DeepLMTOptions options;
        private readonly IDeepLApiClientFactory deepLApiClientFactory;
        private readonly ILanguageProvider languageProvider;
        /// <summary>
        /// Recomputed on each access from the DeepL code in srcLangName, and used only when
        /// normalizing whitespace around tags.
        /// </summary>
        private string srcLang3LetterCode => LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(this.srcLangName);
        private string trgLang3LetterCode => LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(this.trgLangName);

        // Values are taken with lifetime subscription account, DeepL Enterprise user will have standardly bigger limit.
        private readonly int deeplBatchCountLimit = 50; // count limit, how many segments are maximally bundled to one batch.
        private readonly int deeplBatchLengthLimit = 32000; // length limit, how many chars are maximally bundled to one batch.

        public DeepLMTSession(string srcLangName, string trgLangName, DeepLMTOptions options, IDeepLApiClientFactory deepLApiClientFactory, ILanguageProvider languageProvider)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;
            this.options = options;
            this.deepLApiClientFactory = deepLApiClientFactory;
            this.languageProvider = languageProvider;
        }

        /// <summary> This method is performs the requested translation. </summary>
        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            // Wraps the single segment in one-element arrays so it takes the same batching path,
            // then returns element 0.
            return TranslateCorrectSegment(new[] { segm }, new[] { tmSource }, new[] { tmTarget })[0];
        }

        private string ConvertSegmentToText(Segment segm)
        {
            // The formatting setting chooses the wire format: None sends XML with pairless tags
            // converted, any other value sends HTML. ConvertTranslatedTextToSegment makes the same
            // choice, so the reply is parsed in the format it was sent in.
            if (options.GeneralSettings.Formatting == DeepLMTOptions.RequestFormattingOptions.None)
            {
                return SegmentXMLConverter.ConvertSegment2XmlAndPairlessTagsConverter(segm, options.GeneralSettings.TranslateWithTags, false, true);
            }
            else
            {
                return SegmentHtmlConverter.ConvertSegment2Html(segm, options.GeneralSettings.TranslateWithTags, false);
            }
        }

        private Segment ConvertTranslatedTextToSegment(string translatedText, Segment originalSegment)
        {
            if (options.GeneralSettings.Formatting == DeepLMTOptions.RequestFormattingOptions.None)
            {
                return SegmentXMLConverter.ConvertXML2Segment(translatedText, originalSegment.ITags);
            }
            else
            {
                return SegmentHtmlConverter.ConvertHtml2Segment(translatedText, originalSegment.ITags);
            }

        }

        /// <summary>
        /// Copies a segment without translating it: structural tags, inline tags with their
        /// formatting, and characters are appended in order, then outer whitespace is trimmed. The
        /// copy is the fallback translation for empty segments and for failed batches.
        /// </summary>
        private static Segment createSegment(Segment segm)
        {
            SegmentBuilder sb = new SegmentBuilder();
            for (int i = 0; i < segm.Length; i++)
            {
                if (segm[i].IsStructuralTag)
                    sb.AppendStructuralTag();
                else if (segm[i].IsInlineTag)
                    sb.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                else
                    sb.AppendFormattedChar(segm[i]);
            }
            sb.TrimWhitespace();
            return sb.ToSegment();
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            // Slots for empty segments are filled in CreateBatches and the rest by ProcessBatch.
            // Each batch writes only its own original indices, so the parallel writes into this
            // shared array never touch the same slot.
            var results = new TranslationResult[segs.Length];
            var batches = CreateBatches(results, segs);

            // Blocks until every batch has finished. ProcessBatch catches its own exceptions, so a
            // failed batch does not stop the others.
            Parallel.ForEach(batches, batch => ProcessBatch(results, batch));
            return results;
        }

        /// <summary>
        /// If there are empty segments in the source then for them the translation will be empty segment.
        /// Other segments are ordered to batches.
        /// </summary>
        private IEnumerable<TranslateBatch> CreateBatches(TranslationResult[] results, Segment[] segments)
        {
            // Settings values win over the defaults above. With both settings null, the limits are
            // 50 segments and 32000 characters per batch.
            var provider = new TranslateBatchProvider(
                options.GeneralSettings.BatchCountLimit ?? deeplBatchCountLimit,
                options.GeneralSettings.BatchLengthLimit ?? deeplBatchLengthLimit
            );

            for (int i = 0; i < segments.Length; ++i)
            {
                var segment = segments[i];
                // A segment whose plain text is empty or only whitespace, for example one holding
                // only tags, is never sent. It gets a trimmed copy with confidence 0.
                if(string.IsNullOrEmpty(segment.PlainText.Trim()))
                {
                    //empty segment -> empty translation
                    results[i] = new TranslationResult()
                    {
                        Translation = createSegment(segment),
                        Confidence = 0
                    };
                    continue;
                }

                var textToTranslate = ConvertSegmentToText(segment);

                // The original index travels with the text so ProcessBatch can write the result
                // back to the right slot.
                provider.Add(textToTranslate, i, segment);
            }

            return provider.Batches;
        }

        private void ProcessBatch(TranslationResult[] results, TranslateBatch batch)
        {
            // Materialized once so the request and the pairing of response texts with units use
            // the same order.
            TranslateBatchUnit[] units = batch.Texts.ToArray();
            try
            {
                // Response texts are paired with units by position, which requires one translation
                // per text, in order.
                var texts = useTranslationService(units.Select(t => t.Text).ToArray());

                for (int i = 0; i < units.Length; ++i)
                {
                    TranslateBatchUnit t = units[i];
                    Segment translatedSegment = ConvertTranslatedTextToSegment(texts[i], t.OriginalSegment);
                    // After parsing, whitespace next to tags is normalized against the source
                    // segment using the three-letter language codes.
                    TranslationResult result = new()
                    {
                        Translation = TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(
                            t.OriginalSegment,
                            translatedSegment,
                            srcLang3LetterCode,
                            trgLang3LetterCode)
                    };
                    results[t.OriginalIndex] = result;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a parse error on a single unit, marks the whole batch and
                // overwrites results already written. Each unit gets an untranslated copy,
                // confidence 0 and the exception. If the exception is not already an MTException,
                // it is wrapped in one that uses its message for both texts.
                for (int i = 0; i < units.Length; ++i)
                {
                    TranslateBatchUnit t = units[i];
                    TranslationResult result = new()
                    {
                        Translation = createSegment(t.OriginalSegment),
                        Exception = ex is MTException mtException ? mtException : new MTException(ex.Message, ex.Message),
                        Confidence = 0
                    };
                    results[t.OriginalIndex] = result;
                }
            }
        }

        public void Dispose()
        {
            // Shared HttpClient is managed by IHttpClientFactory — nothing to dispose here.
        }

        private string[] useTranslationService(string[] texts)
        {
            // At most five requests are made, and only HTTP 429 counts as retryable.
            int numberOfRequestsTriedSoFar = 0;
            // retrying in case of retryable errors
            while (numberOfRequestsTriedSoFar < 5)
            {
                ApiResult<TranslateResponse> result = null;
                if (numberOfRequestsTriedSoFar > 0)
                {
                    // The first request goes out at once; each later one waits first, as computed
                    // in exponentialBackoff.
                    exponentialBackoff(numberOfRequestsTriedSoFar);
                }
                result = getTranslatedText(texts, srcLangName, trgLangName);
                if (result.IsSuccess)
                {
                    if (result.Value.Translations == null || result.Value.Translations.Length == 0)
                    {
                        // A success with no translations gives one empty string per input, so
                        // callers can still index by position.
                        return Enumerable.Repeat(string.Empty, texts.Length).ToArray();
                    }

                    return result.Value.Translations.Select(t => t.Text ?? string.Empty).ToArray();
                }
                if (result.ErrorCode.HasValue)
                {
                    if (isRetryableError(result.ErrorCode.Value))
                    {
                        ++numberOfRequestsTriedSoFar;
                    }
                    else
                    {
                        // Any other status fails at once, with the numeric code formatted into
                        // both the localized and the default message.
                        throw new MTException(
                            string.Format(LocalizationHelper.Instance.GetResourceString("CommunicationError"), (int)result.ErrorCode.Value ),
                            string.Format(LocalizationHelper.Instance.GetDefaultString("CommunicationError"), (int)result.ErrorCode.Value));
                    }
                }
                else 
                {
                    // When there is no status code, the client's stored exception is attached as
                    // the cause.
                    throw new MTException(
                        LocalizationHelper.Instance.GetResourceString("ProcessingError"), 
                        LocalizationHelper.Instance.GetDefaultString("ProcessingError"), result.Exception);
                }
            }
            // Reached only after five 429 responses in a row, when the counter reaches 5 and the
            // loop ends.
            throw new Exception("Execution should not come here");
        }

                
        private ApiResult<TranslateResponse> getTranslatedText(string[] text, string sourceLangCode, string targetLangCode)
        {
            TranslateRequest request = createTranslateRequest(text, sourceLangCode, targetLangCode);
            // A client is created for each request with the current auth key. The shared factory
            // reads ServiceUrl at that moment, so a later settings read in the director also
            // changes where existing sessions send their requests.
            IDeepLApiClient client = deepLApiClientFactory.Create(options.SecureSettings.AuthKey);
            return client.Translate(request).GetAwaiter().GetResult();
        }

        private TranslateRequest createTranslateRequest(string[] text, string sourceLangCode, string targetLangCode)
        {
            // Glossaries are matched case-insensitively on the major language parts, and the first
            // match wins; with no match glossaryId stays null.
            string srcMainLang = Language.GetMajorLang(sourceLangCode);
            string trgMainLang = Language.GetMajorLang(targetLangCode);
            Glossary glossary = options.GeneralSettings.Glossaries.FirstOrDefault(g =>
                g.SourceLang.Equals(srcMainLang, StringComparison.OrdinalIgnoreCase)
                && g.TargetLang.Equals(trgMainLang, StringComparison.OrdinalIgnoreCase));
            
            string formality = string.Empty;
            // Formality is sent lowercased, for example More becomes "more", but only for targets
            // the provider marks as supporting it; all other targets get "default".
            if (languageProvider.IsFormalitySupported(targetLangCode))
                formality = options.GeneralSettings.Formality.ToString().ToLower();
            else
                formality = DeepLV2MTPluginDirector.Formality.Default.ToString().ToLower();

            string modelType = options.GeneralSettings.SelectedModel == DeepLMTOptions.ModelType.NextGen ? "prefer_quality_optimized" : "latency_optimized";

            // A bare "EN" target is sent as "EN-US"; every other code passes through unchanged.
            return new TranslateRequest(
                text,
                sourceLangCode,
                targetLangCode == "EN" ? "EN-US" : targetLangCode,
                preserveFormatting: true,
                formalityType: formality,
                modelType: modelType,
                glossaryId: glossary?.GlossaryId,
                tagHandling: options.GeneralSettings.TranslateWithTags ? options.GeneralSettings.Formatting : null, //It is important, if we do not translate with tags, then it is null!
                addSentencesWithoutPunctuation: sourceLangCode != "KO" // In case of Korean, it is set, because punctuation is mainly omitted in colloquial sentences.
            );
        }

        private bool isRetryableError(HttpStatusCode httpStatusCode)
        {
            int statusCode = (int)httpStatusCode;
            return statusCode == 429;
        }

        private void exponentialBackoff(int numberOfRequestsTriedSoFar)
        {
            int exponent = numberOfRequestsTriedSoFar + 3;
            // Waits 2^(n+3) seconds: 16 s before the second request, then 32 s and 64 s, and 128 s
            // before the fifth. Up to 999 ms of random jitter is added, so parallel batches do not
            // retry in step.
            int waitInMs = (int)Math.Pow(2, exponent) * 1000;
            int jitterInMs = new Random().Next(1000);
            Thread.Sleep(waitInMs + jitterInMs);
        }
    }
}
