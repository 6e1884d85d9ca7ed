/*
 * Holds the trigger type, action type and affected TM records for one automation log entry.
 * CompactSave writes a flag header, the two ints and the TM array. The ByteBuffer constructor
 * reads them back in that order, so moving a field on either side misreads every later one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Obsolete]
    public class EventLogAutomationTMDetails : EventLogEntryDetailsBase
    {
        public EventLogAutomationTMDetails(int triggerType, int actionType, List<EventLogTMInfo> tms)
        {
            this.triggerType = triggerType;
            this.actionType = actionType;
            this.tms = tms;
        }

        #region Properties
        public int TriggerType
        {
            get { return triggerType; }
        }

        public int ActionType
        {
            get { return actionType; }
        }

        public List<EventLogTMInfo> TMs
        {
            get { return tms; }
        }
        #endregion

        #region EventLogEntryDetailsBase members
        public override byte EntryType
        {
            get { return (byte)EventLogEntryType.AutomationTMs; }
        }

        public override void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
            // No flags are set, but the header is still written because the reading constructor
            // always builds a helper that reads one.
            csh.SaveFlags();

            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.CompactSaveArray(tms, false);
        }

        public EventLogAutomationTMDetails(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
            
            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            
            // Each TM comes from EventLogTMInfo's buffer constructor, matching CompactSaveArray on
            // the write side.
            this.tms = buf.CreateAndCompactLoadArray<EventLogTMInfo>(false, b => new EventLogTMInfo(b)).ToList();
            
            // A reported skip region is passed over before the constructor returns.
            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }
        #endregion

        #region Private members
        private readonly int triggerType;
        private readonly int actionType;
        private readonly List<EventLogTMInfo> tms;
        #endregion
    }
}
