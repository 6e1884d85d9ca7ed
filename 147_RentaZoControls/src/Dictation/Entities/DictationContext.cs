/*
 * Derives a dictation language from a UI language code and pairs it with command phrases, giving
 * value equality over both. The constructor tries the full language code first, then the major
 * language. If neither is supported, DictationLanguage stays null and IsDictationLanguageSupported
 * is false. Equals and GetHashCode use the same two fields, and the hash is computed once and
 * cached.
 */
using Bridarix.Utils;
using RentaZo.Languages;
using System.Linq;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Controls.Dictation.Entities
{
    public class DictationContext
    {
        public readonly string DictationLanguage;
        public readonly string[] CommandPhrases;
        private bool hashCalculated;
        private int hash;

        public bool IsDictationLanguageSupported => !string.IsNullOrEmpty(DictationLanguage);

        public DictationContext(string memoQUILanguage, string[] commandPhrases)
        {
            CommandPhrases = commandPhrases;
            Language displayLang = new Language(memoQUILanguage);
            //Currently we support voice recognition only in the same language as the rentaZo UI, because our languages are voice commands
            // depend on the rentaZo UI language.
            if (IOsLanguageProvider.IsSupportedLanguage(displayLang.LangCode, false))
            {
                DictationLanguage = displayLang.LangCode;
            }
            else if (IOsLanguageProvider.IsSupportedLanguage(displayLang.MajorLang, false))
            {
                DictationLanguage = displayLang.MajorLang;
            }
        }
        /// <summary>
        /// When GetIOsLangFromIsoCode3Letter returns null, "en-US" is used instead.
        /// </summary>
        public string IOsLanguage => IOsLanguageProvider.GetIOsLangFromIsoCode3Letter(DictationLanguage, true) ?? "en-US";

        public override int GetHashCode()
        {
            if (hashCalculated)
            {
                return hash;
            }
            // The hash starts at the language hash and then becomes num * 31 + phrase hash for
            // each phrase. For phrases a and b that gives (L * 31 + h(a)) * 31 + h(b), where L is
            // 0 when there is no language.
            int num = 0;
            if (!string.IsNullOrEmpty(DictationLanguage))
            {
                num = StringHasher.GetHash(DictationLanguage);
            }
            if (CommandPhrases != null)
            {
                string[] commandPhrases = CommandPhrases;
                foreach (string toAdd in commandPhrases)
                {
                    num = (num * 31 + StringHasher.GetHash(toAdd));
                }
            }
            // The value is cached after the first call, which relies on both fields being assigned
            // only in the constructor.
            hash = num;
            hashCalculated = true;
            return num;
        }

        public override bool Equals(object obj)
        {
            DictationContext objAsMyType = obj as DictationContext;
            if (objAsMyType == null)
            {
                return false;
            }
            // Comparing the cached hashes first rejects most unequal contexts before the string
            // and sequence checks run.
            if (GetHashCode() != objAsMyType.GetHashCode())
            {
                return false;
            }
            if (DictationLanguage != objAsMyType.DictationLanguage)
            {
                return false;
            }
            // Null phrase arrays are equal only to each other; otherwise the phrases must match
            // element by element and in order.
            if (CommandPhrases == null)
            {
                return objAsMyType.CommandPhrases == null;
            }
            if (objAsMyType.CommandPhrases == null)
            {
                return false;
            }
            return CommandPhrases.SequenceEqual(objAsMyType.CommandPhrases);

        }
    }
}
