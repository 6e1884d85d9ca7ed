/*
 * Translates segments for one source and target language pair with the options chosen in settings.
 * Each call maps the host's language codes through threeToTwoLetterCode, finds the entry for that
 * pair in SelectedLanguagesAndFormatting, and splits it into a model code and a
 * tags-and-formatting option. It then converts the segments to plain text or HTML to match that
 * option, sends them through GalnoTroHelper, and rebuilds segments from the replies. Failures do
 * not propagate: both translate methods return results that carry an MTException instead. Between
 * calls the session keeps only the readonly fields set by its constructor.
 */
using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using RentaZo.Addins.Common.Framework;
using Newtonsoft.Json;
using System.Net.Http;
using System.Web;
using System.Xml;
using RentaZo.Addins.Common.Utils;
using static GalnoTro.Storage;

namespace IxviRix
{
    public class QuavaFenSession : ISession, IDisposable
    {
        /// <summary>
        /// Host language codes, kept as given; every translate call maps them to service codes
        /// again.
        /// </summary>
        private readonly string srcLangCode;
        private readonly string trgLangCode;
        /// <summary>
        /// Settings from the engine; SelectedLanguagesAndFormatting is read again on every
        /// translate call.
        /// </summary>
        private readonly QuavaFenOptions options;

        /// <summary>
        /// Maps host language codes, some with a region suffix, to the codes sent to the service
        /// and used in the settings lookup. Several entries map to themselves, and some add a
        /// script or region subtag, so despite the name the value is not always two letters. The
        /// dictionary is static and public, and every session shares it.
        /// </summary>
        public static Dictionary<string, string> threeToTwoLetterCode = new Dictionary<string, string>(){

                                {"afr", "af"},
                                {"aka", "ak"},
                                {"alb", "sq"},
                                {"alb-AL", "sq-AL"},
                                {"alb-XK", "sq-XK"},
                                {"alb-MK", "sq-MK"},
                                {"alb-ME", "sq-ME"},
                                {"amh", "am"},
                                {"ara", "ar"},
                                {"ara-DZ", "ar-DZ"},
                                {"ara-BH", "ar-BH"},
                                {"ara-EG", "ar-EG"},
                                {"ara-IQ", "ar-IQ"},
                                {"ara-JO", "ar-JO"},
                                {"ara-KW", "ar-KW"},
                                {"ara-LB", "ar-LB"},
                                {"ara-LY", "ar-LY"},
                                {"ara-MA", "ar-MA"},
                                {"ara-OM", "ar-OM"},
                                {"ara-QA", "ar-QA"},
                                {"ara-SA", "ar-SA"},
                                {"ara-SY", "ar-SY"},
                                {"ara-TN", "ar-TN"},
                                {"ara-AE", "ar-AE"},
                                {"ara-YE", "ar-YE"},
                                {"arg", "an"},
                                {"ocs", "oc-ES"},
                                {"hye", "hy"},
                                {"asm", "as"},
                                {"ast", "ast"},
                                {"azf", "azf"},
                                {"aze", "aze"},
                                {"bxg", "bxg"},
                                {"baq", "eu"},
                                {"bel", "be"},
                                {"ben", "ben"},
                                {"ben-BD", "ben-BD"},
                                {"ben-IN", "ben-IN"},
                                {"bis", "bi"},
                                {"boc", "bs-Cyrl"},
                                {"bos", "bs-Latn"},
                                {"bre", "br"},
                                {"bul", "bg"},
                                {"mya", "my"},
                                {"cat", "ca"},
                                {"ceb", "ceb"},
                                {"chr", "chr"},
                                {"ctd", "ctd"},
                                {"zho-HK", "zh-HK"},
                                {"zho-MO", "zh-MO"},
                                {"zho-CN", "zh-CN"},
                                {"zho-SG", "zh-SG"},
                                {"zho-TW", "zh-TW"},
                                {"cho", "cho"},
                                {"chk", "chk"},
                                {"hrv", "hr"},
                                {"cze", "cs"},
                                {"dan", "da"},
                                {"prs", "prs"},
                                {"din", "din"},
                                {"dut", "nl"},
                                {"dut-BE", "nl-BE"},
                                {"dut-NL", "nl-NL"},
                                {"eng", "en"},
                                {"eng-AU", "en-AU"},
                                {"eng-BZ", "en-BZ"},
                                {"eng-CA", "en-CA"},
                                {"eng-CB", "en-029"},// Caribbean English
                                {"eng-IE", "en-IE"},
                                {"eng-JM", "en-JM"},
                                {"eng-NZ", "en-NZ"},
                                {"eng-PH", "en-PH"},
                                {"eng-ZA", "en-ZA"},
                                {"eng-TT", "en-TT"},
                                {"eng-GB", "en-GB"},
                                {"eng-US", "en-US"},
                                {"eng-ZW", "en-ZW"},
                                {"epo", "eo"},
                                {"est", "et"},
                                {"fat", "fat"},
                                {"fas", "fas"},
                                {"fij", "fj"},
                                {"fil", "fil"},
                                {"fin", "fi"},
                                {"vls", "vls"},
                                {"fre", "fr"},
                                {"fre-02", "fr-002"},
                                {"fre-BE", "fr-BE"},
                                {"fre-CA", "fr-CA"},
                                {"fre-FR", "fr-FR"},
                                {"fre-LU", "fr-LU"},
                                {"fre-MC", "fr-MC"},
                                {"fre-MA", "fr-MA"},
                                {"fre-CH", "fr-CH"},
                                {"fry", "fy"},
                                {"ful", "ff"},
                                {"gla", "gd"},
                                {"glg", "gl"},
                                {"kat", "ka"},
                                {"ger", "de"},
                                {"ger-AT", "de-AT"},
                                {"ger-DE", "de-DE"},
                                {"ger-LI", "de-LI"},
                                {"ger-LU", "de-LU"},
                                {"ger-CH", "de-CH"},
                                {"gre", "el"},
                                {"kal", "kl"},
                                {"grn", "gn"},
                                {"guj", "gu"},
                                {"hat", "ht"},
                                {"hau", "ha"},
                                {"haw", "haw"},
                                {"haz", "haz"},
                                {"heb", "he"},
                                {"hil", "hil"},
                                {"hin", "hi"},
                                {"hmn", "hmn"},
                                {"hun", "hu"},
                                {"ice", "is"},
                                {"ibo", "ig"},
                                {"ilo", "ilo"},
                                {"ind", "id"},
                                {"gle", "ga"},
                                {"ita", "it"},
                                {"ita-IT", "it-IT"},
                                {"ita-CH", "it-CH"},
                                {"jpn", "ja"},
                                {"jav", "jv"},
                                {"kea", "kea"},
                                {"kan", "kn"},
                                {"ksw", "kar"},
                                {"kas", "ks"},
                                {"kyu", "kyu-Latn"},
                                {"eky", "eky-Mymr"},
                                {"kaz", "kk"},
                                {"khm", "km"},
                                {"gil", "gil"},
                                {"qqq", "tlh"},
                                {"kor", "ko"},
                                {"ckb", "ku-Arab"},
                                {"kmr", "ku-Cyrl"},
                                {"kur", "ku-Latn"},
                                {"kir", "ky"},
                                {"lao", "lo"},
                                {"lat", "la"},
                                {"lav", "lv"},
                                {"lin", "ln"},
                                {"lit", "lt"},
                                {"ltz", "lb"},
                                {"ymm", "ymm"},
                                {"mac", "mk"},
                                {"mlg", "mg"},
                                {"msa", "ms"},
                                {"mal", "ml"},
                                {"mlt", "mt"},
                                {"mno", "mnk-Arab"},
                                {"mnk", "mnk-Latn"},
                                {"mri", "mi"},
                                {"mar", "mr"},
                                {"mah", "mh"},
                                {"fit", "fit"},
                                {"mol", "mo"},
                                {"mnw", "mnw"},
                                {"khk", "mn-Cyrl"},
                                {"cgy", "cg-Cyrl"},
                                {"cgl", "cg-Latn"},
                                {"nau", "na"},
                                {"nav", "nv"},
                                {"nep", "ne"},
                                {"nor", "no"},
                                {"nnb", "nb"},
                                {"nno", "nn"},
                                {"oci", "oc"},
                                {"ori", "ori"},
                                {"orm", "om"},
                                {"pbu", "ps"},
                                {"pdc", "pdc"},
                                {"pis", "pis"},
                                {"pon", "pon"},
                                {"pol", "pl"},
                                {"por", "pt"},
                                {"por-BR", "pt-BR"},
                                {"por-PT", "pt-PT"},
                                {"pan", "pa"},
                                {"pnb", "pa-Arab"},
                                {"quz", "quz"},
                                {"rki", "rki"},
                                {"rhg", "rhg"},
                                {"rum", "ro"},
                                {"run", "rn"},
                                {"rus", "ru"},
                                {"kin", "rw"},
                                {"smo", "sm"},
                                {"san", "sa"},
                                {"scc", "sr-Cyrl"},
                                {"scr", "sr-Latn"},
                                {"sot", "st"},
                                {"shn", "shn"},
                                {"sin", "si"},
                                {"slo", "sk"},
                                {"slv", "sl"},
                                {"som", "so"},
                                {"som-DJ", "so-DJ"},
                                {"som-ET", "so-ET"},
                                {"som-KE", "so-KE"},
                                {"som-SO", "so-SO"},
                                {"spa", "es"},
                                {"spa-AR", "es-AR"},
                                {"spa-BO", "es-BO"},
                                {"spa-CL", "es-CL"},
                                {"spa-CO", "es-CO"},
                                {"spa-CR", "es-CR"},
                                {"spa-DO", "es-DO"},
                                {"spa-EC", "es-EC"},
                                {"spa-SV", "es-SV"},
                                {"spa-GT", "es-GT"},
                                {"spa-HN", "es-HN"},
                                {"spa-M9", "es-419"},//Latin American Spanish
                                {"spa-MX", "es-MX"},
                                {"spa-NI", "es-NI"},
                                {"spa-PA", "es-PA"},
                                {"spa-PY", "es-PY"},
                                {"spa-PE", "es-PE"},
                                {"spa-PR", "es-PR"},
                                {"spa-ES", "es-ES"},
                                {"spa-US", "es-US"},
                                {"spa-UY", "es-UY"},
                                {"spa-VE", "es-VE"},
                                {"pga", "pga"},
                                {"sun", "su"},
                                {"swa", "swa"},
                                {"swe", "sv"},
                                {"swe-FI", "sv-FI"},
                                {"swe-SE", "sv-SE"},
                                {"tgl", "tl"},
                                {"tgk", "tg-Cyrl"},
                                {"tzm", "tzm"},
                                {"tam", "ta"},
                                {"tat", "tt"},
                                {"tel", "te"},
                                {"tdt", "tdt"},
                                {"tha", "th"},
                                {"tir", "ti-ET"},
                                {"tpi", "tpi"},
                                {"ton", "to"},
                                {"tcs", "tcs"},
                                {"tsn", "tsn"},
                                {"tur", "tr"},
                                {"tuk", "tk-Latn"},
                                {"tvl", "tvl"},
                                {"twi", "tw"},
                                {"ukr", "uk"},
                                {"urd", "ur"},
                                {"uzn", "uz-Cyrl"},
                                {"uzb", "uz-Latn"},
                                {"vie", "vi"},
                                {"wel", "cy"},
                                {"wol", "wo"},
                                {"xho", "xh"},
                                {"yid", "yi"},
                                {"yor", "yo"},
                                {"zul", "zu"}};

