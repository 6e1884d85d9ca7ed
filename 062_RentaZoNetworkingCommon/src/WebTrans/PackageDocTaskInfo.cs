using System;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>A document task of a package.</summary>
    [Serializable]
    public class PackageDocTaskInfo : PackageDocTaskBaseInfo
    {
        public bool ReportIsAvailable;

        public PackageDocTaskInfo(Guid documentId, string documentName, ushort roleOfUser, string targLang, DateTime deadline, bool reportIsAvailable) :
            base(documentId, documentName, roleOfUser, targLang, deadline)
        {
            ReportIsAvailable = reportIsAvailable;
        }
    }
}
