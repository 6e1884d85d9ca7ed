/*
 * Holds a source and target language code and converts pairs to and from text, with '#' joining
 * the two codes of one pair and ';' joining pairs, so ToCombinedList output can be read back by
 * ParseCombinedList.
 */
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class LanguagePair
    {
        [DataMember]
        public readonly string SourceLanguage;

        [DataMember]
        public readonly string TargetLanguage;

        public LanguagePair(string sourceLanguage, string targetLanguage)
        {
            // Both codes go through Language.Validate before any field is set.
            Language.Validate(sourceLanguage);
            Language.Validate(targetLanguage);

            this.SourceLanguage = sourceLanguage;
            this.TargetLanguage = targetLanguage;
        }

        public string ToCombinedCode()
        {
            return SourceLanguage + "#" + TargetLanguage;
        }

        public static LanguagePair FromCombinedCode(string combinedCode)
        {
            var codes = combinedCode.Split('#');

            // "en#de" splits into two parts and passes; "en" or "en#de#fr" gives one or three
            // parts and throws ArgumentException.
            if (codes.Length != 2)
            {
                throw new ArgumentException("Invalid language code", "combinedCode");
            }

            return new LanguagePair(codes[0], codes[1]);
        }

        public static IEnumerable<LanguagePair> ParseCombinedList(string list)
        {
            if (string.IsNullOrEmpty(list))
            {
                return new LanguagePair[0];
            }

            // Empty entries are dropped, so "en#de;;fr#it;" yields two pairs; Select is lazy, so
            // an ill-formed entry throws only when the result is enumerated.
            return list.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(FromCombinedCode);
        }

        /// <summary>
        /// An empty sequence gives "", which ParseCombinedList turns back into no pairs; the round
        /// trip holds while neither code contains '#' or ';'.
        /// </summary>
        public static string ToCombinedList(IEnumerable<LanguagePair> pairs)
        {
            return string.Join(";", pairs.Select(lp => lp.ToCombinedCode()));
        }
    }
}
