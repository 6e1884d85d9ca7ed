using System.Collections.Generic;

namespace RentaZo.SystranMT.JsonObjects
{
    // The JSON bodies of the SYSTRAN version 8 REST interface the plug-in reads (field names as the service writes them).

    /// <summary>An error body: { "error": { "message": ... } }.</summary>
    public class Response
    {
        public Error error;
    }

    public class Error
    {
        public string message;
    }

    /// <summary>The answer of translation/text/translate: one output per input, in the order sent.</summary>
    public class Translation : Response
    {
        public List<TranslationOutput> outputs = new List<TranslationOutput>();
    }

    public class TranslationOutput
    {
        public string output;
    }

    /// <summary>The answer of translation/profiles.</summary>
    public class Profiles : Response
    {
        public List<ApiProfile> profiles = new List<ApiProfile>();
    }

    public class ApiProfile
    {
        public string id;
        public string name;
        public string source;
        public string target;
    }

    /// <summary>The answer of translation/supportedLanguages.</summary>
    public class SupportedLanguages : Response
    {
        public List<ApiLanguagePair> languagePairs = new List<ApiLanguagePair>();
    }

    public class ApiLanguagePair
    {
        public string source;
        public string target;
    }
}

namespace RentaZo.SystranMT
{
    /// <summary>A profile assigned to a language pair, as the profile assignment dialog shows and returns it.</summary>
    public class DisplayProfile
    {
        public string Code;
        public string Name;
        public string Source;
        public string Target;
    }
}
