/*
 * Sends requests to a remote translation service, putting the caller's token in a "token" header
 * on each request. Login and ListSupportedLanguagePairs both GET the templates-list URL. Login
 * only checks the status key of the reply. ListSupportedLanguagePairs scrapes the raw reply text
 * into groups of template names, one group per language pair. Translatev2 and BatchTranslatev2
 * pass through LookUpCmtv2 to GetTranslation. GetTranslation first calls templateIsGPT, an extra
 * POST, to choose a timeout, then posts the text. MapResults lines up the reply with the input
 * segments by index.
 */
using CyvoTix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalnoTro
{
    public class MTService : IMTService
    {
        /// <summary>
        /// The password itself is the token: if SendRequest2 reports the key "OK" within 100
        /// seconds, the same string is returned unchanged so the caller can keep it as the token.
        /// </summary>
        public string Login(string password, string endpoint)
        {
            var thisRequest = new Web.Request
            {
                method = Web.RequestMethod.GET,
                url = Storage.urlGetTemplatesList(endpoint),
                payloadType = Web.RequestPayloadType.EMPTY,
                Headers = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("token",password),
                },
            };

            var getUserResult = Web.SendRequest2(thisRequest, new TimeSpan(0, 0, 100));

            // Any other key yields null instead of throwing.
            if (getUserResult.Key != "OK")
            {
                return null;
            }

            return password;
        }

        /// <summary>
        /// Each list entry is a string[1][] whose inner array holds "source-target" first and that
        /// pair's template names after it, e.g. templates A (en→de), B (en→de) and C (en→fr) give
        /// [["en-de","A","B"]] and [["en-fr","C"]].
        /// </summary>
        public List<string[][]> ListSupportedLanguagePairs(string tokenCode, string endpoint)
        {
            // An empty token returns an empty list without sending any request.
            if (string.IsNullOrEmpty(tokenCode))
            {
                return new List<string[][]>();
            }

            var thisRequest = new Web.Request
            {
                method = Web.RequestMethod.GET,
                url = Storage.urlGetTemplatesList(endpoint),
                payloadType = Web.RequestPayloadType.EMPTY,
                Headers = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("token",tokenCode),
                },
            };

            var getTemplateListResult = Web.SendRequest(thisRequest, TimeSpan.FromSeconds(100));

            // A reply without "template_name" anywhere, such as an error body, produces an empty
            // list.
            if (getTemplateListResult.Contains("template_name"))
            {
                // Each chunk starts right after a "template_name" key, e.g.
                // `":"A","source_language":"en",...`; the text before the first key lacks
                // "source_language" and is skipped by the check below.
                var listOfTemplates = getTemplateListResult.Split(new string[] { "template_name" }, StringSplitOptions.RemoveEmptyEntries);
                var listOfLanguages = new List<string[][]>();

                foreach (var template in listOfTemplates)
                {
                    if (template.Contains("\"source_language\""))
                    {
                        // GetValue throws when a marker is absent, so a chunk missing
                        // "target_language" ends the whole listing with an exception.
                        var templateName = Storage.GetValue(template, ":\"", "\"");
                        var sourceLanguage = Storage.GetValue(template, "\"source_language\":\"", "\"");
                        var targetLanguage = Storage.GetValue(template, "\"target_language\":\"", "\"");

                        string[][] templateAndEngines = new string[1][];
                        templateAndEngines[0] = new string[2];
                        templateAndEngines[0][0] = sourceLanguage + "-" + targetLanguage;
                        templateAndEngines[0][1] = templateName;

                        // Arrays cannot grow, so a known pair gets a copy one slot longer with the
                        // new name appended, e.g. ["en-de","A"] becomes ["en-de","A","B"],
                        // replacing the old entry.
                        if (listOfLanguages.Any(x => x[0][0] == sourceLanguage + "-" + targetLanguage))
                        {
                            for (int i = 0; i < listOfLanguages.Count(); i++)
                            {
                                if (listOfLanguages[i][0][0] == sourceLanguage + "-" + targetLanguage)
                                {
                                    string[][] templateAndEnginesExtended = new string[1][];
                                    templateAndEnginesExtended[0] = new string[listOfLanguages[i][0].Length + 1];
                                    for (int l = 0; l < listOfLanguages[i][0].Length; l++)
                                    {
                                        templateAndEnginesExtended[0][l] = listOfLanguages[i][0][l];
                                    }
                                    templateAndEnginesExtended[0][listOfLanguages[i][0].Length] = templateName;
                                    listOfLanguages[i] = templateAndEnginesExtended;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // First template seen for this pair: stored as ["en-de","A"].
                            listOfLanguages.Add(templateAndEngines);
                        }
                    }

                }

                return listOfLanguages;

            }

            return new List<string[][]>();
        }

        /// <summary>
        /// Produces exactly one result per source segment, matched by index. A missing or null
        /// translation becomes an empty string. A null response gives empty translations with no
        /// scores.
        /// </summary>
        private static List<Storage.TranslationResultModel> MapResults(string[] sourceSegments, Storage.GetTranslationResultV2 response)
        {
            var mappedResults = new List<Storage.TranslationResultModel>();
            var translatedText = response?.translated_text;
            var qeMessages = response?.qe?.messages;

            for (var i = 0; i < sourceSegments.Length; i++)
            {
                string source = sourceSegments[i];
                var translation = translatedText != null && i < translatedText.Count ? (translatedText[i] ?? string.Empty) : string.Empty;
                double? qescore = null;
                string qeprovider = null;

                if (qeMessages != null && i < qeMessages.Count)
                {
                    var scores = qeMessages[i]?.score;

                    if (scores != null)
                    {
                        foreach (var score in scores)
                        {
                            var provider = score.Key;
                            var currentScore = score.Value?.score;

                            // The first provider, in dictionary enumeration order, whose score
                            // lies in [0,1] is kept; e.g. scores {p1: 1.5, p2: 0.8} skip p1 and
                            // take 0.8 from p2. A null Score object compares false and is skipped.
                            if (currentScore >= 0 && currentScore <= 1)
                            {
                                qescore = currentScore;
                                qeprovider = provider;
                                break;
                            }
                        }
                    }
                }

                mappedResults.Add(new Storage.TranslationResultModel
                {
                    translation = translation,
                    qescore = qescore,
                    qeprovider = qeprovider
                });
            }

            return mappedResults;
        }

        /// <summary>
        /// Wraps the input as a one-element batch. MapResults returns one result per segment, so
        /// index 0 always exists. An empty token gives null before any request is made.
        /// </summary>
        public Storage.TranslationResultModel Translatev2(string tokenCode, string input, string srcLangCode, string trgLangCode, string model, string endpoint)
        {
            if (string.IsNullOrEmpty(tokenCode))
            {
                return null;
            }

            var translationResult = LookUpCmtv2(new[] { input }, tokenCode, model, srcLangCode, trgLangCode, endpoint);
            var mappedResults = MapResults(new[] { input }, translationResult);

            return mappedResults[0];
        }

        /// <summary>
        /// The result count equals the input count, however many translations the service returns.
        /// </summary>
        public List<Storage.TranslationResultModel> BatchTranslatev2(string tokenCode, List<string> input, string srcLangCode, string trgLangCode, string model, string endpoint)
        {
            if (string.IsNullOrEmpty(tokenCode))
            {
                return null;
            }

            var mappedResults = new List<Storage.TranslationResultModel>();
            var translationResult = LookUpCmtv2(input.ToArray(), tokenCode, model, srcLangCode, trgLangCode, endpoint);
            mappedResults = MapResults(input.ToArray(), translationResult);

            return mappedResults;
        }

        /// <summary>
        /// The exact-type check separates the two shapes GetTranslation returns. Anything else is
        /// cast to Error, and its text fills both of the first two MTException arguments.
        /// </summary>
        private Storage.GetTranslationResultV2 LookUpCmtv2(string[] sourcetext, string token, string template, string srcLangCode, string trgLangCode, string endpoint)
        {
            var translation = GetTranslation(template, token, sourcetext, srcLangCode, trgLangCode, endpoint);

            if (translation.GetType() == typeof(Storage.GetTranslationResultV2))
            {
                return (Storage.GetTranslationResultV2)translation;
            }

            throw new RentaZo.MTInterfaces.MTException(
                    ((Storage.Error)translation).error,
                        
                    ((Storage.Error)translation).error,
                    null);
        }

        /// <summary>
        /// Posts the lowercased language pair to get-templates and takes the engine list of the
        /// first entry whose template_name matches exactly. For example, "OpenAI-GPT4" (contains
        /// "gpt" and "openai") or "MyOpenAIProvider" returns true. A template that is not found, or
        /// has no engines, returns false.
        /// </summary>
        private static bool templateIsGPT(string source, string target, string _userToken, string template, string endpoint)
        {
            //check if the model is one of the new GPT llm models
            var thisRequest = new Web.Request
            {
                method = Web.RequestMethod.POST,
                url = Storage.urlGetTemplates(endpoint),
                payloadType = Web.RequestPayloadType.JSON,
                payloadJson = JsonConvert.SerializeObject(new Storage.GetTemplateListPayload
                {
                    source_language = source.ToLowerInvariant(),
                    target_language = target.ToLowerInvariant()
                }),
                Headers = new List<KeyValuePair<string, string>>()
                        {
                            new KeyValuePair<string, string>("token", _userToken),
                        },
            };

            var getTemplateList = Web.SendRequest(thisRequest, new TimeSpan(0, 0, 100));

            // A reply that is not a JSON array makes this throw, which stops GetTranslation before
            // the translation request is sent.
            var templatesResult = JsonConvert.DeserializeObject<List<Storage.GetTemplatesResult>>(getTemplateList);
            List<string> engines = new List<string>();

            foreach (var listedTemplate in templatesResult)
            {
                if (listedTemplate.template_name == template)
                {
                    engines = listedTemplate.engines.ToList();

                    break;
                }
            }

            if (engines.Count > 0)
            {
                //if engine name contains gpt and openai, or if engine name is openaiprovider
                if (engines.Any(x =>
                        (x.ToLowerInvariant().Contains("gpt") && x.ToLowerInvariant().Contains("openai"))
                        || x.ToLowerInvariant().Contains("openaiprovider")
                ))
                {
                    return true;
                }

                return false;
            }

            return false;

        }

        /// <summary>
        /// Returns either a GetTranslationResultV2 or a Storage.Error. The source and target codes
        /// only feed the timeout check; the translation payload carries just the template name and
        /// the text.
        /// </summary>
        public static object GetTranslation(string template, string userToken, string[] textToTranslate, string source, string target, string endpoint)
        {
            var thisRequest = new Web.Request
            {
                method = Web.RequestMethod.POST,
                url = Storage.urlGetTranslationv2(endpoint),
                payloadType = Web.RequestPayloadType.JSON,
                payloadJson = JsonConvert.SerializeObject(new Storage.GetTranslationPayloadv2
                {
                    template_name = template,
                    text = textToTranslate,
                    error_empty_result = false
                }),
                Headers = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("token",userToken),
            },
            };

            TimeSpan timeout;

            // This check is an extra round trip on every translation call.
            if (templateIsGPT(source, target, userToken, template, endpoint))
            {
                //if the model is one of the new GPT llm models, set the timeout to 3000 seconds
                timeout = TimeSpan.FromSeconds(3000);
            }
            else
            {
                timeout = TimeSpan.FromSeconds(100);
            }

            var getUserResult = Web.SendRequest(thisRequest, timeout);

            // MissingMemberHandling.Error makes any JSON property not declared on
            // GetTranslationResultV2, such as "error", throw, which sends error bodies to the
            // catch branch.
            var SerializedSettings = new JsonSerializerSettings()
            {
                MissingMemberHandling = MissingMemberHandling.Error
            };
            try
            {
                return JsonConvert.DeserializeObject<Storage.GetTranslationResultV2>(getUserResult, SerializedSettings);
            }
            catch
            {
                // The fallback uses default settings, so unknown fields are ignored. A body that
                // is not JSON at all throws here as well.
                return JsonConvert.DeserializeObject<Storage.Error>(getUserResult);
            }

        }
    }
}
