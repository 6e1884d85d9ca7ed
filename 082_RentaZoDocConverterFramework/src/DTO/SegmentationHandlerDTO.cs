/*
 * Carries segmentation rules for Json.NET. The two rule objects are JsonIgnore, so their data
 * travels as strings alongside the source and target language codes. All four values are set
 * together by SetNonMappedFields after the mapper copies the rule objects.
 */
using RentaZo.TranslationEnvironment.SegmentationRules;
using Newtonsoft.Json;

namespace RentaZo.DocConverterFramework.DTO
{
    public class SegmentationHandlerDTO
    {
        [JsonIgnore]
        public SegmentationRulesData SourceSegmentationRulesData { get; set; }

        [JsonIgnore]
        public SegmentationRulesData TargetSegmentationRulesData { get; set; }
        public string SourceSegmentationRulesDataString { get; set; }
        public string TargetSegmentationRulesDataString { get; set; }
        public string SourceSegmentationLanguageLangCode { get; set; }
        public string TargetSegmentationLanguageLangCode { get; set; }

        /// <summary>
        /// Assigns the four values as given and does not convert the rule objects itself, so the
        /// caller produces the strings.
        /// </summary>
        public void SetNonMappedFields(string sourceSegmentationRulesDataString,
            string targetSegmentationRulesDataString,
            string sourceSegmentationLangCode,
            string targetSegmentationLangCode)
        {
            SourceSegmentationRulesDataString = sourceSegmentationRulesDataString;
            TargetSegmentationRulesDataString = targetSegmentationRulesDataString;
            SourceSegmentationLanguageLangCode = sourceSegmentationLangCode;
            TargetSegmentationLanguageLangCode = targetSegmentationLangCode;
        }
    }
}