        /// <summary>
        /// Stores the codes and options without checking them. An unmapped code or a missing pair
        /// is found only when a translate method runs.
        /// </summary>
        public QuavaFenSession(string srcLangCode, string trgLangCode, QuavaFenOptions options)
        {
            this.srcLangCode = srcLangCode;
            this.trgLangCode = trgLangCode;
            this.options = options;
        }
        
        /// <summary>
        /// Uses the dictionary indexer, so a code without an entry throws KeyNotFoundException.
        /// Both translate methods catch it and return it as a failed result.
        /// </summary>
        public string threeLetterCodeToTwoLetterCode(string threeLetterCode)
        {
            return QuavaFenSession.threeToTwoLetterCode[threeLetterCode];
        }

        public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
        {
            // Created before the try so that the catch can attach the exception to this same
            // object.
            TranslationResult result = new TranslationResult();
            try
            {
                String model = "";
                string tagOption = "";

                // The mapped codes serve both the settings lookup below and the service request.
                string src = threeLetterCodeToTwoLetterCode(srcLangCode);
                string trg = threeLetterCodeToTwoLetterCode(trgLangCode);

                // Entries are expected in the form pair;model;option, for example en-de;m1;All.
                // The match is a case-insensitive prefix on src-trg plus the semicolon, so en-de
                // does not also match an entry for en-de-CH. When no entry matches, the method
                // returns at once with an explanatory error and sends no request.
                if (!options.GeneralSettings.SelectedLanguagesAndFormatting.Any(x => x.StartsWith(src + "-" + trg + ";", StringComparison.InvariantCultureIgnoreCase)))
                {
                    var ex = new Exception("Language pair " + srcLangCode + "-" + trgLangCode + " is not set up in your CMT account. Try setting up a template for this language pair in https://console.mtservice.example and try again.");
                    ex.Source = "RentaZo.IxviRix";
                    result = new TranslationResult();
                    result.Exception = new MTException(ex.Message, ex.Message, ex);
                    return result;
                }

                // When several entries share the pair, First takes the earliest one in list order.
                string modelFull = options.GeneralSettings.SelectedLanguagesAndFormatting.First(x => x.StartsWith(src + "-" + trg + ";", StringComparison.InvariantCultureIgnoreCase));

                // The string contains a language pair, model code and an option for tags and formatting.
                // We need to strip the first two elements from the string to get at the third one.
                model = modelFull.Substring((modelFull.IndexOf(";") + 1));
                tagOption = model.Substring((model.IndexOf(";") + 1));
                // Trace for en-de;m1;All: the first Substring leaves m1;All, tagOption becomes
                // All, and model becomes m1. An entry with only one semicolon makes IndexOf return
                // -1 here, so Substring throws ArgumentOutOfRangeException and the catch turns it
                // into an error result.
                model = model.Substring(0, model.IndexOf(";"));

                // The outgoing format depends on tagOption: plain text for None, HTML for the
                // other two options.
                string input = createTextFromSegment(segm, tagOption);

                // Logs in and translates in one helper call, with the mapped codes and the model
                // taken from the entry.
                var ResultModel = GalnoTroHelper.Translatev2(options, input, src, trg, model);

                // The original segment supplies the inline tags that the rebuilt translation
                // reuses, and tagOption picks the same format that was used for the input.
                result.Translation = createSegmentFromResult(segm, ResultModel.translation, tagOption);
                result.Info = "CMT Template: " + model + " | Tags & Formatting: " + tagOption;
                // qescore is optional in the reply. Confidence is set only when the service
                // returned a score, and the provider name only when it is non-empty.
                if(ResultModel.qescore != null)
                {
                    result.Confidence = (double)ResultModel.qescore;
                }
                if(ResultModel.qeprovider != null && ResultModel.qeprovider != "")
                {
                    result.ConfidenceProviderName = ResultModel.qeprovider;
                }
            }
            catch (Exception ex)
            {
                // Every exception raised in the try ends here, including a missing language code,
                // a malformed settings entry or a failed request. The second text adds the
                // exception message in parentheses.
                const string ErrorMessage = "A network error occured";
                result.Exception = new MTException(
                    string.Format(ErrorMessage, ex.Message),
                    string.Format("A network error occured ({0}).", ex.Message),
                    ex
                );
            }
            return result;
        }

