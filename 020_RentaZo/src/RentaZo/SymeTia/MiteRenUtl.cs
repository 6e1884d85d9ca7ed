// The plug-in's text and language-code utility (in no part; written from its callers in the director, session and
// service client): the service's code for a program language code (the service's code table, "rentazo_alexa_lang_code_dict",
// by the program's code; a code it does not list stays as it is), and the checks of a text for HTML character
// references and for the program's HTML tags.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.SymeTia
{
    public class MiteRenUtl
    {
        private readonly MiteRenSettings settings;
        private readonly Dictionary<string, string> languageCodes;

        public MiteRenUtl() : this(null, null) { }

        public MiteRenUtl(MiteRenSettings settings) : this(settings, null) { }

        public MiteRenUtl(MiteRenSettings settings, Dictionary<string, string> languageCodes)
        {
            this.settings = settings;
            this.languageCodes = languageCodes ?? new Dictionary<string, string>();
        }

        public string LanguageCodeConverter(string langCode) =>
            langCode != null && languageCodes.TryGetValue(langCode, out string code) ? code : langCode;

        /// <summary>The text holds an HTML character reference ("&amp;amp;", "&amp;#39;").</summary>
        public bool IsHtmlEncoded(string text) => text != null && Regex.IsMatch(text, "&(#[0-9]+|#x[0-9a-fA-F]+|[a-zA-Z]+);");

        /// <summary>The text holds an HTML tag (the form the session writes inline tags and formatting in).</summary>
        public bool IsRentaZoTagged(string text) => text != null && Regex.IsMatch(text, "</?[a-zA-Z][^<>]*>");
    }
}
