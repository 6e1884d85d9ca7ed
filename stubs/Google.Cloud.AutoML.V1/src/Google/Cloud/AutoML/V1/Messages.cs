// Stand-in for Google.Cloud.AutoML.V1's messages: only the fields the program's files use.
using Google.Api.Gax.ResourceNames;

namespace Google.Cloud.AutoML.V1
{
    public sealed class ListModelsRequest
    {
        public LocationName ParentAsLocationName { get; set; }
        public string Filter { get; set; }
    }

    public sealed class ListModelsResponse
    {
    }

    public sealed class Model
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DatasetId { get; set; }
        public ModelName ModelName { get; set; }
        public TranslationModelMetadata TranslationModelMetadata { get; set; }
    }

    public sealed class ModelName
    {
        public string LocationId { get; set; }
        public string ModelId { get; set; }
    }

    public sealed class TranslationModelMetadata
    {
        public string SourceLanguageCode { get; set; }
        public string TargetLanguageCode { get; set; }
    }
}
