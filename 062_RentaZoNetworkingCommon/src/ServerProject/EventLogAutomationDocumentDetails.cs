/*
 * Holds the trigger type, action type, a project-scope flag and the affected documents for one
 * automation log entry, and stores them in a compact binary layout. CompactSave writes a flag
 * header, the two ints, then the document array. The ByteBuffer constructor reads the same items
 * in the same order, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Obsolete]
    public class EventLogAutomationDocumentDetails : EventLogEntryDetailsBase
    {
        public EventLogAutomationDocumentDetails(int triggerType, int actionType, bool projectScope, List<EventLogDocumentInfo> documents)
        {
            this.triggerType = triggerType;
            this.actionType = actionType;
            this.projectScope = projectScope;
            this.documents = documents;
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

        public bool ProjectScope
        {
            get { return projectScope; }
        }

        public List<EventLogDocumentInfo> Documents
        {
            get { return documents; }
        }
        #endregion

        #region EventLogEntryDetailsBase members
        public override byte EntryType
        {
            get { return (byte)EventLogEntryType.AutomationDocuments; }
        }

        public override void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
            // The bool travels as bit flag_projectScope in the helper's flags, not as its own
            // value. For example, projectScope true sets flag 1, and the reader's IsFlagSet(1)
            // returns true.
            if (projectScope)
                csh.SetFlag(flag_projectScope);
            csh.SaveFlags();

            buf.WriteInt(triggerType);
            buf.WriteInt(actionType);
            buf.CompactSaveArray(documents, false);
        }

        public EventLogAutomationDocumentDetails(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);

            projectScope = csh.IsFlagSet(flag_projectScope);
            
            triggerType = buf.ReadInt();
            actionType = buf.ReadInt();
            // Each document is read by EventLogDocumentInfo's buffer constructor, matching
            // CompactSaveArray on the write side.
            this.documents = buf.CreateAndCompactLoadArray<EventLogDocumentInfo>(false, b => new EventLogDocumentInfo(b)).ToList();
            
            // If the helper reports a skip region, reading moves to its end before the constructor
            // returns.
            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }
        #endregion

        #region Private members
        private const int flag_projectScope = 1;
        private readonly int triggerType;
        private readonly int actionType;
        private readonly bool projectScope;
        private readonly List<EventLogDocumentInfo> documents;
        #endregion
    }
}
