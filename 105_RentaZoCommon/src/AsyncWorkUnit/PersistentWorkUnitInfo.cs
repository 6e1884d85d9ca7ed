using System;
using System.Xml;
using System.Runtime.Serialization;

namespace RentaZo.Common.AsyncWorkUnit
{
    /// <summary>
    /// Async work unit'ok adatait ez az osztály tartalmazza.
    /// </summary>
    [Serializable]
    public abstract class PersistentWorkUnitInfo
    {
        #region Meta objektumon átirányított adattagok
        /// <summary>
        /// Status, times and ids live in this meta object, and the forwarding properties below read
        /// and write through it. Replacing Properties therefore replaces all of them at once.
        /// </summary>
        private PersistentWorkUnitMeta properties = new PersistentWorkUnitMeta();

        public PersistentWorkUnitMeta Properties { get => properties; set => properties = value; }

        /// <summary>
        /// Not written to XML at this level, because the value travels inside Properties.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Guid WorkUnitId { get => Properties.WorkUnitId; set => Properties.WorkUnitId = value; }
        #endregion

        #region Fix objektumhoz köthető adattagok
        
        /// <summary>
        /// A munkautasítás elsődleges típusazonosítója. Minden munkautasítás saját maga
        /// definiálja.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]        
        public abstract string WorkUnitTypeId { get; }

        /// <summary>
        /// A munkautasítást végrehajtó típus neve, ebből példányosítja a WorkUnitTask a végrehajtót.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public abstract string ExecutorTypeString { get; }
        
        /// <summary>
        /// Collects XML elements this type does not know, so they survive a read and write cycle.
        /// Binary serialization leaves the field out.
        /// </summary>
        [System.NonSerialized]
        [System.Xml.Serialization.XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
      
        /// <summary>
        /// Rendszergazda számára diagnosztikai információ
        /// </summary>
        /// (Not abstract: the older work units, 147's TransPDF ones, give the common information only.)
        public virtual PersistentWorkUnitDiagnosticInfo GetDiagnosticInfo() => new PersistentWorkUnitDiagnosticInfo(this);
        #endregion

        /// <summary>
        /// OptionalField lets binary data written without this field still deserialize, with the
        /// field left null.
        /// </summary>
        [OptionalField]
        string ownerUser = null;
        public string OwnerUser { get => ownerUser; set => ownerUser = value; }

        [OptionalField]
        string projectName = null;
        public string ProjectName { get => projectName; set => projectName = value; }

        [System.Xml.Serialization.XmlIgnore]
        public PersistentWorkUnitMeta.Statuses Status { get => Properties.Status; set => Properties.Status = value; }

        [System.Xml.Serialization.XmlIgnore]
        public System.DateTime Submitted { get => Properties.Submitted; set => Properties.Submitted = value; }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime? Finished { get => Properties.Finished; set => Properties.Finished = value; }
        
        /// <summary>
        /// A munkautasításhoz kapcsolódó objektum GUID-ja, pl. egy TU vagy projekt azonosítója.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Guid? ConnectedObjectId { get => Properties.ConnectedObjectId; set => Properties.ConnectedObjectId = value; }

        /// <summary>
        /// Leállítja, töröli a munkautasításhoz kapcsolódó folyamatokat, erőforrásokat.
        /// </summary>
        public abstract void CleanupResources();

        /// <summary>
        /// Klónozza magát.
        /// </summary>
        public abstract PersistentWorkUnitInfo Clone();

        /// <summary>
        /// Protected, so only concrete work unit types can be created.
        /// </summary>
        protected PersistentWorkUnitInfo() {}
    }
}
