/*
 * Public mutable record for one model: Id, ModelId, full Name, a source and target language, a
 * display name and a location. The seven-argument constructor copies each argument into the field
 * of the same name without checks.
 */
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
    public class GoogleCloudModel
    {
        public string Id;
        public string ModelId;
        public string Name;
        public string SourceLanguage;
        public string TargetLanguage;
        public string DisplayName;
        public string LocationId;

        public GoogleCloudModel(string id, string modelId, string name, string sourceLanguage, string targetLanguage, string displayName, string locationId)
        {
            this.Id = id;
            this.ModelId = modelId;
            this.Name = name;
            this.SourceLanguage = sourceLanguage;
            this.TargetLanguage = targetLanguage;
            this.DisplayName = displayName;
            this.LocationId = locationId;
        }

        /// <summary>
        /// Leaves every field null.
        /// </summary>
        public GoogleCloudModel() { }
    }
}
