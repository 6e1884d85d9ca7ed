/*
 * Persistent record of one TransPDF import work unit. It holds the fields the import executor
 * reads and writes between steps, plus the executor type and work unit type it reports.
 */
using System;
using System.Xml.Serialization;

using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Controls.TransPDF.Client;
using Bridarix.Utils;

namespace RentaZo.Controls.TransPDF.WorkUnit
{
    [Serializable]
    public class TransPDFImportPersistentWorkUnitInfo : PersistentWorkUnitInfo
    {
        public bool AllowOcr;
        public DateTime Deadline;
        public string DisplayedFilename;
        public Guid DocumentToReimport;
        public bool DoesDocumentNeedOcr;
        public XMLSerializableException Exception;
        public TransPDFImportWorkUnitStatus RentaZoStatus;
        public DateTime NextPollTime;
        public int PollCounter;
        public string ResultFilename;
        public string SourceFile;
        public string SourceLangCode;
        public string TargetLangCode;
        public TransPDFImportData TransPDFData;

        /// <summary>
        /// TransPDFData is created here so the executor can assign its ids without a null check.
        /// </summary>
        public TransPDFImportPersistentWorkUnitInfo():
            base() 
        { 
            TransPDFData = new TransPDFImportData();
        }

        [XmlIgnore]
        public override string ExecutorTypeString => $"RentaZo.Controls.TransPDF.WorkUnit.TransPDFImportWorkUnitExecutor, RentaZo.Controls";

        [XmlIgnore]
        public override string WorkUnitTypeId => "TransPDFImport";

        /// <summary>
        /// Cleans the unit's storage, then starts destroying the TransPDF client for this
        /// WorkUnitId without awaiting it.
        /// </summary>
        public override void CleanupResources()
        {
            this.CleanupStorage();
            TransPDFDisposableClientFactory.DestroyAsync(WorkUnitId);
        }
        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the TransPDFData and Exception objects
        /// with the original.
        /// </summary>
        public override PersistentWorkUnitInfo Clone()
        {
            return (PersistentWorkUnitInfo)MemberwiseClone();
        }
    }
}
