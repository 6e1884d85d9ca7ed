using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// A language pair plus a flag telling whether it is inherited rather than set directly.
    /// </summary>
    public class UserLanguagePairInfo
    {
        private LanguagePair languagePair;

        /// <summary>
        /// True if the language pair is inherited fro the user
        /// </summary>
        private bool inherited;

        /// <summary>
        /// Default constructor
        /// </summary>
        public UserLanguagePairInfo(string sourceLang, string targetLang, bool inherited)
        {
            // Both language codes are passed to LanguagePair as given; no validation happens here.
            languagePair = new LanguagePair(sourceLang, targetLang);
            this.inherited = inherited;
        }


        /// <summary>
        /// The language of the source.
        /// </summary>
        public Language Source
        {
            get
            {
                return languagePair.Source;
            }
        }

        /// <summary>
        /// The language of the target.
        /// </summary>
        public Language Target
        {
            get
            {
                return languagePair.Target;
            }
        }

        /// <summary>
        /// True if the language pair is inherited fro the user
        /// </summary>
        public bool Inherited
        {
            get
            {
                return inherited;
            }
        }

        /// <summary>
        /// A unicode string containing the language pair in "source#target" format, useful for persistence.
        /// </summary>
        public string FileString
        {
            get
            {
                // Uses the same "source#target" form that UserInfoGui.LanguagePairs turns into
                // arrows.
                return languagePair.FileString;
            }
        }
    }
}
