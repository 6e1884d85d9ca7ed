namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>WordprocessingML tag names that the DOCX converter compares with (no part held the class).</summary>
    public static class WordProcessingTags
    {
        public const string Tag_r = "r";
        public const string Tag_ins = "ins";
        public const string Tag_del = "del";
        /// <summary>The wrapper of the linearized references (OpenXMLNames.Mmq_References_Tag).</summary>
        public const string Tag_ReferencesWrapper = OpenXMLNames.Mmq_References_Tag;
    }
}
