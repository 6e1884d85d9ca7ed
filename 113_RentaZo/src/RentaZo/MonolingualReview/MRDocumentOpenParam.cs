using RentaZo.ApplicationFramework;

namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// Opens the review document of a session; the document is found in the review corpus, so there is no file path.
    /// </summary>
    public class MRDocumentOpenParam : IDocumentOpenParam
    {
        public MRDocumentEnvironment DocumentEnvironment { get; }

        public MRDocumentOpenParam(MRDocumentEnvironment documentEnvironment)
        {
            DocumentEnvironment = documentEnvironment;
        }

        string IDocumentOpenParam.FilePath => null;
        IDocumentEnvironment IDocumentOpenParam.DocumentEnvironment => DocumentEnvironment;
    }
}
