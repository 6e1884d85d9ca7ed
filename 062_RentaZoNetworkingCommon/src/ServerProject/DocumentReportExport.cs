using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The file contents of the report sent between the client and server.
    /// </summary>
    [Serializable]
    public class DocumentReportExport
    {
        /// <summary>
        /// Keeps the given array reference as is. Null is accepted.
        /// </summary>
        public DocumentReportExport(byte[] fileContent)
        {
            FileContent = fileContent;
        }

        public readonly byte[] FileContent;
    }
}
