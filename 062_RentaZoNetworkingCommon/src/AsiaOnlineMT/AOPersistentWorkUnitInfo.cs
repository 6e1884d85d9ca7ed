using System;
using System.Xml.Serialization;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.AsiaOnlineMT
{
    /// <summary>
    /// A queued server work unit that sends documents of a server project to the online machine translation.
    /// </summary>
    public class AOPersistentWorkUnitInfo : PersistentWorkUnitInfo
    {
        [XmlIgnore]
        public override string WorkUnitTypeId => "AsiaOnlineMT";

        /// <summary>
        /// The executor runs on the server (not part of this source), named by type string.
        /// </summary>
        [XmlIgnore]
        public override string ExecutorTypeString =>
            "RentaZo.Networking.BLL.AsiaOnlineMT.AOWorkUnitExecutor, RentaZo.Networking.BLL";

        public string SourceLangCode;
        public string TargetLangCode;
        public string UserName;
        public DateTime Deadline;
        public string Domain;
        public AOProcessingOptions ProcessingOptions;
        public AODocumentInfo[] Documents;

        public override PersistentWorkUnitDiagnosticInfo GetDiagnosticInfo()
        {
            return new AOPersistentWorkUnitDiagnosticInfo(this);
        }

        public override PersistentWorkUnitInfo Clone()
        {
            return (AOPersistentWorkUnitInfo)MemberwiseClone();
        }

        public override void CleanupResources()
        {
        }
    }
}
