/*
 * Stores the identity and creation details of a saved report and writes them compactly to a
 * ByteBuffer. Empty or null CreatedBy and Note values are not written at all. Flags 1 and 2 record
 * that they are absent, and the reading constructor uses those flags to decide whether to read a
 * string or substitute String.Empty.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.POVReports.LocalCopySync
{
    /// <summary>
    /// Serializable information 
    /// </summary>
    public class ReportHeader : Bridarix.Utils.Serialization.ICompactSerializable
    {
        public readonly Guid ID;
        public readonly string ReportType;
        public readonly string CreationMethod;
        public readonly DateTime CreatedAt;
        public readonly string CreatedBy;
        public readonly string Note;

        public ReportHeader(Guid id, string reportTypeAsString, string creationMethodAsString, DateTime created, string createdBy, string note)
        {
            ID = id;
            this.ReportType = reportTypeAsString;
            this.CreationMethod = creationMethodAsString;
            this.CreatedAt = created;
            this.CreatedBy = createdBy;
            this.Note = note;
        }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);

            // Flags must be set before SaveFlags, because the reader sees them before any field. A
            // null value therefore round-trips as String.Empty.
            if (String.IsNullOrEmpty(CreatedBy))
                flags.SetFlag(1);
            if (String.IsNullOrEmpty(Note))
                flags.SetFlag(2);

            flags.SaveFlags();

            buf.WriteGUID(ID);
            buf.WriteString(ReportType);
            buf.WriteString(CreationMethod);
            // The time is converted to UTC before writing, so the stored value does not depend on
            // the saving machine's time zone.
            buf.WriteDateTime(CreatedAt.ToUniversalTime());
            if (!String.IsNullOrEmpty(CreatedBy))
                buf.WriteString(CreatedBy);
            if (!String.IsNullOrEmpty(Note))
                buf.WriteString(Note);
        }

        public ReportHeader(ByteBuffer buf)
        {
            CompactSerializationHelper flags = new CompactSerializationHelper(buf);

            ID = buf.ReadGUID();
            ReportType = buf.ReadString();
            CreationMethod = buf.ReadString();
            CreatedAt = buf.ReadDateTime();
            // The checks follow the write order, CreatedBy before Note. Reading a string for a
            // flagged field would shift every later read.
            if (flags.IsFlagSet(1))
                CreatedBy = String.Empty;
            else
                CreatedBy = buf.ReadString();
            if (flags.IsFlagSet(2))
                Note = String.Empty;
            else
                Note = buf.ReadString();

            if (flags.GetSkipBytes())
                flags.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
