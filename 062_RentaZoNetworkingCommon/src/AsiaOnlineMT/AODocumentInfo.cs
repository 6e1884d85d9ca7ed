using System;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>
    /// A document sent to the online machine translation: its id and name, its file on the server, its status here and at the
    /// service, the job it went with, and the error text when it failed. Written from the fields the protobuf registration sends.
    /// </summary>
    [Serializable]
    public class AODocumentInfo
    {
        public Guid ID;
        public string DocumentName;
        public Guid UniqueFileSystemID;
        public string RentaZoStatus;
        public string Exception;
        public string AOLStatus;
        public Guid AOJOBGuid;
    }
}
