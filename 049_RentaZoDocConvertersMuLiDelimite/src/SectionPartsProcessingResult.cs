/*
 * Carries one section's processed source and target text, its collected meta entries (an empty
 * list by default) and an end-of-part label flag.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal class SectionPartsProcessingResult
    {
        public SectionText Source { get; set; }
        public SectionText Target { get; set; }
        public bool ShouldIncreasePartLabelAtEnd { get; set; }
        public List<MetaInfo> Metas { get; set; } = new List<MetaInfo>();
    }
}
