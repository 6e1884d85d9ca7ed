/*
 * Holds the persisted state of one PDF export work unit. This covers the deadline, file paths,
 * polling schedule, status and any captured exception. The executor type name and the work unit
 * kind are computed and marked XmlIgnore, so they are not stored. Cleanup removes the stored data
 * first and then destroys the client registered under this work unit's ID.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Controls.TransPDF.Client;

namespace RentaZo.Controls.TransPDF.WorkUnit
{
    [Serializable]
    public class TransPDFExportPersistentWorkUnitInfo : PersistentWorkUnitInfo
    {
        /// <summary>
        /// A new unit starts with an empty data object, so TransPDFData is not null before any
        /// values are assigned.
        /// </summary>
        public TransPDFExportPersistentWorkUnitInfo()
        {
            TransPDFData = new TransPDFExportData();
        }

        public DateTime Deadline;
        public string DisplayedFilename;
        public XMLSerializableException Exception;
        public TransPDFExportWorkUnitStatus RentaZoStatus;
        public DateTime NextPollTime;
        public int PollCounter;
        public string PreviewResultPath;
        public string SourceFile;
        public TransPDFExportData TransPDFData;

        [XmlIgnore]
        public override string ExecutorTypeString
        {
            get
            {
                return "RentaZo.Controls.TransPDF.WorkUnit.TransPDFExportWorkUnitExecutor, RentaZo.Controls";
            }
        }

        [XmlIgnore]
        public override string WorkUnitTypeId
        {
            get
            {
                return "TransPDFExport";
            }
        }

        public override void CleanupResources()
        {
            this.CleanupStorage();
            TransPDFDisposableClientFactory.DestroyAsync(this.WorkUnitId);
        }

        public override PersistentWorkUnitInfo Clone()
        {
            // MemberwiseClone copies fields shallowly, so the clone shares the TransPDFData and
            // Exception objects with the original.
            return ( PersistentWorkUnitInfo ) MemberwiseClone ( );
        }
    }
}
