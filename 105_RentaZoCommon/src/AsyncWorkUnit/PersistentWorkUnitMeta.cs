/*
 * Holds a work unit's scheduling metadata: its id, status, submission and finish times, and the id
 * of a related object. A new instance gets a fresh GUID, status Initial, Submitted set to
 * DateTime.MinValue, and null Finished and ConnectedObjectId. Clone copies these five values into
 * a separate instance. [Serializable] binary serialization carries the private fields declared at
 * the end of the class.
 */
using System;

namespace RentaZo.Common.AsyncWorkUnit
{
    [Serializable]
    public class PersistentWorkUnitMeta
    {
        [System.Xml.Serialization.XmlIgnore]
        public Guid WorkUnitId { get => workUnitId; set => workUnitId = value; }

        [System.Xml.Serialization.XmlIgnore]
        public Statuses Status { get => status; set => status = value; }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime Submitted { get => submitted; set => submitted = value; }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime? Finished { get => finished; set => finished = value; }

        /// <summary>
        /// A munkautasításhoz kapcsolódó objektum GUID-ja, pl. egy TU vagy projekt azonosítója.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Guid? ConnectedObjectId { get => connectedObjectId; set => connectedObjectId = value; }

        public PersistentWorkUnitMeta Clone() {
            return new PersistentWorkUnitMeta {
                ConnectedObjectId = this.ConnectedObjectId,                
                Finished = this.Finished,
                Submitted = this.Submitted,                
                Status = this.Status,
                WorkUnitId = this.WorkUnitId
            };
        }

        /// <summary>
        /// Backed by short, so the values are 0 to 3 in declaration order; Finished is the status
        /// that keeps a unit out of the repository's active set.
        /// </summary>
        public enum Statuses : short
        {
            Initial,
            Queued,
            Active,
            Finished
        }

        Guid workUnitId = System.Guid.NewGuid();
        Statuses status = Statuses.Initial;
        DateTime submitted = System.DateTime.MinValue;
        DateTime? finished = null;
        Guid? connectedObjectId = null;
    }
}
