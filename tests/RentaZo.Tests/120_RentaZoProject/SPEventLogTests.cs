using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using Xunit;

namespace RentaZo.Tests
{
    public class SPEventLogTests
    {
        // A server project's automation event, as the event log lists it: its go-to-documents link is enabled and jumps
        // to the event's documents.
        [Fact]
        public void AutomationDocumentEvent_LinkGoesToItsDocuments()
        {
            Guid doc = Guid.NewGuid();
            var details = new EventLogAutomationDocumentDetails(0, 0, false, new List<EventLogDocumentInfo> { new EventLogDocumentInfo(doc, "report.docx", "fre") });
            var model = new SPEventLogViewModel(new EventLogEntry(Guid.NewGuid(), DateTime.UtcNow, EventLogEntrySeverity.Info, 0, null,
                details.EntryType, ByteBuffer.CompactSaveAndGetBytes(details), false));
            List<Guid> shown = null;
            model.GoToDocuments += docs => shown = docs;

            Assert.True(model.GoToDocumentsLinkCommand.CanExecute(null));
            model.GoToDocumentsLinkCommand.Execute(null);
            Assert.Equal(new[] { doc }, shown);
        }
    }
}
