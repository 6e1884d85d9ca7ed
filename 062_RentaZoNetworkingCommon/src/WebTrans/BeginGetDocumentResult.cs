using System;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>What the server answers when the online editor starts to fetch a document.</summary>
    [Serializable]
    public class BeginGetDocumentResult
    {
        public Guid GetDocumentJobId;
        public DocumentWorkflowData DocumentWorkflowProperties;
        public DocumentDivisions DocumentDivisions;
        public RentaZo.Networking.Common.Security.UserPackageWorkflowType CurrentUsersPackageWorkflowType;
        public bool CannotAddWordsToIngoreList;
        public string RelativePath;
    }
}
