/*
 * Translates segments through the Google Cloud Translation v3 client for one source and target
 * language pair. Each segment is turned into plain text, HTML or XML, sent to the service, and
 * rebuilt as a result segment from the reply. The constructor converts both language names to
 * two-letter codes and takes a translation client from a static cache shared by all sessions;
 * every request then goes through that client under a lock. For each segment,
 * TranslateCorrectSegment skips blank or fully excluded text, picks a matching custom model and
 * glossary, and calls TranslateString. TranslateString retries rate-limited failures with growing
 * sleeps, and CallTranslate decodes escapes left in the reply. The reply is converted back
 * according to the formatting option, source tags are re-added when requested, and exceptions
 * inside the try are returned in the result instead of being thrown.
 */
namespace RentaZo.GoogleAdvancedMT
{
    using Google.Api.Gax.Grpc;
    using Google.Cloud.Translate.V3;
    using RentaZo.Addins.Common.DataStructures;
    using RentaZo.Addins.Common.Utils;
    using RentaZo.MTInterfaces;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Net;

    /// <summary>
    /// Confidence is set to 0 on every path of this session, so a result carries only the
    /// translation and, on failure, an exception.
    /// </summary>
    internal class GoogleAdvancedMTSession : ISession
    {
        /// <summary>
        /// Full language names as received; these are passed to the whitespace normalizer, while
        /// requests use the two-letter codes below.
        /// </summary>
        private string srcLangName;
        private string trgLangName;

        private GoogleAdvancedMTOptions options;

        /// <summary>
        /// Shared across all sessions and keyed by target language name, a hyphen and the
        /// credential's project id, so a later session with the same key reuses the client created
        /// first for that key.
        /// </summary>
        private static Dictionary<string, TranslationServiceClient> translationClients = new Dictionary<string, TranslationServiceClient>();
        private TranslationServiceClient currentTranslationClient;
        private static Regex reU = new Regex(@"\\u[0-9a-f][0-9a-f][0-9a-f][0-9a-f]");
        private static Regex reX = new Regex(@"&#\d+;");
        /// <summary>
        /// Two-letter codes used as the request languages and for matching models and glossaries.
        /// </summary>
        private string sourceLanguage2LetterCode;
        private string targetLanguage2LetterCode;


        /// <summary>
        /// The constructor of class GoogleAdvancedMTSession
        /// </summary>
        public GoogleAdvancedMTSession(string srcLangName, string trgLangName, GoogleAdvancedMTOptions options)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;

            this.options = options;
            // Derived once here; every request and every model and glossary lookup in this session
            // uses these codes.
            sourceLanguage2LetterCode = Get2LetterLanguageCode(srcLangName);
            targetLanguage2LetterCode = Get2LetterLanguageCode(trgLangName);

            // The credential object is serialized back to JSON text because the client helper
            // takes the credential as a string.
            string credentialString = JsonConvert.SerializeObject(options.SecureSettings.Credential);
            string cert = string.Empty;

