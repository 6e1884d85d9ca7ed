/*
 * Translates segments through the Google Translate v2 REST endpoint and rebuilds the results as
 * Segment objects with formatting and tags. A segment becomes plain text, HTML or XML and is sent
 * as a form-encoded POST built by createRequest. Rate-limit 403 responses are retried with growing
 * waits, and the translatedText value is cut out of the JSON with a regex and unescaped.
 * TranslateCorrectSegment maps that text back into a segment according to the formatting option,
 * and the array overload runs up to five segments in parallel. In a non-interactive environment
 * each request runs on a pool thread through BackgroundTranslateRequest, so a timeout can abandon
 * it.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Net;

using RentaZo.MTInterfaces;
using RentaZo.Common;
using RentaZo.Common.Diagnostics;
using RentaZo.Addins.Common;
using RentaZo.Addins.Common.DataStructures;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using SegmentBuilder = RentaZo.Addins.Common.DataStructures.SegmentBuilder;
using RentaZo.Addins.Common.Utils;
using Bridarix.Utils;
using HttpUtility = RentaZo.Addins.Common.Utils.HttpUtility;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RentaZo.GoogleMT
{
	/// <summary>
	/// Summary description for GoogleTranslateSession.
	/// </summary>
	internal class GoogleMTSession : ISession
	{
        /// <summary>
        /// Batch translation compares exception messages with these two texts to decide which
        /// failures end the whole batch instead of being stored for one segment.
        /// </summary>
        public const string TimeoutExceptionText = "Google MT timeout";
        public const string MTBlockedByGoogleEmptyResultExceptionText = "Google MT blocking: empty result";

		/// <summary>
		/// The language names are passed unchanged as the source and target codes of the request.
		/// </summary>
		private string srcLangName;
		private string trgLangName;
		private GoogleMTOptions options;

        /// <summary>
        /// These are recomputed from the two-letter names on each access, and only the whitespace
        /// normalization after conversion uses them.
        /// </summary>
        private string srcLang3LetterCode => LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(srcLangName);
        private string trgLang3LetterCode => LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(trgLangName);
        /// <summary>
        /// The constructor replaces this initial instance with the helper it is given.
        /// </summary>
        private GoogleMTLocalizationHelper localizationHelper = new GoogleMTLocalizationHelper();

        /// <summary>
        /// Carries the three request arguments for the background worker.
        /// </summary>
        private class TranslateStringParam
        {
            public string Text;
            public string SourceLangCode;
            public string TargetLangCode;

            public TranslateStringParam(string text, string sourceLangCode, string targetLangCode)
            {
                Text = text;
                SourceLangCode = sourceLangCode;
                TargetLangCode = targetLangCode;
            }
        }

        ////The new Google MT v2 API  ---------------------------------------------------------------------------------------->
        ////https://cloud.google.com/translate/docs/translating-text


        //POST https://translation.googleapis.com/language/translate/v2

        //POST /language/translate/v2 HTTP/1.1
        //Host: translation.googleapis.com


        //X-HTTP-Method-Override: GET
        //Content-Type: application/x-www-form-urlencoded; charset=utf-8
        //Content-Length: 439
        //Authorization: Bearer YOUR_ACCESS_TOKEN

        //key=YOUR_API_KEY&source=en&target=de&q=Hello%20world&q=My%20name%20is

        //Their response:
        //  1st (only text): { "data": { "translations": [ { "translatedText": "Hallo Welt" } ] } }
        //  2nd (text with html tags => format=html):
        //                          {
        //                              "data":
        //                                  {
        //                                      "translations":
        //                                          [
        //                                              { //translatedText is encoded in unicode, Hungarian
        //                                                  "translatedText": "Szia, &lt;b&gt;vil\u00e1g! dhghfdh &lt;/b&gt;............."
        //                                              }
        //                                          ]
        //                                  }
        //                          }
        private const string GoogleMTBaseURI_v2 = "https://translation.googleapis.com/language/translate/v2";
        /// <summary>
        /// Form field names that createRequest joins with &amp; into the POST body, in the order
        /// key, source, target, format, q.
        /// </summary>
        private const string GoogleMTKey_v2 = "key=";
        private const string GoogleMTSourceLang_v2 = "source=";
        private const string GoogleMTTargetLang_v2 = "target=";
        private const string GoogleFormat_v2 = "format=";

        private const string GoogleMTText_v2 = "q=";


        /// <summary>
        /// The success pattern needs exactly one space after the colon. Because .* is greedy and
        /// does not cross line breaks, a match runs to the last double quote on the same line.
        /// </summary>
        private static string prefix_v2 = @"""translatedText"": """;
        private static string postfix_v2 = @"""";
        private static Regex reSuccess_v2 = new Regex(prefix_v2 + ".*" + postfix_v2);

        private static Regex reU = new Regex(@"\\u[0-9a-f][0-9a-f][0-9a-f][0-9a-f]");
        private static Regex reX = new Regex(@"&#\d+;");

        //<---------------------------------------------------------------------------------------------------------------------


        private bool useTimeoutOnServer = true;

		/// <summary>
		/// Only stores the settings; no request is made until a translation method is called.
		/// </summary>
		public GoogleMTSession(string srcLangName, string trgLangName, GoogleMTLocalizationHelper localizationHelper, GoogleMTOptions options)
		{
			this.srcLangName = srcLangName;
			this.trgLangName = trgLangName;
            this.localizationHelper = localizationHelper;
            this.options = options;
		}

		/// <summary>
		/// Fetches the raw JSON, extracts the translatedText value and then undoes three kinds of
		/// escaping in order. If no value is found, the result is an empty string and the loops
		/// below leave it unchanged.
		/// </summary>
		private string TranslateString(string text, string sourceLangCode, string targetLangCode)
		{
            string response = useTranslationService(text, sourceLangCode, targetLangCode);
            string result = interpretResponseContent(response);

            // If response contains some signs in the \u0000 format => replace them to normal chars
            MatchCollection mc = reU.Matches(result);
            foreach (Match m in mc)
            {
                char ch = (char)Int32.Parse(m.Value.Substring(2), System.Globalization.NumberStyles.HexNumber);
                result = result.Replace(m.Value, ch.ToString());
            }

            // If response contains some signs in the &#0000 format => replace them to normal chars
            mc = reX.Matches(result);
            foreach (Match m in mc)
            {
                //example: &#171;
                string hexCodeStr = m.Value.Substring(2, m.Value.Length - 3);
                // The digits between &# and ; are parsed as a decimal number, so &#171; gives code
                // 171.
                char ch = (char)Int32.Parse(hexCodeStr);
                result = result.Replace(m.Value, ch.ToString());
            }

            // Revoke escape chars in string
            result = result.Replace("\\\"", "\"");
            return result;
        }

        /// <summary>
        /// Sends the request up to five times and returns the whole response body read as UTF-8.
        /// Only errors that isRetryableError accepts lead to another attempt; any other error is
        /// logged and turned into an MTException by wrapAndRethrowException.
        /// </summary>
        private string useTranslationService(string text, string sourceLangCode, string targetLangCode)
        {
            int numberOfRequests = 0;
            
            // Try request
            while (numberOfRequests < 5)
            {
                if (numberOfRequests > 0)
                {
                    // Every attempt except the first waits first: about 16, 32, 64 and 128 seconds
                    // before attempts two to five.
                    exponentialBackoff(numberOfRequests);
                }
                // A new request is built for each attempt because createRequest has already
                // written the body and an HttpWebRequest can be sent only once.
                HttpWebRequest req = createRequest(text, sourceLangCode, targetLangCode);
                HttpWebResponse resp = null;

                try
                {
                    resp = (HttpWebResponse)req.GetResponse();
                    Log.WriteVerbose(Bridarix.Utils.Net.Proxy.ProxyHelper.GetLogForWebRequest(req));
                    Stream stream = resp.GetResponseStream();
                    StreamReader respReader = new StreamReader(stream, Encoding.UTF8);
                    string response = respReader.ReadToEnd();
                    return response;
                }
                catch (Exception e)
                {
                    Log.WriteError("An exception occurred during translation", e);

                    // numberOfRequests is always below 5 inside the loop, so every retryable
                    // failure counts up; after the fifth retryable failure the loop condition
                    // fails and the final throw below is reached.
                    if (isRetryableError(e) && (numberOfRequests < 5))
                    {
                        numberOfRequests++;
                    }
                    else
                    {
                        wrapAndRethrowException(req, e);
                        throw;
                    }
                }
                finally
                {
                    // The body has already been read into a string before return, so closing here
                    // only releases the response and its connection.
                    if (resp != null)
                    {
                        resp.Close();
                    }
                }
            }

            throw new Exception(@"Execution should not come here");
        }

        /// <summary>
        /// Please read:
        /// ERROR CODES AND TROUBLESHOOTING
        /// https://cloud.google.com/translate/v2/using_rest#troubleshooting
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        private bool isRetryableError(Exception exception)
        {
            // Only a WebException carrying an HTTP 403 response whose body reports
            // userRateLimitExceeded counts as retryable; timeouts, connection failures and other
            // status codes are not retried.
            WebException webException = exception as WebException;
            if (webException == null)
            {
                return false;
            }

            HttpWebResponse httpResponse = webException.Response as HttpWebResponse;
            if (httpResponse == null || httpResponse.StatusCode != HttpStatusCode.Forbidden)
            {
                return false;
            }

            /* Example: First response when the translation service couldn't handle the request:
             * 
             * HTTP/1.1 403 Forbidden
             * Content-Type: application/json; charset=UTF-8
             * Content-Encoding: br
             * Date: Tue, 18 Dec 2018 09:51:40 GMT
             * Server: ESF
             * Cache-Control: private
             * Vary: Origin
             * Vary: X-Origin
             * Vary: Referer
             * Content-Length: 356
             * X-XSS-Protection: 0
             * X-Frame-Options: SAMEORIGIN
             * X-Content-Type-Options: nosniff
             * Alt-Svc: quic=":443"; ma=2592000; v="46,44,43,39"
             * 
             * {
             *   "error": {
             *     "errors": [
             *       {
             *         "domain": "usageLimits",
             *         "reason": "userRateLimitExceeded",
             *         "message": "Rate Limit Exceeded"
             *       }
             *     ],
             *     "code": 403,
             *     "message": "Rate Limit Exceeded"
             *   }
             * }
             * 
             * */

            using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
            {
                string responseContent = reader.ReadToEnd();
                // A plain substring test, so it depends on the exact spacing shown in the example
                // body above.
                return responseContent.Contains(@"""reason"": ""userRateLimitExceeded""");
            }
        }

        /// <summary>
        /// Never returns normally. A WebException is logged with request details and yields a
        /// message with its text in the user's language and in English; any other exception yields
        /// the generic network error message.
        /// </summary>
        private void wrapAndRethrowException(WebRequest request, Exception exception)
        {
            WebException webException = exception as WebException;
            if (webException != null)
            {
                Log.WriteError(Bridarix.Utils.Net.Proxy.ProxyHelper.GetLogForWebRequestError(request, webException));
                throw new MTException(
                    localizationHelper.GetString("GoogleMT.NetworkErrorDetails", new string[] { webException.Message }),
                    localizationHelper.GetString("GoogleMT.NetworkErrorDetails", new string[] { webException.Message }, RentaZoResourceManager.EnglishCulture),
                    null
                );
            }

            throw new MTException(
                localizationHelper.GetString("GoogleMT.NetworkError"),
                localizationHelper.GetString("GoogleMT.NetworkError", null, RentaZoResourceManager.EnglishCulture),
                null
            );
        }


        /// <summary>
        /// Please read:
        /// Backoff retry with exponential waiting time:
        /// https://developers.google.com/analytics/devguides/reporting/core/v3/errors#multipleTriesRetry
        /// 
        /// Backoff retry with exponential waiting time - Java example 
        /// https://developers.google.com/analytics/devguides/reporting/core/v3/samples#javaExample
        /// </summary>
        /// <param name="numberOfRequestsTriedSoFar"></param>
        /// <returns></returns>
        private void exponentialBackoff(int numberOfRequestsTriedSoFar)
        {
            // For numberOfRequestsTriedSoFar 1 this gives 2^4 = 16 seconds and for 4 it gives 2^7
            // = 128 seconds, plus up to 999 ms of random jitter. The calling thread is blocked for
            // the whole wait.
            int seconds = numberOfRequestsTriedSoFar + 3;
            int backOffTime = (int)Math.Pow(2, seconds) * 1000;
            Random random = new Random();
            int randomInMilliSeconds = random.Next(1000);
            System.Threading.Thread.Sleep(backOffTime + randomInMilliSeconds);
        }

        /// <summary>
        /// Builds the POST request and writes its form body, so the caller only has to call
        /// GetResponse.
        /// </summary>
        private HttpWebRequest createRequest(string text, string sourceLangCode, string targetLangCode)
        {
            // Use TLS 1.2
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            // Set up the HTTPRequest
            text = HttpUtility.UrlEncode(text);

            // Only the text is URL-encoded; the key and language codes are appended as given. A
            // null ServiceUrl falls back to the public v2 endpoint.
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(options.GeneralSettings.ServiceUrl ?? GoogleMTBaseURI_v2);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded; " + "charset=UTF-8";
            // With this header the service handles the POST as a GET request while the parameters
            // stay in the body.
            req.Headers.Add("X-HTTP-Method-Override", "GET");

            // An undefined option value falls back to Plaintext. Every other option, whether HTML
            // or XML request formatting is used, sends format=html.
            GoogleMTOptionsGeneral.FormattingAndTagUsageOption fau = Enum.IsDefined(typeof(GoogleMTOptionsGeneral.FormattingAndTagUsageOption), options.GeneralSettings.FormattingAndTagUsage)
                    ? options.GeneralSettings.FormattingAndTagUsage : GoogleMTOptionsGeneral.FormattingAndTagUsageOption.Plaintext;
            // Plaintext sends format=text; HTML and XML request formatting both send format=html.
            string format_v2 = ((int)fau == (int)GoogleMTOptionsGeneral.FormattingAndTagUsageOption.Plaintext) ? "text" : "html";
            string content = GoogleMTKey_v2 + options.SecureSettings.ApiKey
                    + "&" + GoogleMTSourceLang_v2 + sourceLangCode
                    + "&" + GoogleMTTargetLang_v2 + targetLangCode
                    + "&" + GoogleFormat_v2 + format_v2
                    + "&" + GoogleMTText_v2 + text;

            // Workaround to avoid sending the Expect: 100-continue header
            // https://stackoverflow.com/questions/7118259/how-can-i-disable-the-expect-100-continue-preference-for-http-post-requests-in-n
            req.ServicePoint.Expect100Continue = false;
            // Headers are set before the body is written (the request has started after that).
            req.Referer = options.GeneralSettings.Referer;
            // POST request
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            // ContentLength comes from the encoded byte array and must be set before
            // GetRequestStream opens the body.
            req.ContentLength = bytes.Length;
            using (var stream = req.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            return req;
        }

        /// <summary>
        /// Takes the first match only. Example: a line holding "translatedText": "Hallo Welt"
        /// matches, the prefix is cut from the front and one quote from the end, leaving Hallo
        /// Welt. No match returns an empty string, not null.
        /// </summary>
        private string interpretResponseContent(string translation)
        {
            MatchCollection mc = reSuccess_v2.Matches(translation);
            if (mc.Count == 0)
            {
                return "";
            }
            translation = mc[0].Value.Remove(0, prefix_v2.Length);
            translation = translation.Remove(translation.Length - postfix_v2.Length);
            return translation;
        }

        /// <summary>
        /// Plaintext gives the segment text with tags turned into spaces. Otherwise the segment is
        /// converted to HTML or XML, with tags included only for BothFormattingAndTag; any other
        /// request formatting value throws.
        /// </summary>
        private static string GetTranslatableStringFromSegment(Segment segment, GoogleMTOptionsGeneral.FormattingAndTagUsageOption formattingAndTagUsage, GoogleMTOptionsGeneral.RequestFormattingOption requestFormatting)
        {
            if (formattingAndTagUsage != GoogleMTOptionsGeneral.FormattingAndTagUsageOption.Plaintext)
            {
                switch (requestFormatting)
                {
                    case GoogleMTOptionsGeneral.RequestFormattingOption.HTML:
                        return SegmentHtmlConverter.ConvertSegment2Html(segment, formattingAndTagUsage == GoogleMTOptionsGeneral.FormattingAndTagUsageOption.BothFormattingAndTag, false);
                    case GoogleMTOptionsGeneral.RequestFormattingOption.XML:
                        return SegmentXMLConverter.ConvertSegment2Xml(segment, formattingAndTagUsage == GoogleMTOptionsGeneral.FormattingAndTagUsageOption.BothFormattingAndTag, true);

                    default:
                        throw new ArgumentOutOfRangeException("The request formatting option must be HTML or XML");
                }
            }

            return segment.PlainTextWithSpacesForTags;
        }

        /// <summary>
        /// Each flag is true only when every non-marker character carries that formatting; for
        /// example, all characters bold but one plain gives bold false. An empty segment or one
        /// holding only markers yields all three false.
        /// </summary>
        private static void DetermineEntireSegmentFormatings(Segment seg, out bool bold, out bool italic, out bool underline)
        {
            bold = italic = underline = false;

            if (seg.Length == 0)
            {
                return;
            }

            // Looking for first character which is not a tag char.
            int pos = -1;
            for (int i = 0; i < seg.Length; i++)
            {
                if (!seg[i].IsMarker)
                {
                    pos = i;
                    break;
                }
            }

            if (pos == -1)
            {
                // There are only markers in segment.
                return;
            }

            // All flags start true and are cleared as soon as one text character lacks that
            // formatting.
            bold = italic = underline = true;
            for (int i = pos; i < seg.Length; i++)
            {
                var ch = seg[i];
                if (!ch.IsMarker)
                {
                    if (!ch.IsFmtBold)
                    {
                        bold = false;
                    }
                    if (!ch.IsFmtItalic)
                    {
                        italic = false;
                    }
                    if (!ch.IsFmtUnderline)
                    {
                        underline = false;
                    }
                }
            }
        }



        /// <summary>
        /// Translates one segment, and Confidence is always 0. Whitespace-only segments and
        /// segments fully matched by the exclusion pattern are returned as copies of the source
        /// without a request. Otherwise the response is converted back according to
        /// FormattingAndTagUsage, and for the options without tags the source tags can be appended
        /// after the text.
        /// </summary>
        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            TranslationResult ret = new TranslationResult();

            if (string.IsNullOrEmpty(segm.PlainText.Trim()))
            {
                ret.Translation = createSegment(segm, ret);
                ret.Confidence = 0;
                return ret;
            }

            if (options.GeneralSettings.ExclusionRegex != null)
            {
                Match m = options.GeneralSettings.ExclusionRegex.Match(segm.PlainText, 0, segm.PlainText.Length);
                // The pattern must cover the whole plain text, starting at 0 with the full length,
                // so a partial match is still translated.
                if (m.Success && m.Index == 0 && m.Length == segm.PlainText.Length) {
                    ret.Translation = createSegment(segm, ret);
                    ret.Confidence = 0;
                    return ret;
                }
            }

            Segment newSeg;

            string translatableInputString = GetTranslatableStringFromSegment(segm, options.GeneralSettings.FormattingAndTagUsage, options.GeneralSettings.RequestFromatting);
            string formattedString;
            // Outside interactive use the request runs on a pool thread so that a hung call can be
            // abandoned after TimeoutSec seconds; a TimeoutSec of 0 waits without limit.
            if (AppDefines.RunningInNonInteractiveEnvironment && useTimeoutOnServer)
            {
                using (BackgroundTranslateRequest btr = new BackgroundTranslateRequest())
                {
                    bool isTimeOut;
                    int timeoutSec = options.GeneralSettings.TimeoutSec;
                    formattedString = btr.TranslateStringWithTimeout(this, translatableInputString, srcLangName, trgLangName, timeoutSec, out isTimeOut);
                    if(isTimeOut)
                    {
                        throw new MTException(TimeoutExceptionText, TimeoutExceptionText, null);
                    }
                    // An empty translation for a segment whose length lies within the configured
                    // block-detection range is treated as the service blocking requests; the batch
                    // method passes this exception on instead of storing it.
                    if ((segm.Length >= options.GeneralSettings.MinTextLenForBlockDetection)
                        && (segm.Length <= options.GeneralSettings.MaxTextLenForBlockDetection)
                        && (string.IsNullOrEmpty(formattedString)))
                    {
                        throw new MTException(MTBlockedByGoogleEmptyResultExceptionText, MTBlockedByGoogleEmptyResultExceptionText, null);
                    }
                }
            }
            else
            {
                formattedString = TranslateString(translatableInputString, srcLangName, trgLangName);
            }

            //when error occured during translation 
            if (formattedString == null)
            {
                ret.Confidence = 0;
                ret.Translation = newSeg = Segment.Empty;
                return ret;
            }

            //if the input and the output are the same, we do not have to re-translate the segment
            if (translatableInputString.Trim() == formattedString.Trim())
            {
                // Unchanged output is rebuilt from the source characters with their formatting and
                // structural tags. Inline tags are dropped from their places and, when
                // InsertRequiredTags is set, appended at the end in source order.
                SegmentBuilder tmpSegm = new SegmentBuilder();
                for (int i = 0; i < segm.Length; i++)
                {
                    if (segm[i].IsStructuralTag)
                    {
                        tmpSegm.AppendStructuralTag();
                    }
                    else
                        if (!(segm[i].IsInlineTag))
                    {
                        tmpSegm.AppendFormattedChar(segm[i]);
                    }
                }
                if (options.GeneralSettings.InsertRequiredTags)
                {
                    for (int i = 0; i < segm.Length; i++)
                        if (segm[i].IsInlineTag)
                        {
                            tmpSegm.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                        }
                }
                ret.Translation = tmpSegm.ToSegment();
                ret.Confidence = 0;
                return ret;
            }

            // Undefined option values are treated as Plaintext, the same rule createRequest uses
            // when it picks the format.
            GoogleMTOptionsGeneral.FormattingAndTagUsageOption fau = Enum.IsDefined(typeof(GoogleMTOptionsGeneral.FormattingAndTagUsageOption), options.GeneralSettings.FormattingAndTagUsage)
                    ? options.GeneralSettings.FormattingAndTagUsage : GoogleMTOptionsGeneral.FormattingAndTagUsageOption.Plaintext;
            // With tags included, the converters restore formatting and inline tags from the
            // markup using the source's ITags, and whitespace around tags is then adjusted for the
            // two languages.
            if (fau == GoogleMTOptionsGeneral.FormattingAndTagUsageOption.BothFormattingAndTag)
            {
                switch (options.GeneralSettings.RequestFromatting)
                {
                    case GoogleMTOptionsGeneral.RequestFormattingOption.HTML:
                        newSeg = SegmentHtmlConverter.ConvertHtml2Segment(formattedString.Trim(), segm.ITags);
                        break;
                    case GoogleMTOptionsGeneral.RequestFormattingOption.XML:
                        newSeg = SegmentXMLConverter.ConvertXML2Segment(formattedString.Trim(), segm.ITags);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("The request formatting option must be HTML or XML"); 
                }

                ret.Translation = TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(segm, newSeg, srcLang3LetterCode, trgLang3LetterCode);
                ret.Confidence = 0;
                return ret;
            }
            else
            {
                SegmentBuilder tmpSegm = new SegmentBuilder();
                // OnlyFormatting restores formatting from the markup; Plaintext gives every
                // character of the result the source's whole-segment bold, italic and underline
                // flags.
                if (fau == GoogleMTOptionsGeneral.FormattingAndTagUsageOption.OnlyFormatting)
                {
                    switch (options.GeneralSettings.RequestFromatting)
                    {
                        case GoogleMTOptionsGeneral.RequestFormattingOption.HTML:
                            newSeg = SegmentHtmlConverter.ConvertHtml2Segment(formattedString.Trim(), segm.ITags);
                            break;
                        case GoogleMTOptionsGeneral.RequestFormattingOption.XML:
                            newSeg = SegmentXMLConverter.ConvertXML2Segment(formattedString.Trim(), segm.ITags);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("The request formatting option must be HTML or XML");
                    }

                    tmpSegm.AppendSegment(TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(segm, newSeg, srcLang3LetterCode, trgLang3LetterCode));
                }
                else
                {
                    bool segmIsBold;
                    bool segmIsItalic;
                    bool segmIsUnderlined;
                    DetermineEntireSegmentFormatings(segm, out segmIsBold, out segmIsItalic, out segmIsUnderlined);

                    for (int i = 0; i < formattedString.Length; i++)
                    {
                        tmpSegm.AppendChar(formattedString[i], segmIsBold, segmIsItalic, segmIsUnderlined, false, false);
                    }
                }

                // insert tags
                if (options.GeneralSettings.InsertRequiredTags)
                {
                    // Tags are not placed in context: structural and inline tags are appended
                    // after the translated text in source order.
                    for (int i = 0; i < segm.Length; i++)
                    {
                        if (segm[i].IsStructuralTag)
                        {
                            tmpSegm.AppendStructuralTag();
                        }
                        else if (segm[i].IsInlineTag)
                        {
                            tmpSegm.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                        }
                    }
                }

                tmpSegm.TrimWhitespace();

                newSeg = tmpSegm.ToSegment();

                ret.Translation = newSeg;
                ret.Confidence = 0;
                return ret;
            }
        }

        /// <summary>
        /// Copies the source segment with its characters, formatting and both kinds of tags in
        /// place, then trims edge whitespace. Used for segments that are never sent for
        /// translation.
        /// </summary>
        private static Segment createSegment(Segment segm, TranslationResult ret)
        {
            SegmentBuilder sb = new SegmentBuilder();
            for (int i = 0; i < segm.Length; i++)
            {
                if (segm[i].IsStructuralTag)
                {
                    sb.AppendStructuralTag();
                }
                else
                    if (segm[i].IsInlineTag)
                {
                    sb.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                }
                else
                {
                    sb.AppendFormattedChar(segm[i]);
                }
            }

            sb.TrimWhitespace();
            return sb.ToSegment();
        }

        /// <summary>
        /// Runs at most five segments at a time and stores each result at the index of its input,
        /// so the order is kept. The three arrays are indexed together and must be at least as long
        /// as segs.
        /// </summary>
        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            TranslationResult[] ret = new TranslationResult[segs.Length];
            // This local only caps parallelism; the segment translation still reads the session's
            // options field.
            var options = new ParallelOptions() { MaxDegreeOfParallelism = 5 };
            Parallel.For(0, segs.Length, options, i =>
            {
                try
                {
                    ret[i] = TranslateCorrectSegment(segs[i], tmSources[i], tmTargets[i]);
                }
                catch (MTException mtException)
                {
                    // Fowarding
                    if ((mtException.Message == TimeoutExceptionText)
                        || (mtException.Message == MTBlockedByGoogleEmptyResultExceptionText))
                    {
                        // Timeout and block errors leave the loop, so Parallel.For starts no new
                        // iterations and reports them wrapped in an AggregateException.
                        throw;
                    }
                    // Any other failure is stored in that segment's result so the rest of the
                    // batch goes on.
                    TranslationResult tr = new TranslationResult();
                    tr.Exception = mtException;
                    ret[i] = tr;
                }
                catch (Exception exception)
                {
                    TranslationResult tr = new TranslationResult();
                    tr.Exception = exception;
                    ret[i] = tr;
                }
            });
            return ret;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Runs one TranslateString call on a thread-pool thread and waits for it with a timeout.
        /// The worker stores resultString or exception and signals evtReady, which the caller waits
        /// on. On timeout the exit flag is set and the worker is interrupted; Dispose sets exit and
        /// closes the event. Each instance serves one call inside a using block.
        /// </summary>
        class BackgroundTranslateRequest: IDisposable
        {

            /// <summary>
            /// exit and workerThread are volatile because both the calling thread and the worker
            /// read and write them.
            /// </summary>
            private volatile bool exit;
            private int timeoutSec;
            private string userName = "";
            private volatile Thread workerThread;
            private GoogleMTSession mtSession;
            TranslateStringParam translateStringParam;
            private ManualResetEvent evtReady = new ManualResetEvent(false);
            private static int n = 0;
            public static readonly string sourceForLog = "GoogleMT.BackgroundTranslateRequest";
            private const string traceSwitchName = "GoogleMT.BackgroundTranslateRequest";
            public string resultString = String.Empty;
            private Exception exception;
            public string TranslateStringWithTimeout(GoogleMTSession mtSession, string text, string sourceLangCode, string targetLangCode,
                                                     int timeOutSec, out bool isTimeOut)
            {
                DTrace.Write(traceSwitchName, "TranslateStringWithTimeout called.", sourceForLog, userName);

                isTimeOut = false;
                this.mtSession = mtSession;
                this.timeoutSec = timeOutSec;
                translateStringParam = new TranslateStringParam(text, sourceLangCode, targetLangCode);
                ThreadPool.QueueUserWorkItem(new WaitCallback(backgroundTranslateString), new TranslateStringParam(text, sourceLangCode, targetLangCode));
                DateTime start = DateTime.Now;
                // A timeout of 0 maps to -1, an infinite wait; otherwise seconds become
                // milliseconds, so 30 gives 30000.
                if (!evtReady.WaitOne((timeoutSec == 0) ? -1 : timeoutSec * 1000))
                {
                    DTrace.Write(traceSwitchName, "TranslateStringWithTimeout timeout: " + (DateTime.Now - start).Seconds.ToString() + " secs elapsed", sourceForLog, userName);
                    exit = true;
                    isTimeOut = true;
                    if (workerThread != null)
                    {
                        DTrace.Write(traceSwitchName, "TranslateStringWithTimeout interrupting thread: " + workerThread.ManagedThreadId.ToString());
                        // The interrupt takes effect only when the worker is blocked, for example
                        // in a backoff sleep. workerThread may be null if the worker has not
                        // started yet or has already finished.
                        workerThread.Interrupt();
                    }
                }
                else
                    if (exception != null)
                {
                    DTrace.Write(traceSwitchName, "TranslateStringWithTimeout result is an exception: " + exception.ToString(), sourceForLog, userName);
                    // The worker's exception is rethrown on the calling thread, so
                    // TranslateCorrectSegment sees the same MTException it would see without the
                    // timeout.
                    throw exception;
                }
                else
                {
                    DTrace.Write(traceSwitchName, "TranslateStringWithTimeout result: " + resultString, sourceForLog, userName);
                }
                // After a timeout this returns whatever resultString holds at that moment: the
                // initial empty string if the worker has not finished.
                return resultString;
            }

            private void backgroundTranslateString(object param)
            {
                n++;
                try
                {
                    // A worker that starts after the timeout returns without sending a request.
                    if (exit)
                    {
                        return;
                    }
                    workerThread = Thread.CurrentThread;
                    if (exit)
                    {
                        return;
                    }

                    DTrace.Write(traceSwitchName, "mtSession.TranslateString called, thread: " + Thread.CurrentThread.ManagedThreadId.ToString(), sourceForLog, userName);
                    resultString = mtSession.TranslateString(translateStringParam.Text, translateStringParam.SourceLangCode, translateStringParam.TargetLangCode);
                    DTrace.Write(traceSwitchName, "mtSession.TranslateString returned OK, thread: " + Thread.CurrentThread.ManagedThreadId.ToString(), sourceForLog, userName);
                }
                catch (ThreadInterruptedException)
                {
                    DTrace.Write(traceSwitchName, "mtSession.TranslateString has been interrupted, thread: " + Thread.CurrentThread.ManagedThreadId.ToString(), sourceForLog, userName);
                }
                catch (Exception exc)
                {
                    DTrace.Write(traceSwitchName, "mtSession.TranslateString with exception, thread: " + Thread.CurrentThread.ManagedThreadId.ToString(), sourceForLog, userName);
                    exception = exc;
                }
                finally
                {
                    // Signalling is skipped once exit is set, since the caller no longer waits and
                    // Dispose may have closed the event.
                    if (!exit)
                    {
                        evtReady.Set();
                    }
                    workerThread = null;
                }
                try
                {
                    DTrace.Write(traceSwitchName, "mtSession.TranslateString going sleep, thread: " + Thread.CurrentThread.ManagedThreadId.ToString(), sourceForLog, userName);
                    Thread.Sleep(0);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Setting exit first tells a worker that is still running not to signal the event
            /// being closed.
            /// </summary>
            public void Dispose()
            {
                exit = true;
                DTrace.Write(traceSwitchName, "Disposing object.", sourceForLog, userName);
                evtReady.Close();
          
            }
        }
    }
}
