/*
 * Matches a job's source and target language against one source code and a set of target codes,
 * where an empty value on either side of a comparison matches anything.
 */
using System.Collections.Generic;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public class LanguageFilter
    {
        private readonly string SourceLangCode;
        private readonly HashSet<string> TargetLangCodes;

        public LanguageFilter(string sourceLangCode, IEnumerable<string> targetLangCodes)
        {
            this.SourceLangCode = sourceLangCode;
            this.TargetLangCodes = new HashSet<string>(targetLangCodes);
        }

        public LanguageFilter(string sourceLangCode)
        {
            this.SourceLangCode = sourceLangCode;
            this.TargetLangCodes = new HashSet<string>();
        }

        /// <summary>
        /// Example: a filter for en with targets de and fr accepts (en, de) and (en, null) but
        /// rejects (en, it) and (fr, de); a filter built without targets accepts any target.
        /// </summary>
        public bool HasMatch(string sourceLangCode, string targetLangCode)
        {
            return (string.IsNullOrEmpty(sourceLangCode) || string.IsNullOrEmpty(this.SourceLangCode) || this.SourceLangCode == sourceLangCode) &&
                   (string.IsNullOrEmpty(targetLangCode) || this.TargetLangCodes.Count == 0 || this.TargetLangCodes.Contains(targetLangCode));
        }
    }
}
