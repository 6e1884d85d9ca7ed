/*
 * String and ContentType helpers for the MSG converter. They split text into lines and join lines
 * back, search text for a semicolon-separated list of phrases with one case-insensitive regex, and
 * sort content types into main or sub-mail headers. They also map a sub-mail header type to its
 * configured phrase list and to its field-name type. SearchPhrasesInText orders the phrases
 * longest first, builds a single pattern from them, picks one match, and splits the text around
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.MSG
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// NewLineCharacterCount is the length of NewLineCharacters.
        /// </summary>
        public const int NewLineCharacterCount = 2;
        public const string NewLineCharacters = "\r\n";

        /// <summary>
        /// StringReader.ReadLine ends a line at \r\n, \n or \r and adds no empty line after a final
        /// line break, e.g. "a\r\nb\r\n" gives ["a","b"], "a\r\n\r\n" gives ["a",""] and "" gives
        /// an empty array.
        /// </summary>
        public static string[] SplitToArrayOfLines(this string input)
        {
            List<string> result = new List<string>();

            using (StringReader reader = new StringReader(input))
            {
                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    result.Add(line);
                }
            }

            return result.ToArray();
        }
        /// <summary>
        /// Uses AppendLine between elements but not after the last one, so an empty array gives ""
        /// and a trailing line break lost by SplitToArrayOfLines is not restored.
        /// </summary>
        public static string ConvertToString(this string[] input)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < input.Length; i++)
            {
                string line = input[i];
                sb.Append(line);

                if (i < input.Length - 1)
                {
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Returns FoundPhrase false, with the other fields unset, when the list has no non-blank
        /// phrase or nothing matches. Otherwise the text is split into the part before the match,
        /// the matched text (with any colon and spaces) and the part after it.
        /// </summary>
        public static PhraseSearchResult SearchPhrasesInText(this string text, string phrases, bool isFieldName)
        {
            string[] searchPhrases = phrases.Split(new string[] { ";" }, StringSplitOptions.None);

            //We can be sure that there are some empty strings in the array because of the Configuration class.
            List<string> orderedPhrases = searchPhrases.Where(l => !string.IsNullOrWhiteSpace(l))
                                                 .OrderByDescending(l => l.Length)
                                                 .ToList();
            if (orderedPhrases.Count == 0)
            {
                return new PhraseSearchResult { FoundPhrase = false };
            }

            string regexString = getRegexStringFromPhrases(orderedPhrases, isFieldName);

            MatchCollection matches = Regex.Matches(text, regexString, RegexOptions.IgnoreCase);

            if (matches.Count == 0)
            {
                return new PhraseSearchResult { FoundPhrase = false };
            }

            Match finalMatch = getProperMatch(matches, isFieldName);

            PhraseSearchResult psr = new PhraseSearchResult();

            psr.FoundPhrase = true;
            psr.BeforePhrase = text.Substring(0, finalMatch.Index);
            psr.AfterPhrase = text.Substring(finalMatch.Index + finalMatch.Length);
            psr.PhraseInSubject = text.Substring(finalMatch.Index, finalMatch.Length);

            return psr;
        }

        /// <summary>
        /// For field names, ["From"] gives "((From)(\s)*(:)*(\s)*)", i.e. the phrase followed by
        /// optional spaces and colons. Otherwise that group may repeat, and it must be followed by
        /// a phrase with at least one colon, so "RE: RE: Hi" with "RE" matches "RE: RE: " as a
        /// whole.
        /// </summary>
        static string getRegexStringFromPhrases(List<string> orderedPhrases, bool isFieldName)
        {
            StringBuilder sb = new StringBuilder();
            string phrasesConcatenatedForRegex = concatenatePhrasesForRegex(orderedPhrases);

            sb.Append(@"((");
            sb.Append(phrasesConcatenatedForRegex);
            sb.Append(@")(\s)*(:)*(\s)*)");

            if (!isFieldName)
            {
                sb.Append(@"*(\s)*(");
                sb.Append(phrasesConcatenatedForRegex);
                sb.Append(@")(:)+(\s)*");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Phrases are joined with "|" in the given order, so longer phrases come first among the
        /// regex alternatives.
        /// </summary>
        static string concatenatePhrasesForRegex(List<string> orderedPhrases)
        {
            StringBuilder sb = new StringBuilder();

            //We join phrases with an or expression.
            for (int i = 0; i < orderedPhrases.Count; i++)
            {
                string phrase = orderedPhrases[i];
                sb.Append(phrase);

                if (i < orderedPhrases.Count - 1)
                {
                    sb.Append(@"|");
                }
            }

            return sb.ToString();
        }

        static Match getProperMatch(MatchCollection matches, bool isFieldName)
        {
            Match finalMatch = null;

            //If it's fieldname that is searched, then the first match will be the field. (The first phrase in the list is the fieldname.)
            //Example list: "Subject;tárgy;megjegyzés;fájl"
            if (isFieldName)
            {
                // For a field-name search, the leftmost match is used.
                finalMatch = matches[0];
            }
            else //If it isn't fieldname but longer depend phrase, then we search the longest phrase.
            {
                //Sometimes in an abbreviation one phrase is a part of another phrase.
                //Example abbreviation: "REF: 123456789"
                //Expected phrase: "REF:"
                //These example shows that:
                //"REF: 123456789 REF: My subject" - in this case the abbreviation has been identified but the phrase "REF" was not identified.
                //"REF: 123456789" - in this case the abbreviation nor the phrase has been identified.
                int tempLength = 0;
                for (int i = 0; i < matches.Count; i++)
                {
                    // The >= comparison makes a later match of equal length replace an earlier
                    // one, so the last of the longest matches wins.
                    if (matches[i].Length >= tempLength)
                    {
                        tempLength = matches[i].Length;
                        finalMatch = matches[i];
                    }
                }
            }

            return finalMatch;
        }

        /// <summary>
        /// True for every sub-mail header type, including the field-name and subject-abbreviation
        /// types. False for main types, bodies, UnKnown and OtherLeaf, and any other value throws.
        /// </summary>
        static public bool IsSubMailHeaderValue(this ContentType contentType)
        {
            switch (contentType)
            {
                case ContentType.SubMailFrom:
                case ContentType.SubMailFromFieldName:
                case ContentType.SubMailSent:
                case ContentType.SubMailSentFieldName:
                case ContentType.SubMailTo:
                case ContentType.SubMailToFieldName:
                case ContentType.SubMailCc:
                case ContentType.SubMailCcFieldName:
                case ContentType.SubMailBcc:
                case ContentType.SubMailBccFieldName:
                case ContentType.SubMailSubject:
                case ContentType.SubMailSubjectFieldName:
                case ContentType.SubMailSubjectAbbreviation:
                case ContentType.SubmailOtherHeader:
                    return true;
                case ContentType.MainFrom:
                case ContentType.MainSent:
                case ContentType.MainTo:
                case ContentType.MainCc:
                case ContentType.MainBcc:
                case ContentType.MainSubject:
                case ContentType.MainSubjectAbbreviation:
                case ContentType.MainOtherHeader:
                case ContentType.MainBody:
                case ContentType.SubMailBody:
                case ContentType.UnKnown:
                case ContentType.OtherLeaf:
                    return false;
                default:
                    throw new NotImplementedException("This case isn't implemented.");
            }
        }

        /// <summary>
        /// True only for the six sub-mail value types that have their own field-name type; every
        /// other value returns false and never throws.
        /// </summary>
        public static bool SubHeaderElementWithFieldName(this ContentType contentType)
        {
            switch (contentType)
            {
                case ContentType.SubMailFrom:
                case ContentType.SubMailSent:
                case ContentType.SubMailTo:
                case ContentType.SubMailCc:
                case ContentType.SubMailBcc:
                case ContentType.SubMailSubject:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the subject uses isFieldName: it selects the Subject phrase list or the
        /// SubjectPrefixes list. Types other than the six sub-mail value types throw.
        /// </summary>
        static public string ReturnSpecificPhraseList(this ContentType contentType, MSGConfiguration config, bool isFieldName)
        {
            switch (contentType)
            {
                case ContentType.SubMailFrom:
                    return config.From;
                case ContentType.SubMailSent:
                    return config.Sent;
                case ContentType.SubMailTo:
                    return config.To;
                case ContentType.SubMailCc:
                    return config.Cc;
                case ContentType.SubMailBcc:
                    return config.BCC;
                case ContentType.SubMailSubject:
                    if (isFieldName)
                    {
                        return config.Subject;
                    }
                    else
                    {
                        return config.SubjectPrefixes;
                    }
                default:
                    throw new NotImplementedException("This case isn't implemented.");
            }
        }

        /// <summary>
        /// Maps a sub-mail value type to the type of its field name. For the subject, isFieldName
        /// false gives SubMailSubjectAbbreviation instead.
        /// </summary>
        public static ContentType ReturnContentTypeForPhrase(this ContentType contentType, bool isFieldName)
        {
            switch (contentType)
            {
                case ContentType.SubMailFrom:
                    return ContentType.SubMailFromFieldName;
                case ContentType.SubMailSent:
                    return ContentType.SubMailSentFieldName;
                case ContentType.SubMailTo:
                    return ContentType.SubMailToFieldName;
                case ContentType.SubMailCc:
                    return ContentType.SubMailCcFieldName;
                case ContentType.SubMailBcc:
                    return ContentType.SubMailBccFieldName;
                case ContentType.SubMailSubject:
                    if (isFieldName)
                    {
                        return ContentType.SubMailSubjectFieldName;
                    }
                    else
                    {
                        return ContentType.SubMailSubjectAbbreviation;
                    }
                default:
                    throw new NotImplementedException("This case isn't implemented.");
            }
        }

        /// <summary>
        /// Unlike the other classifiers, this is a plain static method, so callers write
        /// ExtensionMethods.IsMainHeaderValue(type); it returns true for the eight main header
        /// types.
        /// </summary>
        static public bool IsMainHeaderValue(ContentType emailContentType)
        {
            switch (emailContentType)
            {
                case ContentType.MainFrom:
                case ContentType.MainSent:
                case ContentType.MainTo:
                case ContentType.MainCc:
                case ContentType.MainBcc:
                case ContentType.MainSubject:
                case ContentType.MainSubjectAbbreviation:
                case ContentType.MainOtherHeader:
                    return true;
                case ContentType.MainBody:
                case ContentType.SubMailBody:
                case ContentType.SubMailFrom:
                case ContentType.SubMailFromFieldName:
                case ContentType.SubMailSent:
                case ContentType.SubMailSentFieldName:
                case ContentType.SubMailTo:
                case ContentType.SubMailToFieldName:
                case ContentType.SubMailCc:
                case ContentType.SubMailCcFieldName:
                case ContentType.SubMailBcc:
                case ContentType.SubMailBccFieldName:
                case ContentType.SubMailSubject:
                case ContentType.SubMailSubjectFieldName:
                case ContentType.SubMailSubjectAbbreviation:
                case ContentType.SubmailOtherHeader:
                case ContentType.UnKnown:
                case ContentType.OtherLeaf:
                    return false;
                default:
                    throw new NotImplementedException("This case isn't implemented.");
            }
        }

        /// <summary>
        /// Drops at most one trailing space from each string, so "ab " equals "ab" but "ab  " does
        /// not. When the strings are not equal, s1 and s2 must be non-null or EndsWith throws.
        /// </summary>
        public static bool EqualsWithoutEndingSpace(this string s1, string s2)
        {
            if (s1 == s2) return true;
            
            string s1NoWhite = s1.EndsWith(" ") ? s1.Substring(0, s1.Length - 1) : s1;
            string s2NoWhite = s2.EndsWith(" ") ? s2.Substring(0, s2.Length - 1) : s2;

            if (s1NoWhite == s2NoWhite) return true;
            
            return false;
        }
    }
}
