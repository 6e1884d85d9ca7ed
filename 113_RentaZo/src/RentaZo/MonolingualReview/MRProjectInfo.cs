using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// The content of a project's MR info file: the review sessions and the corpus holding their review documents.
    /// </summary>
    public class MRProjectInfo
    {
        public List<MRSessionInfo> Sessions = new List<MRSessionInfo>();

        /// <summary>
        /// Null until the project's review corpus is made.
        /// </summary>
        public CorpusInfo ReviewDocCorpusInfo;
    }
}
