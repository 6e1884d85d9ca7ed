using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// One translation unit of an OpenXML part: the ordered objects (elements and texts) that the
    /// converter gathers on import and writes back on export.
    /// </summary>
    public class TransUnit
    {
        public List<ITransUnitObject> Objects { get; set; } = new List<ITransUnitObject>();

        /// <summary>
        /// Set while inside a DrawingML text that is centred unless its paragraphs say otherwise.
        /// </summary>
        public bool AlignCenterByDefault { get; set; }

        public bool IsClear { get { return Objects.Count == 0; } }

        public void AssertClear()
        {
            if (!IsClear)
                throw new ApplicationException("Transunit should be clear.");
        }

        public void AddObject(ITransUnitObject o)
        {
            Objects.Add(o);
        }

        public void AddLanguage(string langcode)
        {
            foreach (ITransUnitObject o in Objects)
                o.AddLanguage(langcode);
        }

        /// <summary>
        /// Sets the rtl attribute of the paragraph properties (the leading pPr, added when missing).
        /// </summary>
        public void AddParagraphLevelRtlProprty(bool rtl)
        {
            TransUnitElement pPr = Objects.Count > 0 ? Objects[0] as TransUnitElement : null;
            if (pPr == null || pPr.LocalName != "pPr")
            {
                pPr = new TransUnitElement("a:pPr", "http://schemas.openxmlformats.org/drawingml/2006/main", true, false, false, null);
                Objects.Insert(0, pPr);
            }
            pPr.RemoveAttribute("rtl", true);
            pPr.AddAttribute(new TransUnitAttribute("rtl", null, rtl ? "1" : "0"));
        }

        public void InsertEndRangeIndicators(List<string> rangeParents, List<string> rangetags, List<string> processStoppingTags)
        {
            foreach (ITransUnitObject o in Objects)
                o.InsertEndRangeIndicators(rangeParents, rangetags, processStoppingTags);
        }

        public void RemoveAndLiftTags(List<string> tagNamesToLiftAndRemove, List<string> tagNamesToLiftAndPreserve, List<string> processStoppingTags)
        {
            List<ITransUnitObject> lifted = new List<ITransUnitObject>();
            foreach (ITransUnitObject o in Objects)
                lifted.AddRange(o.RemoveAndLiftTags(tagNamesToLiftAndRemove, tagNamesToLiftAndPreserve, processStoppingTags));
            Objects = lifted;
        }
    }
}
