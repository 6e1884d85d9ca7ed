using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>The divisions of a document with the workflow data of each.</summary>
    [Serializable]
    public class DocumentDivisions
    {
        public List<DivisionMargin> DivisionMargin;
        public List<DocumentWorkflowData> DocWorkflowData;
    }
}
