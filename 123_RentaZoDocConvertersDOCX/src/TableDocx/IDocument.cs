using Aspose.Words;
using Aspose.Words.Tables;
using System.Collections.Generic;

namespace RentaZo.DocConverters.DOCX.TableDocx
{
    /// <summary>
    /// Wraps the Aspose document so the importer and validator can be tested without a real file.
    /// </summary>
    public interface IDocument
    {
        /// <summary>
        /// Gets all nodes of a given type that are descendants of the current node
        /// </summary>
        /// <param name="nodeType">Node type to look for</param>
        /// <returns></returns>
        List<Node> GetChildNodes(NodeType nodeType);
        void AcceptAllRevisions();
        /// <summary>
        /// Must run before runs are read, so that tags split across equally formatted runs can be
        /// matched.
        /// </summary>
        void JoinRunsWithSameFormatting();
        Aspose.Words.Properties.CustomDocumentProperties CustomDocumentProperties { get; }
    }
}
