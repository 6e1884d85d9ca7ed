/*
 * Pairs a source and a target Language, built from Language objects or from language codes. It
 * converts to a LangCodePair, builds a '#'-joined FileString, compares both sides for equality and
 * checks that both languages are set.
 */
using System;
using Bridarix.Utils;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Common
{
    public class LanguagePair
    {
        private readonly Language source;
        public Language Source => this.source;

        private readonly Language target;
        public Language Target => this.target;

        public LanguagePair(Language source, Language target)
        {
            this.source = source;
            this.target = target;
        }

        public LanguagePair(string sourceLangCode, string targetLangCode)
        {
            // A null code gives a null Language instead of calling the constructor.
            source = sourceLangCode == null ? null : new Language(sourceLangCode);
            target = targetLangCode == null ? null : new Language(targetLangCode);
        }

		public LangCodePair ToLangCodePair()
		{
			return new LangCodePair(source == null ? null : source.LangCode, target == null ? null : target.LangCode);
		}
        
        /// <summary>
        /// Throws if either language is null; GetHashCode depends on it, so it does too.
        /// </summary>
        public string FileString => source.FileString + "#" + target.FileString;

        public static bool Equals(LanguagePair o1, LanguagePair o2)
        {
            // Both arguments must be non-null.
            return Language.Equals(o1.source, o2.source) && Language.Equals(o1.target, o2.target);
        }

        public override int GetHashCode()
        {
            return FileString.GetHashCode();
        }

        public void AssertIsSet()
        {
            // The null checks run before the IsSet checks so that reading IsSet cannot fail on a
            // null language.
            if (source == null) throw new Exception("Source language should not be null");
            if (target == null) throw new Exception("Target language should not be null");
            if (!source.IsSet) throw new Exception("Source language is not set");
            if (!target.IsSet) throw new Exception("Target language is not set");
        }
    }
}
