/*
 * Shapes for language and credential data: a language entry with a name and a code, and a
 * verification result with a validity flag and a list of languages.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace RentaZo.SymeTia
{
    public class Models
    {
        public Models() {}
    }

    public class SupportedLanguagesModel
    {
        public string name { get; set; }
        public string language { set; get; }
    }

    public class CredentialVerificationResult
    {
        public bool IsValid { get; set; }
        /// <summary>
        /// The list starts out empty, so a result built without languages has an empty list rather
        /// than null.
        /// </summary>
        public List<SupportedLanguagesModel> SupportedLanguages { get; set; } = new List<SupportedLanguagesModel>();
    }
}
