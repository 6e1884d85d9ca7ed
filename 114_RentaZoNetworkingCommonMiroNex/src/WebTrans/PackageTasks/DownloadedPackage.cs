/*
 * Result of a package download: the FileResult base gets the file id and an optional suggested
 * file name, null by default, and Package adds the package's details.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DownloadedPackage: FileResult
    {
        [DataMember]
        public PackageTask Package { get; private set; }

        public DownloadedPackage(PackageTask package, Guid fileId, string suggestedFileName=null): base(fileId, suggestedFileName)
        {
            Package = package;
        }
    }
}