        public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
        {
            // One result slot per input segment. Slots stay null until they are filled, which the
            // catch relies on.
            TranslationResult[] allResults = new TranslationResult[segs.Length];
            string src, trg, tagOption;
            try
            {
                String model = "";
                tagOption = "";

                // A code without an entry throws here, before any request, and the catch then
                // fills every slot with that error.
                src = threeLetterCodeToTwoLetterCode(srcLangCode);
                trg = threeLetterCodeToTwoLetterCode(trgLangCode);

                // If the user has not set up the chosen language pair in CMT, we'll return an exception telling him so as all translations will fail.
                if (!options.GeneralSettings.SelectedLanguagesAndFormatting.Any(x => x.StartsWith(src + "-" + trg + ";", StringComparison.InvariantCultureIgnoreCase)))
                {
                    var ex = new Exception("Language pair " + srcLangCode + "-" + trgLangCode + " is not set up in your CMT account. Try setting up a template for this language pair in https://console.mtservice.example and try again.");
                    ex.Source = "RentaZo.IxviRix";
                    // Every slot gets the same error, because no segment can be translated without
                    // a configured pair.
                    for (int j = 0; j < allResults.Length; j++)
                    {
                        allResults[j] = new TranslationResult();
                        allResults[j].Exception = new MTException(ex.Message, ex.Message, ex);
                    }
                    return allResults;
                }

                string modelFull = options.GeneralSettings.SelectedLanguagesAndFormatting.First(x => x.StartsWith(src + "-" + trg + ";", StringComparison.InvariantCultureIgnoreCase));

                // The string contains a language pair, model code and an option for tags and formatting.
                // We need to strip the first two elements from the string to get at the third one.
                model = modelFull.Substring((modelFull.IndexOf(";") + 1));
                // Same split as in the single-segment method; a malformed entry throws on the next
                // line, and every slot receives the error.
                tagOption = model.Substring((model.IndexOf(";") + 1));
                model = model.Substring(0, model.IndexOf(";"));

                // Every segment is converted with the same option, and the inputs keep the order
                // of segs.
                List<string> inputs = segs.Select(s => createTextFromSegment(s, tagOption)).ToList();

                // Splits the list into batches internally and returns the replies joined in input
                // order. An empty segs array sends nothing and yields an empty result array.
                var allResultModels = GalnoTroHelper.BatchTranslatev2(options, inputs, src, trg, model);


                // The i-th reply is paired with segs[i], which relies on the service returning one
                // reply per input, in the same order.
                int i = 0;
                foreach (var ResultModel in allResultModels)
                {
                    allResults[i] = new TranslationResult();
                    allResults[i].Translation = createSegmentFromResult(segs[i], ResultModel.translation, tagOption);
                    // Info names the model and option from settings, so it is the same for every
                    // segment in the batch.
                    allResults[i].Info = "CMT Template: " + model + " | Tags & Formatting: " + tagOption;
                    if (ResultModel.qescore != null)
                    {
                        allResults[i].Confidence = (double)ResultModel.qescore;
                    }
                    if (ResultModel.qeprovider != null && ResultModel.qeprovider != "")
                    {
                        allResults[i].ConfidenceProviderName = ResultModel.qeprovider;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                // After a failure every slot carries the exception, including slots already
                // translated before the throw; empty slots get a new result first.
                for (int i = 0; i < allResults.Length; i++)
                {
                    if(allResults[i] == null)
                    {
                        allResults[i] = new TranslationResult();
                    }
                    allResults[i].Exception = new MTException(ex.Message, ex.Message, ex);
                }
            }
            return allResults;
        }
        /// <summary>
        /// Parsed form of the tags-and-formatting option text from a settings entry.
        /// </summary>
        public enum FormattingOption
        {
            None, Formatting, All
        }

        /// <summary>
        /// Both localized option texts are mapped back through LocalizationHelper, so the
        /// comparison is normally against the English All and Only Formatting, with case ignored.
        /// Example: only formatting gives Formatting, while None, an empty string or any other text
        /// gives None. It needs the localization environment, and a failure here is caught by the
        /// translate methods.
        /// </summary>
        private static FormattingOption GetOption(string o)
        {
            var translatedFormattingOptionAll = LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionAll");
            translatedFormattingOptionAll = LocalizationHelper.Instance.MatchResourceStringToRealValueString(translatedFormattingOptionAll);
            var translatedFormattingOptionOnlyFormatting = LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionOnlyFormatting");
            translatedFormattingOptionOnlyFormatting = LocalizationHelper.Instance.MatchResourceStringToRealValueString(translatedFormattingOptionOnlyFormatting);

            if (o.ToLowerInvariant() == translatedFormattingOptionAll.ToLowerInvariant())
            {
                return FormattingOption.All;
            }
            else if (o.ToLowerInvariant() == translatedFormattingOptionOnlyFormatting.ToLowerInvariant())
            {
                return FormattingOption.Formatting;
            } else
            {
                return FormattingOption.None;
            }
        }

        

        /// <summary>
        /// Rebuilds a host segment from the service output using the original segment's inline
        /// tags. The branch follows the same option that chose the input format in
        /// createTextFromSegment, so the reply is read in the form in which it was sent.
        /// </summary>
        static Segment createSegmentFromResult(Segment originalSegment, string translatedText, string formattingAndTagOption)
        {
            
            FormattingOption f = GetOption(formattingAndTagOption);

            Segment result;


            if (f == FormattingOption.None)
            {
                // Unformatted translation output with tags, resulting segment will contain plaintext and inline tags, no formatting.
                // First, we force transform the translation output to a plain segment object 
                result = SegmentBuilder.CreateFromTrimmedStringAndITags(translatedText, originalSegment.ITags);
            }
            else if(f == FormattingOption.Formatting)
            {
                // in this case, we deal with the segment plus inline tags as well as html tags for formatting

                // first, turn the translation output into a segment including converting html formatting tags to inline tags
                Segment formattedSegment = SegmentHtmlConverter.ConvertHtml2Segment(translatedText, originalSegment.ITags);

                // Then we create a segment builder object to append the segment and use it to convert to a segment
                SegmentBuilder builder = new SegmentBuilder();
                // The converted content goes in first, so the restored tags that follow all come
                // after it.
                builder.AppendSegment(formattedSegment);

                // There is a function included to append an inline tag to the segment, always and simply at the end so that is what we'll use to restore protected tags.
                foreach(var tag in originalSegment.ITags)
                {
                    // Each original inline tag is appended once, in the order of
                    // originalSegment.ITags.
                    builder.AppendInlineTag(tag);
                }
                result = builder.ToSegment();
            
                // This branch returns directly; the other two branches fall through to the shared
                // return below.
                return result;
            }
            else
            {
                // The highest complexity, we deal with both formatting i.e. bold, italics, etc. and protected words, numbers, fragments
                // First we turn the translation output into a segment that includes both (html) formatting and inline tags
                result = SegmentHtmlConverter.ConvertHtml2Segment(translatedText, originalSegment.ITags);  
            }

            return result;
        }

        /// <summary>
        /// Chooses the outgoing text format. Formatting and All both produce HTML and differ only
        /// in the first flag passed to ConvertSegment2Html, while any other option sends
        /// segment.PlainText.
        /// </summary>
        string createTextFromSegment(Segment segment, string formattingAndTagOption)
        {
            // If we do not need to deal with tags or formatting, we can strip all tags and return the plaintext
           FormattingOption f = GetOption(formattingAndTagOption);
            if(f == FormattingOption.Formatting)
            {
                return SegmentHtmlConverter.ConvertSegment2Html(segment, false, true);
            }
            if(f == FormattingOption.All)
            {
                return SegmentHtmlConverter.ConvertSegment2Html(segment, true, true);
            }

            return segment.PlainText;
        }

        /// <summary>
        /// Nothing to release: the service proxy belongs to GalnoTroHelper, not to the session.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
