using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Security;
using Xunit;

namespace RentaZo.Tests
{
    public class DocumentWorkflowSelectorControlTests
    {
        // A new workflow selector loaded with a role's group sourcing setting: the selector tells its listener the mode and
        // turns the response deadline (first accept only) off, as it does for the other modes.
        [Fact]
        public void GroupSourcingLoadedIntoANewSelectorIsReported()
        {
            ProgramStart.Resources();
            using (var control = new DocumentWorkflowSelectorControl())
            {
                var heard = new List<ProjectMemberAutoAssignModes>();
                control.WorkflowSettingsChanged += (role, mode) => heard.Add(mode);
                control.UpdateContent(new ProjectUserGroupSourcingAutoAssignInfo("ger", 1000, null));
                Assert.Equal(ProjectMemberAutoAssignModes.GroupSourcing, Assert.Single(heard));
                Assert.False(((NumericUpDown)control.Controls.Find("num_ResponsHours", true)[0]).Enabled);
            }
        }
    }
}
