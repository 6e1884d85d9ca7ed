namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// Element, attribute and type names of WordprocessingML and of the converter's own "mmq-" markup
    /// (no part held the class; the names the DOCX converter uses, with the values their uses show).
    /// </summary>
    public static class OpenXMLNames
    {
        public const string WordProcessingMLNSURI = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        public const string MathMlNSURI = OpenXMLStack.MathNSURI;
        public const string RelationshipsNSURI = OpenXMLStack.RelationshipsNSURI;

        public const string ParagraphLocalName = "p";
        public const string ParagraphFullName = "w:p";
        public const string WordProcessing_PTagName = "p";
        public const string ParagraphPropertiesLocalName = "pPr";
        public const string WordProcessing_PPrTagName = "pPr";
        public const string ParagraphPropertiesTypeLocalName = "CT_PPr";
        public const string WordProcessing_PPrTypeName = "CT_PPr";
        public const string RunLocalName = "r";
        public const string WordProcessing_RTag = "r";
        public const string WordProcessing_R_Tag = "r";
        public const string RunTypeLocalName = "CT_R";
        public const string WordProcessing_CT_RType = "CT_R";
        public const string RunPropertiesLocalName = "rPr";
        public const string RPrLocalName = "rPr";
        public const string RPrTypeLocalName = "CT_RPr";
        public const string TextTagLocalName = "t";
        public const string Text_TagName = "t";
        public const string CT_TextType = "CT_Text";
        public const string VanishLocalName = "vanish";
        public const string WordProcessing_BidiVisualTagName = "w:bidiVisual";
        public const string WordProcessing_RubyBaseTagName = "rubyBase";
        public const string RubyTagLocalName = "ruby";
        public const string StyleLocalName = "style";
        public const string StyleIdLocalAttrName = "styleId";
        public const string TypeLocalAttrName = "type";
        public const string DefaultLocalAttrName = "default";
        public const string ValueLocalName = "val";
        public const string Generic_ValAttribute = "w:val";
        public const string AttributeName_ID = "id";
        public const string NumberingLocalName = "num";
        public const string NumberingIdLocalName = "numId";
        public const string AbstractNumberingLocalName = "abstractNum";
        public const string AbstractNumberingIdLocalName = "abstractNumId";
        public const string NumberingLevelLocalName = "lvl";
        public const string NumberingLevelLocalAttributeName = "ilvl";
        public const string LevelTextLocalName = "lvlText";
        public const string CommentRangeStart = "commentRangeStart";
        public const string CommentRangeStartLocalName = "commentRangeStart";
        public const string CommentReferenceLocalName = "commentReference";
        public const string FootnoteReference = "footnoteReference";
        public const string EndnoteReference = "endnoteReference";
        public const string ChartTagLocalName = "chart";
        public const string Relationship = "Relationship";
        public const string RelationshipId = "Id";
        public const string RelationshipTarget = "Target";
        public const string WordProcessing_TrackChangesMoveFromName = "moveFrom";
        public const string WordProcessing_TrackChangesMoveToName = "moveTo";
        public const string WordProcessing_TrackChangesMoveFromRangeStartName = "moveFromRangeStart";
        public const string WordProcessing_TrackChangesMoveFromRangeEndName = "moveFromRangeEnd";
        public const string WordProcessing_TrackChangesMoveToRangeStartName = "moveToRangeStart";
        public const string WordProcessing_TrackChangesMoveToRangeEndName = "moveToRangeEnd";

        public const string Mmq_Pref = "mmq-";
        public const string Mmq_InsTag = "mmq-ins";
        public const string Mmq_DelTag = "mmq-del";
        public const string Mmq_TrackChangesMoveFromName = "mmq-moveFrom";
        public const string Mmq_TrackChangesMoveToName = "mmq-moveTo";
        public const string Mmq_TrackChangesMoveFromRangeName = "mmq-moveFromRange";
        public const string Mmq_TrackChangesMoveToRangeName = "mmq-moveToRange";
        public const string Mmq_References_Tag = "mmq-references";
        public const string Mmq_linearized = "mmq-linearized";
        public const string Mmq_vanish = "mmq-vanish";
        public const string PictureMmqTagLocalName = "mmq-pict";
        /// <summary>The end indicator that TransUnitElement.InsertEndRangeIndicators puts after a run's rPr range.</summary>
        public const string RunPropertyRangeEndIndicatorTagName = "rPrRangeEndIndicator";
    }
}
