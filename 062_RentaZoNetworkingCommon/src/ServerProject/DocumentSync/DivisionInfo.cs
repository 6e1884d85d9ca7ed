using System;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// One division of a document as the server sends it in a document sync response: its first and
    /// last row, its workflow state and assignments, and whether it is assigned to the syncing user
    /// (the client keeps those as its assigned divisions, and puts division boundaries on all).
    /// </summary>
    public class DivisionInfo : ICompactSerializable
    {
        public Guid DivisionGuid;
        public Guid FirstRowGuid;
        public Guid LastRowGuid;
        public bool AssignedToUser;
        public ushort WorkflowStatus;
        public DateTime Deadline = DateTime.MinValue;
        public UserAssignmentInfo[] UserAssignments = new UserAssignmentInfo[0];
        /// <summary>
        /// Analysis of the division's rows, when the server has one; null otherwise.
        /// </summary>
        public DocumentAnalyzedSize AnalyzedSize;

        public DivisionInfo()
        { }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            if (AssignedToUser) ch.SetFlag(1);
            if (AnalyzedSize != null) ch.SetFlag(2);
            ch.SaveFlags();
            buf.WriteGUID(DivisionGuid);
            buf.WriteGUID(FirstRowGuid);
            buf.WriteGUID(LastRowGuid);
            buf.WriteNByteUint(2, WorkflowStatus);
            buf.WriteDateTime(Deadline);
            buf.CompactSaveArray(UserAssignments ?? new UserAssignmentInfo[0]);
            if (AnalyzedSize != null) AnalyzedSize.CompactSave(buf);
        }

        public DivisionInfo(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            AssignedToUser = ch.IsFlagSet(1);
            DivisionGuid = buf.ReadGUID();
            FirstRowGuid = buf.ReadGUID();
            LastRowGuid = buf.ReadGUID();
            WorkflowStatus = (ushort)buf.ReadNByteUint(2);
            Deadline = buf.ReadDateTime();
            UserAssignments = buf.CreateAndCompactLoadArray(false, b => new UserAssignmentInfo(b));
            if (ch.IsFlagSet(2)) AnalyzedSize = new DocumentAnalyzedSize(buf);
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }
}
