/*
 * Records a hyperlink's relationship id, the referenced cell id and whether it belongs on the
 * presentation part. The second constructor rebuilds one from an exported element by prefixing its
 * relationship id with the sheet name and a hyphen, and takes the first child's text as Content,
 * which otherwise stays null.
 */
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Linq;

namespace RentaZo.DocConverters.XLSX
{
    internal class HyperlinkInformation
    {
        internal string RelationId { get; private set; }
        internal string ReferencedCellId { get; private set; }
        internal bool BelongsOnPresentationpart { get; private set; }
        internal string Content { get; private set; }

        private void SetLastCellIdAsReferenced(string inputValue)
        {
            // For a range such as "A1:B3" only the part after the last colon, "B3", is kept; a
            // value without a colon is stored as is.
            if (inputValue.LastIndexOf(":") > -1)
            {
                ReferencedCellId = inputValue.Substring(inputValue.LastIndexOf(":") + 1);
                return;
            }
            else
            {
                ReferencedCellId = inputValue;
            }
        }

        internal HyperlinkInformation(string relationId, string refId, bool belongsOnPresentationpart)
        {
            RelationId = relationId;
            SetLastCellIdAsReferenced(refId);
            BelongsOnPresentationpart = belongsOnPresentationpart;
        }

        internal HyperlinkInformation(TransUnitElement exportedHyperlink, string sheetName, bool belongsOnPresentationpart) : 
            this(sheetName + "-" + exportedHyperlink.GetAttributeValue("hyperlinkRelId"), exportedHyperlink.GetAttributeValue("hyperlinkRefCellId"), belongsOnPresentationpart)
        {            
            if (exportedHyperlink.Childs?.FirstOrDefault() is TransUnitText transUnitText)
            { 
                Content = transUnitText.Value;
            }
        }
    }
}
