/*
 * Builds the service URLs, extracts substrings from raw reply text, and defines the
 * Newtonsoft-serialized classes whose field names match the service's JSON keys. Each URL builder
 * appends a fixed path with exactly one slash between it and the endpoint. MTService uses GetValue
 * to scrape the template list. GetTranslationResultV2 and its nested types are read under strict
 * member checking, so their fields must cover every key the service returns. DefaultAPI_Endpoint
 * is a mutable static field, not a constant.
 */
using System;
using System.Collections.Generic;

namespace GalnoTro
{
    public class Storage
    {
        public static string DefaultAPI_Endpoint = "https://console.custom.mt";

        /// <summary>
        /// For example, "api" and "api/" both become "api/translation/get-templates".
        /// </summary>
        public static string urlGetTemplates(string endpoint)
        {
            if (endpoint.EndsWith("/"))
            {
                return endpoint + "translation/get-templates";
            }
            else
            {
                return endpoint + "/translation/get-templates";
            }
        }

        public static string urlGetTemplatesList(string endpoint)
        {
            if (endpoint.EndsWith("/"))
            {
                return endpoint + "translation/get-templates-list";
            }
            else
            {
                return endpoint + "/translation/get-templates-list";
            }
        }

        public static string urlGetAutoMlDbs(string endpoint)
        {
            if (endpoint.EndsWith("/"))
            {
                return endpoint + "api-translation/automl-dbs";
            }
            else
            {
                return endpoint + "/api-translation/automl-dbs";
            }
        }

        public static string urlGetTranslationv2(string endpoint)
        {
            if (endpoint.EndsWith("/"))
            {
                return endpoint + "translation/text_translate_v2";
            }
            else
            {
                return endpoint + "/translation/text_translate_v2";
            }
        }

        /// <summary>
        /// Returns the text between the first occurrence of start and the next occurrence of end.
        /// An empty start means from the beginning, and an empty end means to the end. When
        /// excludeMarkers is false, the markers are put back around the result.
        /// </summary>
        public static string GetValue(string text, string start, string end, bool excludeMarkers = true)
        {
            var txt = "";
            try
            {
                // Text must be non-empty, each non-empty marker must occur somewhere in the text,
                // and the markers must differ; otherwise the exception below is thrown.
                if (!string.IsNullOrEmpty(text) && (text.Contains(start) || start == "") && (text.Contains(end) || end == "") && start != end)
                {

                    //extract everything until the end-marker ignoring the start-marker
                    if (start == "")
                    {
                        if (excludeMarkers)
                        {
                            // If end occurs nowhere, IndexOf returns -1, but the guard above
                            // already rules that out.
                            return text.Substring(0, text.IndexOf(end));
                        }
                        else
                        {
                            return text.Substring(0, text.IndexOf(end)) + end;
                        }
                    }
                    //extract from the start-marker till the end of the text ignoring markers
                    else if (end == "")
                    {
                        if (excludeMarkers)
                        {
                            return text.Substring(text.IndexOf(start) + start.Length);
                        }
                        else
                        {
                            return start + text.Substring(text.IndexOf(start) + start.Length);
                        }
                    }
                    //extract from start to end-markers
                    else
                    {
                        // If end occurs only before start, the second Substring gets -1 and throws
                        // ArgumentOutOfRangeException.
                        txt = text.Substring(text.IndexOf(start) + start.Length);
                        // End is searched only after start, so a quote inside the start marker is
                        // skipped; e.g. `a:"Name","x"` with start `:"` and end `"` yields `Name`.
                        txt = txt.Substring(0, txt.IndexOf(end));
                        if (excludeMarkers)
                        {
                            return txt;
                        }
                        else
                        {
                            return start + txt + end;
                        }
                    }
                }

                //problem countered while processing so throw an error for outside-the-scope to handle
                else throw new Exception("GetValue - Could not extract from string \"" + text + "\" the value between \"" + start + "\" and \"" + end + "\".");
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        public class GetTemplatesPayload
        {
            public string source_language;
            public string target_language;
        }

        public class GetTemplateListResult
        {
            public string template_name;
            public string source_language;
            public string target_language;
            public string[] engines;
        }
        public class GetTemplateListPayload
        {
            public string source_language;
            public string target_language;
        }
        public class GetTemplatesResult
        {
            public string template_name;
            public string[] engines;
        }

        /// <summary>
        /// Serialized as the translate_v2 request body; error_empty_result is always sent as false
        /// by GetTranslation.
        /// </summary>
        public class GetTranslationPayloadv2
        {
            public string[] text;
            public string template_name;
            public bool error_empty_result;
        }

        /// <summary>
        /// qescore and qeprovider stay null when no provider score in [0,1] exists for the segment.
        /// </summary>
        public class TranslationResultModel
        {
            public string translation;

            public double? qescore;
            public string qeprovider;
        }

        /// <summary>
        /// Deserialized with MissingMemberHandling.Error, so any reply key without a field here
        /// makes GetTranslation fall back to Error.
        /// </summary>
        public class GetTranslationResultV2
        {
            public List<string> translated_text;
            public int provider_index;
            public int balancer;
            public string provider;
            public QE qe;
            public Usage usage;
        }

        public class Usage
        {
            public int symbols_count;
            public int in_tokens_count;
            public int out_tokens_count;
        }

        public class QE
        {
            /// <summary>
            /// Read in parallel with translated_text: messages[i] carries the scores for segment i.
            /// </summary>
            public List<Messages> messages;
            public Dictionary<string, TokenUsage> usage;
        }

        public class TokenUsage
        {
            public int prompt_tokens;
            public int completion_tokens;
        }

        public class Messages
        {
            /// <summary>
            /// Keyed by provider name; MapResults takes the first in-range entry.
            /// </summary>
            public Dictionary<string, Score> score;
            public Message message;
        }

        public class Score
        {
            public double score { get; set; }
            public TokenUsage usage { get; set; }
            public string prompt_error;
            public string error;
            public bool is_success;
            public bool lock_segment;
            public bool confirm_segment;
            public double success_score_value;
        }

        public class Message
        {
            public string source;
            public string target;
            public string source_language;
            public string target_language;
        }

        /// <summary>
        /// Fallback shape for replies that do not match GetTranslationResultV2.
        /// </summary>
        public class Error
        {
            public string error;
        }
    }
}
