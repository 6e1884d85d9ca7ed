using System;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Controls;
using Xunit;

namespace RentaZo.Tests
{
    public class SegmentPairRowBaseWithStatusTests
    {
        // A click on the confirmation icon of a row's status panel unconfirms the segment: the row tells its grid once.
        [Fact]
        public void ConfirmationChangeIsReportedOnce()
        {
            ProgramStart.Resources();
            using (var row = new SegmentPairRowBaseWithStatus())
            {
                int heard = 0;
                row.Row_ConfirmationChanged += (s, e) => heard++;
                var status = (TranslationStatusCtrl)row.Controls.Find("statusControl", false)[0];
                status.DataSource = new TranslationSegmentStatus { TranslationState = TranslationState.ManuallyConfirmed };
                typeof(TranslationStatusCtrl).GetMethod("picConfirmed_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(status, new object[] { status, EventArgs.Empty });
                Assert.Equal(TranslationState.PartiallyEdited, status.DataSource.TranslationState);
                Assert.Equal(1, heard);
            }
        }
    }
}
