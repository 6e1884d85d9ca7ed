using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// Marks ranges that are not imported (table of contents, index, alternate content that is not used)
    /// with "mmq-skiprange" begin/end elements, and counts them again in later passes (no part held it;
    /// written from the DOCX converter's calls).
    /// </summary>
    public class SkipRangeHelper
    {
        public const string IndicatorName = "mmq-skiprange";
        private const string McNS = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        private int depth;
        private int choiceDepth = -1;

        public bool IsInsideSkipRange => depth > 0;

        public static bool IsSkipRangeIndicator(string name) => name == IndicatorName;

        public void WriteSkipRangeIndicator(IOpenXMLFramework framework, bool isbegin)
        {
            TransUnitElement e = new TransUnitElement(IndicatorName, null, true);
            e.AddAttribute(new TransUnitAttribute("type", null, isbegin ? "begin" : "end"));
            framework.WriteSubstitutionElement(e);
        }

        public void StepSkipRangeCounter(XmlTextReader orig) => StepSkipRangeCounter(orig.GetAttribute("type") == "begin");

        public void StepSkipRangeCounter(bool isbegin) => depth += isbegin ? 1 : -1;

        /// <summary>
        /// The mc:Choice branch of an alternate content is not imported (its mc:Fallback is): a begin
        /// indicator goes before its content and an end indicator at its end.
        /// </summary>
        public void HandleTag(IOpenXMLFramework framework, List<OpenXMLStackEntry> entries, XmlTextReader orig)
        {
            if (orig.LocalName != "Choice" || orig.NamespaceURI != McNS)
                return;
            if (orig.NodeType == XmlNodeType.Element && !orig.IsEmptyElement && choiceDepth < 0)
            {
                choiceDepth = entries.Count;
                WriteSkipRangeIndicator(framework, true);
            }
            else if (orig.NodeType == XmlNodeType.EndElement && entries.Count + 1 == choiceDepth)
            {
                choiceDepth = -1;
                WriteSkipRangeIndicator(framework, false);
            }
        }
    }
}
