using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// One entry of a server project's event log. The type-specific details travel as compact
    /// bytes; <see cref="GetDetails"/> turns them into the details class of <see cref="EntryType"/>.
    /// </summary>
    [Serializable]
    public class EventLogEntry : ICompactSerializable
    {
        public readonly Guid Id;
        public readonly DateTime TimeStamp;
        public readonly byte Severity;
        public readonly int EventId;
        public readonly string Exception;
        public readonly byte EntryType;
        public readonly bool ObsoleteData;
        private readonly byte[] detailsBytes;

        public EventLogEntry(Guid id, DateTime timeStamp, byte severity, int eventId, string exception, byte entryType, byte[] detailsBytes, bool ObsoleteData)
        {
            Id = id;
            TimeStamp = timeStamp;
            Severity = severity;
            EventId = eventId;
            Exception = exception;
            EntryType = entryType;
            this.detailsBytes = detailsBytes;
            this.ObsoleteData = ObsoleteData;
        }

        public EventLogEntryDetailsBase GetDetails()
        {
            return EventLogEntryDetailsBase.GetDetails(EntryType, new ByteBuffer(detailsBytes));
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
            if (Exception != null) s.SetFlag(1);
            if (ObsoleteData) s.SetFlag(2);
            s.SaveFlags();
            buf.WriteGUID(Id);
            buf.WriteDateTime(TimeStamp);
            buf.WriteByte(Severity);
            buf.WriteInt(EventId);
            buf.WriteByte(EntryType);
            if (Exception != null) buf.WriteString(Exception);
            buf.WriteCompactNumber(detailsBytes.Length);
            buf.Write(detailsBytes);
        }

        public EventLogEntry(ByteBuffer buf)
        {
            CompactSerializationHelper s = new CompactSerializationHelper(buf);
            Id = buf.ReadGUID();
            TimeStamp = buf.ReadDateTime();
            Severity = buf.ReadByte();
            EventId = buf.ReadInt();
            EntryType = buf.ReadByte();
            if (s.IsFlagSet(1)) Exception = buf.ReadString();
            ObsoleteData = s.IsFlagSet(2);
            detailsBytes = buf.ReadBytes(buf.ReadCompactNumber());
        }
    }
}
