/*
 * Wraps an Aspose.Words Document loaded from a stream behind IDocument, passing property access,
 * node lookup, revision acceptance and run joining straight to that document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Properties;

namespace RentaZo.DocConverters.DOCX.TableDocx
{
	public class DocumentWrapper : IDocument
	{
		private readonly Document document;
		public DocumentWrapper(System.IO.Stream stream)
		{
			document = new Document(stream);
		}
        public CustomDocumentProperties CustomDocumentProperties
        {
            get
            {
                return document.CustomDocumentProperties;
            }
        }

        public List<Node> GetChildNodes(NodeType nodeType)
        {
            // Passing true searches all descendants, not just direct children, and the matches are
            // returned as a List.
            return document.GetChildNodes(nodeType, true).ToList();
        }


		public void AcceptAllRevisions()
		{
			document.AcceptAllRevisions();
		}
		public void JoinRunsWithSameFormatting()
		{
			document.JoinRunsWithSameFormatting();
		}
	}
}
