using System;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Controls.TransPDF.WorkUnit;
using Xunit;

namespace RentaZo.Tests
{
    public class TransPDFTests
    {
        // An export whose deadline has passed times out and is finished, so the work unit service takes it no more.
        [Fact]
        public void ExportPastItsDeadlineIsFinished()
        {
            var unit = new TransPDFExportPersistentWorkUnitInfo { Deadline = DateTime.UtcNow.AddMinutes(-1) };
            new WorkUnitTask(unit).Process();
            Assert.Equal(TransPDFExportWorkUnitStatus.S10_TimeOut, unit.RentaZoStatus);
            Assert.Equal(PersistentWorkUnitMeta.Statuses.Finished, unit.Status);
        }
    }
}