            // The lock makes the check-then-add on the shared dictionary atomic when sessions are
            // built on several threads. Without it, two sessions could both miss the key, and the
            // second Add would throw on the duplicate key.
            lock (translationClients)
            {
                if (translationClients.ContainsKey(trgLangName + "-" + options.SecureSettings.Credential.Project_id))
                {
                    this.currentTranslationClient = translationClients[trgLangName + "-" + options.SecureSettings.Credential.Project_id];
                }
                else
                {
                    // The certificate is stored as base64 and decoded to UTF-8 text; when it is
                    // null, cert keeps its initial value.
                    if (options.SecureSettings.Certificate != null)
                    { 
                        cert = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(options.SecureSettings.Certificate));
                    }

                    this.currentTranslationClient = GoogleAdvancedAuthenticationHelper.GenerateTranslationClient(credentialString, cert);

                    translationClients.Add(trgLangName + "-" + options.SecureSettings.Credential.Project_id, currentTranslationClient);
                }
            }
        }

        /// <summary>
        /// Enables debug logging when the environment variable asks for it
        /// </summary>
        static GoogleAdvancedMTSession()
        {
            // Failures are caught and written to the Windows event log so that a logging setup
            // error cannot escape the type initializer, which would make the class unusable.
            try
            {
                string loggingSetting = Environment.GetEnvironmentVariable("google_advanced_plugin_logging");
                if (loggingSetting == null)
                {
                    return;
                }

                // The value is lower-cased first, so "1", "true" and "TRUE" all enable debug
                // logging; any other value leaves it off.
                loggingSetting = loggingSetting.ToLower();
                if (loggingSetting.Equals("1") || loggingSetting.Equals("true"))
                {
                    LogFileSystem logFileSystem = new LogFileSystem();
                    Logger.isDebugEnabled = true;
                    Logger.Init(logFileSystem.GetLogFilePath());
                }
            }
            catch (Exception ex)
            {
                Logger.TryLogToWindowsEventLog(String.Format("GoogleAdvancedMTSession exception: {0}", ex));
            }
        }

        /// <summary>
        /// Converts a language code to its two-letter ISO code
        /// </summary>
        /// <param name="languageCode">The language code</param>
        /// <returns></returns>
        private string Get2LetterLanguageCode(string languageCode)
        {
            // These two three-letter codes are mapped to "sr" directly; all other codes go through
            // the two LanguageHelper calls.
            if (languageCode.Equals("scr") || languageCode.Equals("scc"))
            {
                return "sr";
            }

            return Addins.Common.Utils.LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(Addins.Common.Utils.LanguageHelper.GetMainLangCodeOrFullCodeForChinese(languageCode));
        }

        /// <summary>
        /// Clean up unmanaged resources
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Log request data sent to translation service
        /// </summary>
        /// <param name="selectedGlossary">Selected glossary</param>
        /// <param name="textGlossaryConfig">Request objects we want tp verify</param>
        private void LogTranslateRequestData(GoogleCloudGlossary selectedGlossary, TranslateTextGlossaryConfig textGlossaryConfig)
        {
            try
            {
                // Returns before building the message when debug logging is off; the catch keeps a
                // logging failure from affecting the translation call.
                if (!Logger.isDebugEnabled)
                {
                    return;
                }

                string selectedGlossaryId = selectedGlossary != null ? selectedGlossary.Id : "null";
                string selectedGlossaryCodes = (selectedGlossary == null || selectedGlossary.LanguageCodeList == null) ? "null"
                                                : String.Join(", ", selectedGlossary.LanguageCodeList);
                // Codes and the glossary's source and target are added only when a glossary is
                // selected, so a null glossary logs just "null" as the id.
                string selectedGlossarySrcTrg = selectedGlossary != null ? ", codes: " + selectedGlossaryCodes + 
                                            ", glossary.source: " + selectedGlossary.SourceLanguage +
                                            ", glossary.target: " + selectedGlossary.TargetLanguage : "";

                string logMessage = "PRE-CALL: glossary id is: " + selectedGlossaryId + selectedGlossarySrcTrg;
                logMessage += Environment.NewLine + "documentSourceLanguage: " + sourceLanguage2LetterCode + ", documentTargetLanguage: " + targetLanguage2LetterCode;
                logMessage += String.Format(", glossaryConfig exists: {0}", textGlossaryConfig != null);
                

                Logger.Write(logMessage);
            }
            catch (Exception ex)
            {
                Logger.TryLogToWindowsEventLog(String.Format("GoogleAdvancedMTSession.LogTranslateRequestData exception: {0}", ex));
            }
       
        }

        /// <summary>
        /// Log response data sent back from translation service
        /// </summary>
        /// <param name="glossaryConfig">Glossary configuration used in call</param>
        /// <param name="textResponse">Response object with translation</param>
        private void LogTranslateTextResponse(TranslateTextGlossaryConfig glossaryConfig, TranslateTextResponse textResponse)
        {
            try
            {
                // As in the request log, nothing is built when debug logging is off, and
                // exceptions go to the event log instead of the caller.
                if (!Logger.isDebugEnabled)
                {
                    return;
                }

                string glossaryConfigExists = (glossaryConfig != null) ? "exists" : "is null";
                // Counts are written for both lists, although CallTranslate reads only one of them
                // depending on whether a glossary config was sent.
                string glossaryTranslationsCount = (textResponse.GlossaryTranslations == null) ? "null" : String.Format("{0}", textResponse.GlossaryTranslations.Count);
                string translationsCount = (textResponse.Translations == null) ? "null" : String.Format("{0}", textResponse.Translations.Count);
                string logMessage = "POST-CALL: glossaryConfig " + glossaryConfigExists + 
                                    ", GlossaryTranslations: " + glossaryTranslationsCount +
                                    ", Translations: " + translationsCount;
                Logger.Write(logMessage);
            }
            catch (Exception ex)
            {
                Logger.TryLogToWindowsEventLog(String.Format("GoogleAdvancedMTSession.LogTranslateTextResponse exception: {0}", ex));
            }
        }

        /// <summary>
        /// Translates a segment.
        ///
        /// The (<paramref name="tmSource"/>, <paramref name="tmTarget"/>) pair may be helpful when producing the translation,
        /// because it may be a fuzzy TM hit for <paramref name="segm"/>.
        /// </summary>
        /// <param name="segm">The segment that needs to be translated.</param>
        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            TranslationResult ret = new TranslationResult();

            // Whitespace-only segments are not sent; the result is a copy of the source, tags
            // included, made by CreateSegment.
            if (String.IsNullOrEmpty(segm.PlainText.Trim()))
            {
                ret.Translation = CreateSegment(segm, ret);
                ret.Confidence = 0;

                return ret;
            }

            if (options.GeneralSettings.ExclusionRegex != null)
            {
                Match match = options.GeneralSettings.ExclusionRegex.Match(segm.PlainText, 0, segm.PlainText.Length);
                // Only a match covering the whole plain text excludes the segment. With the
                // pattern \d+, "123" matches at 0 with length 3 and is skipped, while "123 abc"
                // gives a length-3 match against length 7 and is still translated.
                if (match.Success && match.Index == 0 && match.Length == segm.PlainText.Length)
                {
                    ret.Translation = CreateSegment(segm, ret);
                    ret.Confidence = 0;

                    return ret;
                }
            }

            string tranletabledText = GetTranslatableStringFromSegment(segm, options.GeneralSettings.FormattingAndTagUsage, options.GeneralSettings.RequestFromatting);
            // OnlyText sends text/plain; every other option sends text/html, which also covers the
            // XML request format.
            string contentType = options.GeneralSettings.FormattingAndTagUsage == GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.OnlyText ? "text/plain" : "text/html";

            // The first selected model whose languages equal the session's codes is used; null
            // means the general model is called instead.
            GoogleCloudModel currentModel = options.GeneralSettings.SelectedModelsList.FirstOrDefault(m => m.SourceLanguage.Equals(sourceLanguage2LetterCode) && m.TargetLanguage.Equals(targetLanguage2LetterCode));
    
            TranslateTextGlossaryConfig currentGlossaryConfig = null;

            if (options.GeneralSettings.SelectedGlossary != null)
            {
                //We have to check if the language codes in the document language pair (source: sourceLanguage2LetterCode, target: targetLanguage2LetterCode)
                //are also present in the glossary, if yes, we have to use the glossary (currentGlossaryConfig != null)

                if (options.GeneralSettings.SelectedGlossary.IsUnidirectional)
                {
                    // A unidirectional glossary must match source and target exactly; the reverse
                    // direction does not qualify.
                    if(options.GeneralSettings.SelectedGlossary.SourceLanguage.Equals(sourceLanguage2LetterCode)
                        && options.GeneralSettings.SelectedGlossary.TargetLanguage.Equals(targetLanguage2LetterCode))
                    {
                        currentGlossaryConfig = new TranslateTextGlossaryConfig()
                        {
                            Glossary = options.GeneralSettings.SelectedGlossary.Name
                        };
                    }
                }
                else
                {
                    // A multi-language glossary qualifies in either direction as long as both
                    // codes appear in its list.
                    if (options.GeneralSettings.SelectedGlossary.LanguageCodeList.Contains(sourceLanguage2LetterCode)
                        && options.GeneralSettings.SelectedGlossary.LanguageCodeList.Contains(targetLanguage2LetterCode))
                    {
                        currentGlossaryConfig = new TranslateTextGlossaryConfig()
                        {
                            Glossary = options.GeneralSettings.SelectedGlossary.Name
                        };
                    }
                }       
            }

            // Logged before the call, so the glossary decision is recorded even when the request
            // then fails.
            LogTranslateRequestData(options.GeneralSettings.SelectedGlossary, currentGlossaryConfig);

            try
            {
                // A non-empty SelectedRegion overrides the RegionID mapping; if the mapping lookup
                // throws, the catch below turns the exception into an error result.
                string locationId = options.GeneralSettings.SelectedRegion != string.Empty ? options.GeneralSettings.SelectedRegion : RegionMapper.LocationIdByRegion[options.GeneralSettings.RegionID];
                string unicodeTranslation = TranslateString(tranletabledText, contentType, currentModel, currentGlossaryConfig, locationId);
                // A null reply yields an empty segment rather than a copy of the source.
                if (unicodeTranslation == null)
                {
                    ret.Confidence = 0;
                    ret.Translation = Segment.Empty;
                    return ret;
                }

                // The comparison ignores leading and trailing whitespace. When the reply equals
                // what was sent, the text is rebuilt from the source characters instead of parsing
                // the reply. Structural tags stay in place, but inline tags are dropped from their
                // positions.
                if (tranletabledText.Trim() == unicodeTranslation.Trim())
                {
                    SegmentBuilder builder = new SegmentBuilder();
                    // Translation is equal to the original segment.
                    for (int i = 0; i < segm.Length; i++)
                    {
                        if (segm[i].IsStructuralTag)
                        {
                            builder.AppendStructuralTag();
                        }
                        else if (!segm[i].IsInlineTag)
                        {
                            builder.AppendFormattedChar(segm[i]);
                        }
                    }

                    // Re-apply inline tags if requested
                    if (options.GeneralSettings.InsertRequiredTags)
                    {
                        // Inline tags are then appended after the text in source order, not at
                        // their original positions.
                        for (int i = 0; i < segm.Length; i++)
                        {
                            if (segm[i].IsInlineTag)
                            {
                                builder.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                            }
                        }
                    }

                    ret.Translation = builder.ToSegment();
                    ret.Confidence = 0.0;
                    return ret;
                }

                // Guards against an undefined numeric option value by falling back to OnlyText;
                // contentType above was chosen from the raw value.
                GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption formattingAndTagUsage = Enum.IsDefined(typeof(GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption), options.GeneralSettings.FormattingAndTagUsage) ? (GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption)options.GeneralSettings.FormattingAndTagUsage : GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.OnlyText;

                // With tags in the request, the converter maps tag markup back to the source
                // inline tags in segm.ITags. The result is returned without going through the
                // required-tag step below.
                if (formattingAndTagUsage == GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.BothFormattingAndTag)
                {
                    Segment translatedSegment;
                    switch (options.GeneralSettings.RequestFromatting)
                    {
                        case GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.HTML:
                            translatedSegment = SegmentHtmlConverter.ConvertHtml2Segment(unicodeTranslation.Trim(), segm.ITags);
                            break;
                        case GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.XML:
                            translatedSegment = SegmentXMLConverter.ConvertXML2Segment(unicodeTranslation.Trim(), segm.ITags);
                            break;
                        default:
                            // Any other request format throws here, and the catch at the end turns
                            // it into an error result with a copy of the source.
                            throw new ArgumentOutOfRangeException("The request formatting option must be HTML or XML");
                    }
                    ret.Translation = TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(segm, translatedSegment, srcLangName, trgLangName);
                    ret.Confidence = 0;

                    return ret;
                }

                // Handle complex hits.
                SegmentBuilder sb = new SegmentBuilder();
                // Formatting only: the markup carries character formatting but no tags, so tags
                // can come only from the required-tag step below.
                if (formattingAndTagUsage == GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.OnlyFormatting)
                {
                    Segment translatedSegment;
                    switch (options.GeneralSettings.RequestFromatting)
                    {
                        case GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.HTML:
                            translatedSegment = SegmentHtmlConverter.ConvertHtml2Segment(unicodeTranslation.Trim(), segm.ITags);
                            break;
                        case GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.XML:
                            translatedSegment = SegmentXMLConverter.ConvertXML2Segment(unicodeTranslation.Trim(), segm.ITags);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("The request formatting option must be HTML or XML");
                    }

                    sb.AppendSegment(TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(segm, translatedSegment, srcLangName, trgLangName));
                }
                else
                {
                    bool bold, itallic, underline;

                    // For plain text, one formatting is applied to the whole translation; an
                    // attribute is set only if every non-marker source character has it.
                    DetermineEntireSegmentFormatings(segm, out bold, out itallic, out underline);

                    for (int i = 0; i < unicodeTranslation.Length; i++)
                    {
                        sb.AppendChar(unicodeTranslation[i], bold, itallic, underline, false, false);
                    }
                }

                // Append required tags.
                if (options.GeneralSettings.InsertRequiredTags)
                {
                    // Required tags, structural and inline alike, go after the translated text in
                    // source order.
                    for (int i = 0; i < segm.Length; i++)
                    {
                        if (segm[i].IsStructuralTag)
                        {
                            sb.AppendStructuralTag();
                        }
                        else if (segm[i].IsInlineTag)
                        {
                            sb.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                        }
                    }
                }

                sb.TrimWhitespace();

                Segment translationSegment = sb.ToSegment();

                ret.Translation = translationSegment;
                ret.Confidence = 0;

                return ret;
            }
            catch (Exception ex)
            {
                // Any failure in the request or conversion returns a copy of the source with the
                // exception message used as both MTException arguments, so callers get a result
                // instead of an exception.
                ret.Translation = CreateSegment(segm, ret);
                ret.Exception = new MTException(ex.Message, ex.Message);
                ret.Confidence = 0;
                return ret;
            }
        }

        /// <summary>
        /// Each segment is translated on the thread pool and stored at its own index, so results
        /// keep input order. tmSources and tmTargets are indexed like segs and must be at least as
        /// long. The lock on the shared client serializes the actual requests.
        /// </summary>
        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            TranslationResult[] rets = new TranslationResult[segs.Length];

            Parallel.For(0, segs.Length, i =>
            {
                rets[i] = TranslateCorrectSegment(segs[i], tmSources[i], tmTargets[i]);
            });

            return rets;
        }

        /// <summary>
        /// Copies the source in order: structural tags, inline tags with their formatting, and
        /// formatted characters, then trims whitespace.
        /// </summary>
        private static Segment CreateSegment(Segment segm, TranslationResult ret)
        {
            SegmentBuilder builder = new SegmentBuilder();

            for (int i = 0; i < segm.Length; i++)
            {
                if (segm[i].IsStructuralTag)
                {
                    builder.AppendStructuralTag();
                }
                else if (segm[i].IsInlineTag)
                {
                    builder.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                }
                else
                {
                    builder.AppendFormattedChar(segm[i]);
                }
            }

            builder.TrimWhitespace();

            return builder.ToSegment();
        }

        /// <summary>
        /// OnlyText sends the plain text with spaces where tags were. Other options convert the
        /// segment to HTML or XML, and tag markup is included only for BothFormattingAndTag. The
        /// caller invokes this before its try block, so the exception for an unsupported request
        /// format propagates out of TranslateCorrectSegment.
        /// </summary>
        private static string GetTranslatableStringFromSegment(Segment segment, GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption formattingAndTagUsage, GoogleAdvancedMTOptionsGeneral.RequestFormattingOption requestFormatting)
        {
            if (formattingAndTagUsage == GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.OnlyText)
            {
                return segment.PlainTextWithSpacesForTags;
            }
            switch (requestFormatting)
            {
                case GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.HTML:
                    return SegmentHtmlConverter.ConvertSegment2Html(segment, formattingAndTagUsage == GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.BothFormattingAndTag, keepBrInFormat: false);
                case GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.XML:
                    return SegmentXMLConverter.ConvertSegment2Xml(segment, formattingAndTagUsage == GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.BothFormattingAndTag, closeWhitespaceElements: true);
                default:
                    throw new ArgumentOutOfRangeException("The request formatting option must be HTML or XML");
            }
        }

        /// <summary>
        /// Makes up to five attempts. Before attempt n (n from 2 to 5) it sleeps through
        /// ExponentialBackoff(n - 1), about 16, 32, 64 and 128 seconds plus jitter, so a segment
        /// that stays rate-limited waits roughly four minutes. Non-retryable errors are rethrown at
        /// once.
        /// </summary>
        private string TranslateString(string translatebleText, string formatting, GoogleCloudModel currentModel, TranslateTextGlossaryConfig currentGlossaryConfig, string locationId)
        {
            int numberOfRequestsTriedSoFar = 0;
            int numberOfRetries = 5; // Number of times you want to retry a call when you see an error. 

            // If the fifth attempt also fails with a retryable error, the counter reaches 5, the
            // loop ends, and the generic exception after it is thrown in place of the original
            // one.
            while (numberOfRequestsTriedSoFar < numberOfRetries)
            {
                if (numberOfRequestsTriedSoFar > 0)
                {
                    ExponentialBackoff(numberOfRequestsTriedSoFar);
                }

                try
                {
                    // A matched custom model sends its path as Model; without one, the request
                    // leaves Model unset.
                    string translation =  (currentModel == null) ? TranslateWithGeneralModels(translatebleText, formatting, currentGlossaryConfig, locationId)
                                    : TranslateWithCustomModels(currentModel.Name, currentGlossaryConfig, translatebleText, formatting, locationId);
                    return translation;
                }
                catch (Exception exception)
                {
                    if (IsRetryableError(exception) && numberOfRequestsTriedSoFar < numberOfRetries)
                    {
                        numberOfRequestsTriedSoFar++;
                    }

                    else
                    {
                        // This was the last try. Propagate the exception further
                        throw;
                    }
                }
            }
            throw new Exception("Execution should not come here");
        }

        /// <summary>
        /// Sleeps for a prolonged period of time which is a function of the retryCounter.
        /// The method tries to simulate a better approach at throttling the requests
        /// in regards to the Google Cloud Service based on the number of previous tries made.
        /// Reference: https://cloud.google.com/storage/docs/exponential-backoff
        /// </summary>
        /// <param name="numberOfRequestsTriedSoFar">How many retry attempts that were made precedingly.</param>
        private void ExponentialBackoff(int numberOfRequestsTriedSoFar)
        {
            // Adding 3 makes the first retry wait 2^4 = 16000 ms and the fourth wait 2^7 = 128000
            // ms, each plus 0 to 999 ms of random jitter.
            int retryCounter = numberOfRequestsTriedSoFar + 3;

            var sleepIntervalMilliSeconds = (int)Math.Pow(2, retryCounter) * 1000;
            Random random = new Random();
            var jitterMillisSeconds = random.Next(1000);

            // Blocks the calling thread, which in the batch path is a thread-pool worker.
            System.Threading.Thread.Sleep(sleepIntervalMilliSeconds + jitterMillisSeconds);
        }

        /// <summary>
        /// Checks if a given exception is retryable
        /// </summary>
        /// <param name="exception">The exception received by the failed request</param>
        /// <returns></returns>
        private bool IsRetryableError(Exception exception)
        {
            // Only a WebException with an HTTP 403 response whose body contains the exact text
            // "reason": "userRateLimitExceeded", with one space after the colon, counts as
            // retryable.
            if (!(exception is WebException webException))
            {
                return false;
            }

            if (!(webException.Response is HttpWebResponse webResponse) || webResponse.StatusCode != HttpStatusCode.Forbidden)
            {
                return false;
            }

            // Determine if the request is rate-limited
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
            {
                string responseJson = reader.ReadToEnd();
                return responseJson.Contains("\"reason\": \"userRateLimitExceeded\"");
            }
        }

        /// <summary>
        /// Builds the same request as the general path, plus Model set to the custom model path;
        /// both requests are parented at the credential's project and the chosen location.
        /// </summary>
        private string TranslateWithCustomModels(string modelPath, TranslateTextGlossaryConfig glossaryConfig, string content, string contentType, string locationID)
        {
            TranslateTextRequest request = new TranslateTextRequest()
            {
                Contents = { content },
                TargetLanguageCode = targetLanguage2LetterCode,                
                ParentAsLocationName = new Google.Api.Gax.ResourceNames.LocationName(options.SecureSettings.Credential.Project_id, locationID),
                Model = modelPath,
                SourceLanguageCode = sourceLanguage2LetterCode,
                MimeType = contentType,
                GlossaryConfig = glossaryConfig
            };

            string response = CallTranslate(request, glossaryConfig);
            return response;
        }


        private string TranslateWithGeneralModels(string content, string contentType, TranslateTextGlossaryConfig glossaryConfig, string locationId)
        {
            TranslateTextRequest request = new TranslateTextRequest()
            {
                Contents = { content },
                TargetLanguageCode = targetLanguage2LetterCode,
                ParentAsLocationName = new Google.Api.Gax.ResourceNames.LocationName(options.SecureSettings.Credential.Project_id, locationId),
                SourceLanguageCode = sourceLanguage2LetterCode,
                MimeType = contentType,
                GlossaryConfig = glossaryConfig
            };

            string response = CallTranslate(request, glossaryConfig);
            return response;
        }

        /// <summary>
        /// Performs the translation call to the translation service with the 
        /// request objects received
        /// </summary>
        /// <param name="request">Request object for translation</param>
        /// <param name="glossaryConfig">Configuration used for glossaries</param>
        /// <returns>Translated text</returns>
        private string CallTranslate(TranslateTextRequest request, TranslateTextGlossaryConfig glossaryConfig)
        {
            TranslateTextResponse response;

            // The lock on the shared client serializes every request through it, both across
            // sessions that reuse it from the cache and across batch threads.
            lock (currentTranslationClient)
            {
                response = currentTranslationClient.TranslateText(request);
            }

            StringBuilder translations = new StringBuilder();

            // With a glossary config, the glossary-applied translations are read; otherwise the
            // plain ones are read. All returned translations are concatenated, although each
            // request sends one content string.
            var textTranslations = (glossaryConfig != null) ? response.GlossaryTranslations : response.Translations;
            LogTranslateTextResponse(glossaryConfig, response);

            foreach (Translation translation in textTranslations)
            {
                translations.Append(translation.TranslatedText);
            }
            
            // Escapes left in the reply are decoded before the caller compares or converts it.
            return ReplaceRegexMatchesOnTranslation(translations.ToString());

        }

        private string ReplaceRegexMatchesOnTranslation(string translation)
        {
            MatchCollection matches = reU.Matches(translation);
            foreach (Match match in matches)
            {
                char unicodeChar = (char)int.Parse(match.Value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                translation = translation.Replace(match.Value, unicodeChar.ToString());
            }
            matches = reX.Matches(translation);
            foreach (Match match in matches)
            {
                // A decimal entity such as "&#65;" loses its "&#" and ";" to give "65", which
                // becomes 'A'. Values above 65535 do not fit in one char when cast.
                string unicodeChar = match.Value.Substring(2, match.Value.Length - 3);
                char value = (char)int.Parse(unicodeChar);
                translation = translation.Replace(match.Value, value.ToString());
            }
            // Finally, each backslash-quote pair becomes a plain quote.
            translation = translation.Replace("\\\"", "\"");
            return translation;
        }

        /// <summary>
        /// All three flags stay false for an empty segment or one made only of markers.
        /// </summary>
        private static void DetermineEntireSegmentFormatings(Segment seg, out bool bold, out bool italic, out bool underline)
        {
            bold = italic = underline = false;

            if (seg.Length == 0)
            {
                return;
            }

            // Search for the first non-marker char in the segment
            int firstNonMarker = -1;

            for (int i = 0; i < seg.Length; i++)
            {
                if (!seg[i].IsMarker)
                {
                    firstNonMarker = i;
                    break;
                }
            }

            if (firstNonMarker == -1)
            {
                return;
            }

            // We can hope that all chars are bold etc after this
            bold = italic = underline = true;

            // lets check, shall we?
            for (int i = firstNonMarker; i < seg.Length; i++)
            {
                // Each non-marker character can only clear a flag. For "ab" with both characters
                // bold and only b italic, bold stays true and italic ends false.
                if (!seg[i].IsMarker)
                {
                    bold &= seg[i].IsFmtBold;
                    italic &= seg[i].IsFmtItalic;
                    underline &= seg[i].IsFmtUnderline;
                }
            }
        }

    }
}
