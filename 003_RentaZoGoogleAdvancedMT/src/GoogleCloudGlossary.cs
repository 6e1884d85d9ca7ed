/*
 * Public mutable record for one glossary as GlossaryLoader builds it: a short Id, the full
 * resource Name, its language codes, a direction flag and its location. When IsUnidirectional is
 * true, LanguageCodeList holds source then target and both language fields are set. Otherwise they
 * are empty strings and the list holds the set's codes. The parameterless constructor leaves every
 * field null or false.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Google.Api.Gax.ResourceNames;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Translate.V3;
using Google.LongRunning;
using Bridarix.Utils;
using RentaZo.Addins.Common;
using Google.Cloud.AutoML.V1;
using Grpc.Core;

namespace RentaZo.GoogleAdvancedMT
{
    public class GoogleCloudGlossary
    {
        public string Id;
        public string Name;
        public List<string> LanguageCodeList;
        public bool IsUnidirectional;
        public string SourceLanguage;
        public string TargetLanguage;
        public string LocationId;

        public GoogleCloudGlossary(string id, string name, List<string> languageCodeList, bool isUnidirectional, string sourceLanguage, string targetLanguage, string locationId)
        {
            this.Id = id;
            this.Name = name;
            this.LanguageCodeList = languageCodeList;
            this.IsUnidirectional = isUnidirectional;
            this.SourceLanguage = sourceLanguage;
            this.TargetLanguage = targetLanguage;
            this.LocationId = locationId;
        }

        public GoogleCloudGlossary() { }
    }
}
