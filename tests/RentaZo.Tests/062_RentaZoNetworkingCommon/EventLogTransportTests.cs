using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.EventLog;
using Xunit;

namespace RentaZo.Tests
{
    public class EventLogTransportTests
    {
        // A project's event log travels as compact bytes; each entry's details come back as the
        // class its type code names.
        [Fact]
        public void EventLogSurvivesTransportWithTypedDetails()
        {
            byte[] details = ByteBuffer.CompactSaveAndGetBytes(new EventLogAutomationTMDetails(3, 4, new List<EventLogTMInfo>()));
            var sent = new EventLogEntryCollection(new[] {
                new EventLogEntry(Guid.NewGuid(), new DateTime(2024, 5, 1), 2, 77, "boom", EventLogEntryType.AutomationTMs, details, ObsoleteData: false) });
            var got = new EventLogTransportContainer(new ByteBuffer(ByteBuffer.CompactSaveAndGetBytes(new EventLogTransportContainer(sent)))).Events;
            EventLogEntry e = Assert.Single(got);
            Assert.Equal((sent[0].Id, sent[0].TimeStamp, 2, 77, "boom"), (e.Id, e.TimeStamp, (int)e.Severity, e.EventId, e.Exception));
            var d = Assert.IsType<EventLogAutomationTMDetails>(e.GetDetails());
            Assert.Equal((3, 4), (d.TriggerType, d.ActionType));
        }
    }
}
