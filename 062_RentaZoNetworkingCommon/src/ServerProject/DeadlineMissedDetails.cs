/*
 * Describes a missed deadline for a user or SV group on one document or division and role, as
 * alert type 6. The fingerprint and the details hash come from one static byte layout built from
 * the group guid, document guid, role and deadline, so the name and the subvendor value never
 * affect either. CompactSave writes the subvendor value through the helper's flags and then the
 * fields in a fixed order, which the buffer constructor reads back in that same order.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.Networking.Common.ServerProject
{
    public class DeadlineMissedDetails : AlertDetailsBase
    {
        private readonly Guid userOrSVGroupGuid;
        private readonly string userOrSVGroupName;
        private readonly DocumentOrDivisionAlertSourceInfo document;
        private readonly ushort roleId;
        private readonly DateTime deadline;
        private readonly bool subvendor;

        public DeadlineMissedDetails(Guid userOrSVGroupGuid, string userOrSVGroupName,
            DocumentOrDivisionAlertSourceInfo document, ushort roleId, DateTime deadline, bool subvendor)
        {
            this.userOrSVGroupGuid = userOrSVGroupGuid;
            this.userOrSVGroupName = userOrSVGroupName;
            this.document = document;
            this.roleId = roleId;
            this.deadline = deadline;
            this.subvendor = subvendor;
        }

        public Guid UserOrSVGroupGuid
        {
            get { return userOrSVGroupGuid; }
        }

        public string UserOrSVGroupName
        {
            get { return userOrSVGroupName; }
        }

        public DocumentOrDivisionAlertSourceInfo Document
        {
            get { return document; }
        }

        public ushort RoleId
        {
            get { return roleId; }
        }

        public DateTime Deadline
        {
            get { return deadline; }
        }

        public bool Subvendor
        {
            get { return subvendor; }
        }


        public override byte AlertType { get { return 6; } }

        public override byte[] GetFingerprintSource()
        {
            // Identical to the details hash source, so two alerts with equal guids, role and
            // deadline match on both.
            return GetHashSource(userOrSVGroupGuid, document.DocumentOrDivisionGuid, roleId, deadline);
        }

        public override byte[] GetDetailsHashSource()
        {
            return GetHashSource(userOrSVGroupGuid, document.DocumentOrDivisionGuid, roleId, deadline);
        }

        public static byte[] GetHashSource(Guid userOrSVGroupGuid, Guid documentOrDivisionGuid, ushort roleId,
            DateTime deadline)
        {
            // The layout is 42 bytes: the role at 0 (2 bytes), the group guid at 2, the document
            // guid at 18, then the deadline's ToBinary value at 34 (8 bytes). BitConverter writes
            // in the machine's byte order, and ToBinary includes the DateTime Kind, so the same
            // moment with a different Kind gives different bytes.
            byte[] source = new byte[2 + 16 + 16 + 8];
            System.BitConverter.GetBytes(roleId).CopyTo(source, 0);
            userOrSVGroupGuid.ToByteArray().CopyTo(source, 2);
            documentOrDivisionGuid.ToByteArray().CopyTo(source, 2 + 16);
            System.BitConverter.GetBytes(deadline.ToBinary()).CopyTo(source, 2 + 16 + 16);
            return source;
        }

        public override void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
            // Flag 1 is the only place the subvendor value is stored, and the buffer constructor
            // reads it back with IsFlagSet(1).
            if (subvendor) s.SetFlag(1);

            s.SaveFlags();

            buf.WriteGUID(userOrSVGroupGuid);
            buf.WriteString(userOrSVGroupName);
            document.CompactSave(buf);
            buf.WriteNByteUint(2, roleId);
            buf.WriteDateTime(deadline);
        }

        public DeadlineMissedDetails(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf);
            subvendor = s.IsFlagSet(1);

            userOrSVGroupGuid = buf.ReadGUID();
            userOrSVGroupName = buf.ReadString();
            document = new DocumentOrDivisionAlertSourceInfo(buf);
            roleId = (ushort)buf.ReadNByteUint(2);
            deadline = buf.ReadDateTime();
            if (s.GetSkipBytes()) s.SkipToEndOfSkipRegion();
        }
    }
}
