using System;
using System.Xml.Serialization;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Controls.InDesign
{
    /// <summary>
    /// A queued work unit that turns an exported compressed bilingual file of a page-layout
    /// document into an upload to the terminal (written from its callers: 120's
    /// InDesignDocumentExportController fills it, ClientWorkUnitStorage reads it back by the type
    /// id "InDesignDocument").
    /// </summary>
    public class InDesignPersistentWorkUnitInfo : PersistentWorkUnitInfo
    {
        [XmlIgnore]
        public override string WorkUnitTypeId => "InDesignDocument";

        /// <summary>
        /// The executor (the page-layout export and upload engine) is not part of this source,
        /// named by type string; a work unit task that cannot load it fails.
        /// </summary>
        [XmlIgnore]
        public override string ExecutorTypeString =>
            "RentaZo.Controls.InDesign.InDesignWorkUnitExecutor, RentaZo.Controls";

        public DateTime Deadline;
        public string DisplayedFileName;
        public bool IsImportAndNotExport;
        public string ResultFileName;
        public string SourceFile;
        public string[] TargetLangCodes;

        public override PersistentWorkUnitInfo Clone()
        {
            return (InDesignPersistentWorkUnitInfo)MemberwiseClone();
        }

        public override void CleanupResources()
        {
        }
    }
}
