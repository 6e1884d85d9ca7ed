/*
 * Plain data holders that nest: a container wraps one SupportedLanguage, which holds a list of
 * SingleLanguage entries, each carrying one language string. Constructors only store the given
 * references.
 */
using System.Collections.Generic;

namespace RentaZo.GoogleMT
{
    internal class SupportedLangContainer
    {
        public SupportedLanguage Data;

		public SupportedLangContainer(SupportedLanguage data)
		{
			Data = data;
		}
    }

    internal class SupportedLanguage
    {
        public List<SingleLanguage> Languages;

		public SupportedLanguage(List<SingleLanguage> languages)
		{
			Languages = languages;
		}

    }
    internal class SingleLanguage
    {
        public string Language;

        public SingleLanguage(string language)
        {
            Language = language;
        }
    }
}
