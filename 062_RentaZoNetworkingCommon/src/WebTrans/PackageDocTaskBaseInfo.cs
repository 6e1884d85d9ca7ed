using System;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>A document task of a package or delivery.</summary>
    [Serializable]
    public class PackageDocTaskBaseInfo
    {
        public Guid DocumentId;
        public string DocumentName;
        public ushort RoleOfUser;
        public string TargLang;
        public DateTime Deadline;

        public PackageDocTaskBaseInfo(Guid documentId, string documentName, ushort roleOfUser, string targLang, DateTime deadline)
        {
            DocumentId = documentId; DocumentName = documentName; RoleOfUser = roleOfUser; TargLang = targLang; Deadline = deadline;
        }
    }
}
