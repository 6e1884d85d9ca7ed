using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A new topic about an LQA error, with the error's data.</summary>
    [Serializable]
    public class LQARelationCreateInfo : PrimaryRelationCreateInfo
    {
        public LQARelationCreateInfo(LQAReference reference, int rowIdx, int categoryIdx, int subCategoryIdx, int severityIdx, string originalText)
        {
            Reference = reference;
            RowIdx = rowIdx;
            CategoryIdx = categoryIdx;
            SubCategoryIdx = subCategoryIdx;
            SeverityIdx = severityIdx;
            OriginalText = originalText;
        }

        public LQAReference Reference { get; set; }
        public int RowIdx { get; set; }
        public int CategoryIdx { get; set; }
        public int SubCategoryIdx { get; set; }
        public int SeverityIdx { get; set; }
        public string OriginalText { get; set; }
    }
}
