/*
 * Bundles one Parse run: kept sections, all sections, skeleton text, segment parts and text found
 * where the source was empty.
 */
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
    public class ParsingResults
    {
        public List<SectionText> Sections { get; set; }
        public List<SectionText> AllSections { get; set; }
        public string SkeletonContent { get; set; }
        public SegmentPartLists SegmentParts { get; set; }
        public string TargetTextForEmptySource { get; set; }
    }
}
