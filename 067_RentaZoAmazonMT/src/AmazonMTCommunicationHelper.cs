/*
 * Builds, signs and sends JSON requests to the Amazon Translate service and turns its answers back
 * into segments. TranslateSegments converts each segment to plain text, XML or HTML according to
 * the options, calls translate (which wraps tryTranslate with at most one retry), and rebuilds a
 * segment from the reply while keeping the source tags. Every request goes through createRequest,
 * which adds an AWS Signature Version 4 header built from the options' region and keys.
 * Terminology import, list and delete use the same path, and the list result feeds the cache in
 * ActiveTeminologies. LastSuccessfulTranslationTime is shared by all translations and decides
 * whether a failed request is retried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.AmazonMT
{
    public static class AmazonMTCommunicationHelper
    {
        /// <summary>
        /// Selects the X-Amz-Target value in createRequest; each member maps to one service
        /// operation name.
        /// </summary>
        internal enum ActionType { Translate, ImportTerminology, ListTerminologies, DeleteTerminology };

        /// <summary>
        /// Upper bound, in UTF-8 bytes, for the text of one translate call; TranslateSegments
        /// checks it before any request is made.
        /// </summary>
        private const int RequestLengthLimit = 5000;
        private static readonly object LastSuccessfulTranslationTimeLockObject = new object();
        /// <summary>
        /// Time of the last successful translation or terminology refresh; translate compares it
        /// with a request's start time to decide on a retry.
        /// </summary>
        private static DateTime LastSuccessfulTranslationTime;
        /// <summary>
        /// Minimum gap of 600 seconds between terminology refreshes that are triggered by a bad
        /// request response.
        /// </summary>
        private const int ForcedTranslationeRetryMinimumIntervalSeconds = 600;

        /// <summary>
        /// Placed around protected special characters so they can be found in the translated text
        /// and turned into temporary inline tags.
        /// </summary>
        static char UntransletableTextMarker = '◺';
        /// <summary>
        /// Name of the temporary inline tags that expandSegment creates and
        /// removeExtraTagsFromSegment strips out again.
        /// </summary>
        static string UntransletableTextTag = "UntransletableTextMarker";
        /// <summary>
        /// In HTML requests a '&lt;' in the text is sent inside a span marked translate=no; after
        /// translation the span is swapped for marker-wrapped text.
        /// </summary>
        static Dictionary<char, string> mandatoryRepresentationOfSpecialCharsInHtml = new Dictionary<char, string>()
        {
            { '<',"<span translate=no>&lt;</span>" }
        };
        /// <summary>
        /// In XML requests '&lt;' and '&gt;' are sent as spec_char elements, which are wrapped in
        /// markers before the reply is parsed.
        /// </summary>
        static Dictionary<char, string> mandatoryRepresentationOfSpecialCharsInXml = new Dictionary<char, string>()
        {
            { '<',"<spec_char val=\"<\"/>" },
            { '>',"<spec_char val=\">\"/>" }
        };

        /// <summary>
        /// Single-segment wrapper; an error comes back in the result's Exception rather than being
        /// thrown, because TranslateSegments catches per segment.
        /// </summary>
        public static TranslationResult TranslateSegment(Segment segment, string srcLang, string trgLang, Options options)
        {
            TranslationResult[] results = TranslateSegments(new Segment[] { segment }, srcLang, trgLang, options);
            return results[0];
        }

        /// <summary>
        /// Used for the translate body so that null fields, such as a missing formality, are left
        /// out of the JSON.
        /// </summary>
        static JsonSerializerSettings serializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// Translates segments one at a time in order; each result index matches its input index. A
        /// failure in one segment fills only that slot with an MTException, and the loop goes on.
        /// </summary>
        public static TranslationResult[] TranslateSegments(Segment[] segments, string srcLang, string trgLang, Options options)
        {
            // Codes are mapped before the loop so the request and the three-letter ISO lookups
            // below all use the service's codes.
            srcLang = GetAmazonCorrespondentOfRentaZoLangs(srcLang);
            trgLang = GetAmazonCorrespondentOfRentaZoLangs(trgLang);

            var results = new TranslationResult[segments.Length];

            for (int i = 0; i < segments.Length; ++i)
            {
                try
                {
                    string textToTranslate = "";
                    if (!options.GeneralSettings.SendFormattingAndTags)
                    {
                        textToTranslate = segments[i].PlainText;
                    }
                    else
                    {
                        if (options.GeneralSettings.RequestFormatXML)
                        {
                            // The HTML path instead passes the special-character table, so a '<'
                            // in the text goes out as the protected span.
                            textToTranslate = SegmentXMLConverter.ConvertSegment2Xml(segments[i], true, true);
                        }
                        else
                        {
                            textToTranslate = SegmentHtmlConverter.ConvertSegment2HtmlAndReplaceSpecialChars(segments[i], true, false, mandatoryRepresentationOfSpecialCharsInHtml);
                        }
                    }

                    // Counts bytes rather than characters; for example 2,000 characters of a
                    // three-byte script make 6,000 bytes, exceed the limit and fail without a
                    // request.
                    if (Encoding.UTF8.GetByteCount(textToTranslate) > RequestLengthLimit)
                    {
                        throw new InvalidOperationException("Segment length limit (5000 char) reached.");
                    }

                    // Blocks on the async call; an exception from this segment is caught by the
                    // loop's catch and stored in this segment's result.
                    string translatedText = translate(textToTranslate, srcLang, trgLang, options).Result;

                    if (!options.GeneralSettings.SendFormattingAndTags)
                    {
                        // With tags not sent, the plain translation either gets the source
                        // segment's inline tags added back or becomes a segment without tags.
                        if (options.GeneralSettings.InsertRequiredTags)
                        {
                            results[i] = new TranslationResult()
                            {
                                Translation = SegmentBuilder.CreateFromTrimmedStringAndITags(translatedText, segments[i].ITags)
                            };
                        }
                        else
                        {
                            results[i] = new TranslationResult()
                            {
                                Translation = SegmentBuilder.CreateFromString(translatedText)
                            };
                        }

                    }
                    else
                    {
                        // Three-letter codes for the whitespace normaliser, derived from the
                        // already mapped two-letter codes.
                        string isoCodeSrcLang = LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(srcLang);
                        string isoCodeTrgLang = LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(trgLang);

                        // convert the text to segment
                        Segment origSegment = null;
                        Segment requestedTranslatedSegment = null;

                        // Trimmed first, so whitespace around the reply does not enter the parsed
                        // segment.
                        string requestedTranslatedSegmentString = translatedText.Trim();

                        if (options.GeneralSettings.RequestFormatXML)
                        {
                            foreach (var specialCharCorrespondenceInXml in mandatoryRepresentationOfSpecialCharsInXml)
                            {
                                // Each spec_char element is kept but wrapped in markers, so the
                                // parsed segment shows markers where protected characters were.
                                requestedTranslatedSegmentString = requestedTranslatedSegmentString.Replace(specialCharCorrespondenceInXml.Value, $"{UntransletableTextMarker}{specialCharCorrespondenceInXml.Value}{UntransletableTextMarker}");
                            }

                            requestedTranslatedSegment = SegmentXMLConverter.ConvertXML2Segment(requestedTranslatedSegmentString, segments[i].ITags);
                        }
                        else
                        {
                            // The span is replaced by the HTML-encoded '<' between two markers, so
                            // the parser yields a plain '<' between markers. For example, "<span
                            // translate=no>&lt;</span>" becomes "◺&lt;◺".
                            foreach (var specialCharCorrespondenceInHtml in mandatoryRepresentationOfSpecialCharsInHtml)
                            {
                                requestedTranslatedSegmentString = requestedTranslatedSegmentString.Replace(specialCharCorrespondenceInHtml.Value, $"{UntransletableTextMarker}{WebUtility.HtmlEncode(specialCharCorrespondenceInHtml.Key.ToString())}{UntransletableTextMarker}");
                            }

                            requestedTranslatedSegment = SegmentHtmlConverter.ConvertHtml2Segment(requestedTranslatedSegmentString.ToString(), segments[i].ITags);
                        }

                        Segment expandedOriginalSegment = null;
                        // Markers in the parsed text mean protected characters were present. Both
                        // sides are then expanded so that markers and special characters become
                        // matching temporary tags, whitespace around tags is normalised, and the
                        // temporary tags are removed afterwards.
                        if (requestedTranslatedSegment.PlainText.Contains(UntransletableTextMarker))
                        {
                            expandedOriginalSegment = TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags
                            (
                                expandSegment(segments[i], false, options.GeneralSettings.RequestFormatXML),
                                expandSegment(requestedTranslatedSegment, true, options.GeneralSettings.RequestFormatXML),
                                isoCodeSrcLang,
                                isoCodeTrgLang
                            );
                            origSegment = removeExtraTagsFromSegment(expandedOriginalSegment);
                        }
                        else
                        {
                            // No protected characters were found, so the source and the
                            // translation are normalised directly.
                            origSegment = TagWhitespaceNormalizer.NormalizeWhitespaceAroundTags(segments[i], requestedTranslatedSegment, isoCodeSrcLang, isoCodeTrgLang);
                        }

                        results[i] = new TranslationResult() { Translation = origSegment };
                    }

                }
                catch (Exception ex)
                {
                    // Any failure, including the length check, parsing and network errors, is
                    // wrapped through GetMtException.
                    results[i] = new TranslationResult() { Exception = GetMtException(ex) };
                }
            }

            return results;
        }


        /// <summary>
        /// Runs tryTranslate once and, only for a web error that carries a response, may retry
        /// exactly once. requestTime records when this attempt began, for the retry test below.
        /// </summary>
        private static async Task<string> translate(string textToTranslate, string srcLang, string trgLang, Options options)
        {
            var requestTime = DateTime.Now;

            try
            {
                string translatedText = await tryTranslate(textToTranslate, srcLang, trgLang, options).ConfigureAwait(false);
                // Marks success so that other requests which started before this moment and then
                // failed become eligible for their retry.
                LastSuccessfulTranslationTime = DateTime.Now;
                return translatedText;
            }
            catch (WebException exception) when (exception.Response != null)
            {
                using (var webResponse = (HttpWebResponse)exception.Response)
                {
                    // ensure synchronised access to last successful translation time
                    lock (LastSuccessfulTranslationTimeLockObject)
                    {
                        // On a 400 answer, if the last success or refresh is at least 600 seconds
                        // old, the terminology list is refetched and the time is reset, so the
                        // retry below uses the refreshed active list.
                        if (webResponse.StatusCode == HttpStatusCode.BadRequest)
                        {
                            if ((DateTime.Now - LastSuccessfulTranslationTime).TotalSeconds >= ForcedTranslationeRetryMinimumIntervalSeconds)
                            {     
                                ActiveTeminologies.UpdateAllTerminologiesSync(options);
                                LastSuccessfulTranslationTime = DateTime.Now;
                            }
                        }

                        // Retry only if a success or refresh happened at or after this request
                        // started; a request started at t=5 with the last success at t=7 retries,
                        // while with the last success at t=3 the error is rethrown.
                        if (requestTime <= LastSuccessfulTranslationTime)
                        {
                            // Blocks synchronously because an await cannot appear inside a lock; a
                            // failure here propagates with no further retry.
                            return tryTranslate(textToTranslate, srcLang, trgLang, options).ConfigureAwait(false).GetAwaiter().GetResult();
                        }
                    }
                }
                throw exception;
            }
        }

        /// <summary>
        /// Each call reads the active terminology names, from the cache once loaded, and sends them
        /// with the formality setting.
        /// </summary>
        private static async Task<string> tryTranslate(string textToTranslate, string srcLang, string trgLang, Options options)
        {
            List<String> activeTerminologies = await ActiveTeminologies.GetActiveTerminologiesAsync(options);

            string requestBody = CreateTranslateRequestBody(
                        textToTranslate,
                        srcLang,
                        trgLang,
                        activeTerminologies.ToArray(),
                        options.GeneralSettings.Formality
                        );

            HttpWebRequest request = await createRequest(ActionType.Translate, requestBody, options).ConfigureAwait(false);

            using (WebResponse webResponse = await request.GetResponseAsync())
            using (Stream webStream = webResponse.GetResponseStream())
            using (StreamReader reader = new StreamReader(webStream, Encoding.UTF8))
            {
                string resultData = reader.ReadToEnd();
                JObject translateresult = JObject.Parse(resultData);
                // The translation is read from the TranslatedText field of the response JSON.
                return translateresult["TranslatedText"].ToString();


            }
        }

        /// <summary>
        /// Creates a signed POST to the regional translate host and writes the body before
        /// returning, so the caller only reads the response. The signature covers the sorted
        /// headers and the body hash, so the body and those header values must not change after
        /// signing.
        /// </summary>
        internal static async Task<HttpWebRequest> createRequest(ActionType action, string requestBody, Options options)
        {
            DateTime date = DateTime.UtcNow;
            string regionName = options.GeneralSettings.Region;

            string target = "";
            switch (action)
            {
                case ActionType.Translate:
                    target = "AWSShineFrontendService_20170701.TranslateText";
                    break;
                case ActionType.ImportTerminology:
                    target = "AWSShineFrontendService_20170701.ImportTerminology";
                    break;
                case ActionType.ListTerminologies:
                    target = "AWSShineFrontendService_20170701.ListTerminologies";
                    break;
                case ActionType.DeleteTerminology:
                    target = "AWSShineFrontendService_20170701.DeleteTerminology";
                    break;
                default:
                    // An unknown action leaves the target empty, and the request is still signed
                    // and built.
                    break;
            }
            string host = $"translate.{regionName}.amazonaws.com";

            // Hex SHA-256 of the exact body bytes; it forms the last line of the canonical
            // request.
            string payloadHash = HexEncode(Hash(ToBytes(requestBody)));

            string dateStamp = date.ToString("yyyyMMdd");
            // Both stamps come from the same UtcNow value, so the scope date and x-amz-date always
            // agree.
            string awsDatetimeString = date.ToString("yyyyMMddTHHmmss") + "Z";
            string scope = String.Format("{0}/{1}/{2}/aws4_request", dateStamp, regionName, "translate");

            byte[] payload = ToBytes(requestBody);

            // SortedDictionary orders the header names, as the canonical request needs them sorted
            // and lowercase; the same names are listed in SignedHeaders.
            var sortedHeaders = new SortedDictionary<string, string>()
            {
                { "content-length", payload.Length.ToString() },
                { "content-type","application/x-amz-json-1.1" },
                { "host", host },
                { "x-amz-date", awsDatetimeString },
                { "x-amz-target", target }
            };

            var headersSection = string.Join("\n", sortedHeaders.Select(x => x.Key.ToLowerInvariant() + ":" + x.Value.Trim())) + "\n";
            var headersListSection = string.Join(";", sortedHeaders.Select(x => x.Key.ToLowerInvariant()));

            // Canonical request: method, path '/', an empty query string, the header lines, a
            // blank line, the signed header names and the payload hash.
            string canonicalReq = "POST\n/\n\n" + headersSection + "\n" + headersListSection + "\n" + payloadHash;
            string hashedCanonicalReq = HexEncode(Hash(ToBytes(canonicalReq)));

            string stringToSign = String.Format("{0}\n{1}\n{2}\n{3}", "AWS4-HMAC-SHA256", awsDatetimeString, scope, hashedCanonicalReq);

            // Key derived from the secret key through date, region and service in GetSignatureKey.
            byte[] signingKey = GetSignatureKey(options.SecureSettings.SecretKey, dateStamp, regionName, "translate");
            string signature = HexEncode(HmacSha256(stringToSign, signingKey));
            string authorization = String.Format("{0} Credential={1}/{2}/{3}/{4}/aws4_request, SignedHeaders={5}, Signature={6}", "AWS4-HMAC-SHA256", options.SecureSettings.AccessKey, dateStamp, regionName, "translate", headersListSection, signature);

            string url = "https://" + host;
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // Timeout is in milliseconds, so 20000 gives 20 seconds.
            request.Timeout = 20000;
            request.ContentType = "application/x-amz-json-1.1";
            request.Headers.Add("X-Amz-Date", awsDatetimeString);
            request.Headers.Add("Authorization", authorization);
            request.Headers.Add("X-Amz-Target", target);

            var encoding = new UTF8Encoding();
            byte[] bodyBytes = encoding.GetBytes(requestBody);
            // ContentLength must equal the signed content-length; both come from the UTF-8 bytes
            // of the same body.
            request.ContentLength = bodyBytes.Length;

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(bodyBytes, 0, bodyBytes.Length);
            }

            return request;
        }

        /// <summary>
        /// Serialised with serializerSettings, so a null formality leaves the Settings object
        /// without a Formality field.
        /// </summary>
        internal static string CreateTranslateRequestBody(string text, string sourceLang, string targetLang, string[] terminologies, string formality = null)
        {
            var request = new AmazonRequestBody()
            {
                SourceLanguageCode = sourceLang,
                TargetLanguageCode = targetLang,
                TerminologyNames = terminologies,
                Text = text,
                Settings = new RequestSettings()
                {
                    Formality = formality
                }
            };

            return JsonConvert.SerializeObject(request, serializerSettings);
        }

        /// <summary>
        /// Maps codes the service names differently: zh-HK and zh-MO become zh-TW, zh-CN and zh-SG
        /// become zh, sr and sh swap, and any other code passes through unchanged.
        /// </summary>
        internal static string GetAmazonCorrespondentOfRentaZoLangs(string orignalLangcode)
        {
            switch (orignalLangcode)
            {
                case "zh-HK": { return "zh-TW"; }
                case "zh-MO": { return "zh-TW"; }
                case "zh-CN": { return "zh"; }
                case "zh-SG": { return "zh"; }
                case "zh-TW": { return "zh-TW"; }
                case "sr": { return "sh"; }
                case "sh": { return "sr"; }
                default: { return orignalLangcode; }
            }
        }

        /// <summary>
        /// Reads the CSV file at importPath and sends it base64-encoded; OVERWRITE replaces a
        /// terminology with the same name. A KMS key block is added only when
        /// TerminologyEncryptionKey is non-empty.
        /// </summary>
        private static string CreateTerminologyImportRequestBody(string name, string importPath, Options options)
        {
            string fileContent = File.ReadAllText(importPath, Encoding.UTF8);

            byte[] documentAsUTF8 = Encoding.UTF8.GetBytes(fileContent);
            string base64DocumentString = System.Convert.ToBase64String(documentAsUTF8);

            var termsFile = new
            {
                File = base64DocumentString,
                Format = "CSV"
            };

            if(options.SecureSettings.TerminologyEncryptionKey != "")
            {
                var kmsKey = new
                {
                   KeyId = options.SecureSettings.TerminologyEncryptionKey,
                   Type = "KMS"
                };

                var request = new
                {
                    EncryptionKey = kmsKey,
                    MergeStrategy = "OVERWRITE",
                    Name = name,
                    TerminologyData = termsFile
                };
                return JsonConvert.SerializeObject(request);
            } else
            {
                var request = new
                {
                    MergeStrategy = "OVERWRITE",
                    Name = name,
                    TerminologyData = termsFile
                };
                return JsonConvert.SerializeObject(request);
            }
        }

        private static string CreateListTermsRequestBody()
        {
            // Asks for at most 99 entries; ListTerminologies reads a single response.
            var request = new
            {   
                MaxResults = 99
            };
            return JsonConvert.SerializeObject(request);
        }

        private static string DeleteTerminologyRequestBody(string name)
        {
            var deleteTerminologyBody = new
            {
                Name = name
            };

            return JsonConvert.SerializeObject(deleteTerminologyBody);
        }

        /// <summary>
        /// Rebuilds a segment with temporary inline tags so protected characters line up between
        /// source and translation. For the source each special character becomes tag, character,
        /// tag, and for the translation each marker becomes one tag, so marker, '&lt;', marker and
        /// a source '&lt;' both end up as tag, '&lt;', tag. Existing inline tags are copied in
        /// order, and tagCounter indexes ITags.
        /// </summary>
        private static Segment expandSegment(Segment segment, bool isEscapedSegment, bool requestFormatXml)
        {
            SegmentBuilder resultSegment = new SegmentBuilder();
            int tagCounter = 0;

            var specialChars = requestFormatXml ? mandatoryRepresentationOfSpecialCharsInXml.Keys.ToList() : mandatoryRepresentationOfSpecialCharsInHtml.Keys.ToList();

            for (int index = 0; index < segment.Length; index++)
            {
                if (segment[index].IsInlineTag)
                {
                    resultSegment.AppendInlineTag(segment.ITags[tagCounter]);
                    tagCounter++;
                }
                else if (segment[index].IsStructuralTag)
                {
                    resultSegment.AppendStructuralTag();
                }
                else if (isEscapedSegment && segment[index].CharValue == UntransletableTextMarker)
                {
                    resultSegment.AppendInlineTag(new InlineTag(InlineTagTypes.TemplateTag, UntransletableTextTag, new AttrValPair[] { }));
                }
                else if (!isEscapedSegment && specialChars.Contains(segment[index].CharValue))
                {
                    resultSegment.AppendInlineTag(new InlineTag(InlineTagTypes.TemplateTag, UntransletableTextTag, new AttrValPair[] { }));
                    resultSegment.AppendFormattedChar(segment[index]);
                    resultSegment.AppendInlineTag(new InlineTag(InlineTagTypes.TemplateTag, UntransletableTextTag, new AttrValPair[] { }));

                }
                else
                {
                    resultSegment.AppendFormattedChar(segment[index]);
                }
            }

            return resultSegment.ToSegment();
        }

        /// <summary>
        /// Copies the segment but drops inline tags named UntransletableTextTag; tagCounter
        /// advances on every inline tag, kept or dropped, so it stays aligned with ITags.
        /// </summary>
        private static Segment removeExtraTagsFromSegment(Segment segment)
        {
            SegmentBuilder resultSegment = new SegmentBuilder();
            int tagCounter = 0;

            for (int index = 0; index < segment.Length; index++)
            {
                if (segment[index].IsInlineTag)
                {
                    if (!segment.ITags[tagCounter].Name.Equals(UntransletableTextTag))
                    {
                        resultSegment.AppendInlineTag(segment.ITags[tagCounter]);
                    }
                    tagCounter++;
                }
                else if (segment[index].IsStructuralTag)
                {
                    resultSegment.AppendStructuralTag();
                }
                else
                {
                    resultSegment.AppendFormattedChar(segment[index]);
                }
            }

            return resultSegment.ToSegment();
        }

        /// <summary>
        /// Signature Version 4 key chain: an HMAC of the date keyed with 'AWS4' plus the secret,
        /// then region, service and aws4_request, each keyed by the previous result.
        /// </summary>
        private static byte[] GetSignatureKey(string key, string dateStamp, string regionName, string serviceName)
        {
            byte[] kDate = HmacSha256(dateStamp, ToBytes("AWS4" + key));
            byte[] kRegion = HmacSha256(regionName, kDate);
            byte[] kService = HmacSha256(serviceName, kRegion);
            return HmacSha256("aws4_request", kService);
        }

        private static byte[] ToBytes(string str) => Encoding.UTF8.GetBytes(str.ToCharArray());

        /// <summary>
        /// Lowercase hex without dashes, as the signature format needs; for example bytes 0x0A,
        /// 0xFF give "0aff".
        /// </summary>
        private static string HexEncode(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();

        private static byte[] Hash(byte[] bytes) => SHA256.Create().ComputeHash(bytes);

        private static byte[] HmacSha256(string data, byte[] key) => new HMACSHA256(key).ComputeHash(ToBytes(data));

        /// <summary>
        /// Imports the file as a terminology with the given name; a failed call surfaces as the
        /// exception thrown by GetResponseAsync.
        /// </summary>
        public static async Task ImportTerminology(String path, String name, Options options)
        {
            string requestBody = CreateTerminologyImportRequestBody(name, path, options);
            HttpWebRequest request = await createRequest(ActionType.ImportTerminology, requestBody, options);

            using (WebResponse webResponse = await request.GetResponseAsync())
            using (Stream webStream = webResponse.GetResponseStream())
            using (StreamReader responseReader = new StreamReader(webStream, Encoding.UTF8))
            {
                string resultData = await responseReader.ReadToEndAsync();
                JObject termsResult = JObject.Parse(resultData);
            }
        }

        /// <summary>
        /// Wraps any exception in an MTException with a localised message, passing the original
        /// exception along.
        /// </summary>
        public static MTException GetMtException(Exception ex)
        {
            return new MTException(LocalizationHelper.Instance.GetResourceString("TranslationError"), "Translation error.", ex);
        }

        /// <summary>
        /// Deletes the named terminology and waits until the response has been read.
        /// </summary>
        public static async Task DeleteTerminology(String name, Options options)
        {
            string requestBody = DeleteTerminologyRequestBody(name);
            HttpWebRequest request = await createRequest(ActionType.DeleteTerminology, requestBody, options);

            using (WebResponse webResponse = await request.GetResponseAsync())
            using (Stream webStream = webResponse.GetResponseStream())
            using (StreamReader responseReader = new StreamReader(webStream, Encoding.UTF8))
            {
                string resultData = await responseReader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// Returns the terminology names from TerminologyPropertiesList, sorted with the default
        /// string order. The query runs lazily over the already parsed JSON, so enumerating it
        /// after the streams close still works.
        /// </summary>
        public static async Task<IEnumerable<String>> ListTerminologies(Options options)
        {
            string requestBody = CreateListTermsRequestBody();
            HttpWebRequest request = await createRequest(ActionType.ListTerminologies, requestBody, options);

            using (WebResponse webResponse = await request.GetResponseAsync())
            using (Stream webStream = webResponse.GetResponseStream())
            using (StreamReader responseReader = new StreamReader(webStream, Encoding.UTF8))
            {
                string resultData = responseReader.ReadToEnd();
                JObject terminologyResult = JObject.Parse(resultData);

                IEnumerable<String> unorderedNameList = from termName in terminologyResult["TerminologyPropertiesList"].Children()["Name"].Values<string>() select termName;
                IEnumerable<String> orderedNameList = from unsortedName in unorderedNameList orderby unsortedName select unsortedName;

                return orderedNameList;

            }
        }

        /// <summary>
        /// Sends a short fixed text from English into the given target to check the credentials: it
        /// returns true on success and false on a 400 answer, and any other web error is rethrown.
        /// </summary>
        public static async Task<Boolean> LoginTest(string trgLangCode, Options options)
        {
            string[] terminologies = { };
            string requestBody = CreateTranslateRequestBody(
                    "14",
                    "en",
                    trgLangCode,
                    terminologies
                );
            HttpWebRequest request = await createRequest(ActionType.Translate, requestBody, options).ConfigureAwait(false);

            try
            {
                using (WebResponse webResponse = request.GetResponse())
                using (Stream webStream = webResponse.GetResponseStream())
                using (StreamReader reader = new StreamReader(webStream, Encoding.UTF8))
                {
                    string resultData = reader.ReadToEnd();
                    JObject translateresult = JObject.Parse(resultData);
                }
                return true;
            }
            catch (WebException exception)
            {
                using (var webResponse = (HttpWebResponse)exception.Response)
                {
                    if (webResponse != null && webResponse.StatusCode == HttpStatusCode.BadRequest)
                    {
                        return false;
                    } else
                    {
                        throw exception;
                    }
                }
                
            }
        }
    }
}
