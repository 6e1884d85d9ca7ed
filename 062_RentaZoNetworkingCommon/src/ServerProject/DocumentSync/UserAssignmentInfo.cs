using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// The users assigned to one workflow role of a document or division, with the role's deadline,
    /// as the server sends them in a document sync response. Role is the workflow role key (1000
    /// translator, 2000 reviewer 1, 3000 reviewer 2); more than one user name means a multi-user
    /// assignment.
    /// </summary>
    public class UserAssignmentInfo : ICompactSerializable
    {
        public ushort Role;
        public string[] UserNames = new string[0];
        public DateTime Deadline = DateTime.MinValue;

        public UserAssignmentInfo()
        { }

        /// <summary>
        /// Wire layout: flag header, the two-byte role, the user names, then the deadline when
        /// flag 1 is set (a MinValue deadline is not written).
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            if (Deadline != DateTime.MinValue) ch.SetFlag(1);
            ch.SaveFlags();
            buf.WriteNByteUint(2, Role);
            buf.CompactSaveArray(UserNames ?? new string[0]);
            if (Deadline != DateTime.MinValue) buf.WriteDateTime(Deadline);
        }

        public UserAssignmentInfo(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            Role = (ushort)buf.ReadNByteUint(2);
            UserNames = buf.CreateAndCompactLoadArrayString();
            if (ch.IsFlagSet(1)) Deadline = buf.ReadDateTime();
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }
}
