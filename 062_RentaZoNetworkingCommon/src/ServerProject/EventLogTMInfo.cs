/*
 * Identifies one TM in an automation log entry by Guid, name and assignment language code. It
 * serializes them compactly as a flag header, then the Guid and the two strings. The ByteBuffer
 * constructor reads them back in that same order.
 */
using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Obsolete]
    public class EventLogTMInfo : ICompactSerializable
    {
        private readonly Guid tmGuid;
        private readonly string tmName;
        private readonly string assignmentLanguageCode;

        /// <summary>
        /// Name and language code are stored without checks and written as they are.
        /// </summary>
        public EventLogTMInfo(Guid tmGuid, string tmName, string assignmentLanguageCode)
        {
            this.tmGuid = tmGuid;
            this.tmName = tmName;
            this.assignmentLanguageCode = assignmentLanguageCode;
        }

        #region Properties
        public Guid TMGuid
        {
            get { return tmGuid; }
        }

        public string TMName
        {
            get { return tmName; }
        }

        public string AssignmentLanguageCode
        {
            get { return assignmentLanguageCode; }
        }
        #endregion

        #region ICompactSerializable members
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper save = new CompactSerializationHelper(buf, false, false);
            // No flags are set. The header is written so that the loading constructor's helper has
            // one to read.
            save.SaveFlags();

            buf.WriteGUID(tmGuid);
            buf.WriteString(tmName);
            buf.WriteString(assignmentLanguageCode);
        }

        public EventLogTMInfo(ByteBuffer buf)
        {
            CompactSerializationHelper load = new CompactSerializationHelper(buf);

            tmGuid = buf.ReadGUID();
            tmName = buf.ReadString();
            assignmentLanguageCode = buf.ReadString();

            // A reported skip region is passed over before returning, so the buffer ends past this
            // record.
            if (load.GetSkipBytes())
                load.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}
