/*
 * Describes a failed job as alert type 11, with the job type id, the initiating user, the
 * exception text and the affected documents. Both hash sources are new random guids, so the bytes
 * differ on every call. The compact form uses flags 1 to 3 to mark which optional parts follow the
 * job type id, and the reader checks the same flags in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;
using System.Collections.ObjectModel;

namespace RentaZo.Networking.Common.ServerProject
{
    public class JobFailedAlertDetails : AlertDetailsBase
    {
        public readonly string JobTypeId;
        public readonly string InitiatorUser;
        public readonly string Exception;
        public readonly ReadOnlyCollection<DocumentOrDivisionAlertSourceInfo> Documents;

        public JobFailedAlertDetails(string jobTypeId, string initiatorUser, string exception, IEnumerable<DocumentOrDivisionAlertSourceInfo> docs)
        {
            if (string.IsNullOrEmpty(jobTypeId)) throw new ArgumentNullException();
            if (docs == null) throw new ArgumentNullException();
            this.JobTypeId = jobTypeId;
            this.InitiatorUser = initiatorUser;
            this.Exception = exception;
            // The documents are copied into a new list before being wrapped, so later changes to
            // the passed sequence are not seen. The null checks throw ArgumentNullException
            // without a parameter name.
            this.Documents = docs.ToList().AsReadOnly();
        }

        public override byte AlertType
        {
            get { return 11; }
        }

        public override byte[] GetFingerprintSource()
        {
            return Guid.NewGuid().ToByteArray();
        }

        public override byte[] GetDetailsHashSource()
        {
            return Guid.NewGuid().ToByteArray();
        }

        public override void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
            if (!String.IsNullOrEmpty(InitiatorUser)) s.SetFlag(1);
            if (!String.IsNullOrEmpty(Exception)) s.SetFlag(2);
            if (Documents != null) s.SetFlag(3);
            s.SaveFlags();
            buf.WriteString(JobTypeId);
            // Empty strings are skipped here like null, so after a round trip they read back as
            // null.
            if (!String.IsNullOrEmpty(InitiatorUser)) buf.WriteString(InitiatorUser);
            if (!String.IsNullOrEmpty(Exception)) buf.WriteString(Exception);
            if (Documents != null) buf.CompactSaveArray(Documents, false);
        }

        public JobFailedAlertDetails(ByteBuffer buf)
        {
            CompactSerializationHelper h = new CompactSerializationHelper(buf);
            JobTypeId = buf.ReadString();
            if (h.IsFlagSet(1)) InitiatorUser = buf.ReadString();
            if (h.IsFlagSet(2)) Exception = buf.ReadString();
            // Without flag 3, Documents stays null, a state the other constructor never produces.
            if (h.IsFlagSet(3)) Documents = new ReadOnlyCollection<DocumentOrDivisionAlertSourceInfo>(buf.CreateAndCompactLoadArray(false, b => new DocumentOrDivisionAlertSourceInfo(b)));
            if (h.GetSkipBytes()) h.SkipToEndOfSkipRegion();
        }
    }
}
