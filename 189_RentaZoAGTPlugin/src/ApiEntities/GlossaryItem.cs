/*
 * Source-to-target glossary term; TargetIsForbidden is omitted from JSON when false and read as
 * false when absent.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public class GlossaryItem
    {
        public string SourceTerm { get; set; }
        public string TargetTerm { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [DefaultValue(false)]
        public bool TargetIsForbidden { get; set; }
    }
}
