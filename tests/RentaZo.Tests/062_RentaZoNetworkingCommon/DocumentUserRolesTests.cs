using RentaZo.Networking.Common.ServerProject;
using Xunit;

namespace RentaZo.Tests
{
    public class DocumentUserRolesTests
    {
        // A user who is translator and reviewer 1 works as reviewer 1 once the workflow reaches review 1, and only then
        // confirms as proofreader; a user with no role on the document works as its project manager.
        [Fact]
        public void WorkflowPhaseDecidesRoleAndProofreading()
        {
            ushort inTranslation = DocumentUserRoles.GetUserAssignmentRoleOrPM(true, true, false, 1000);
            ushort inReview1 = DocumentUserRoles.GetUserAssignmentRoleOrPM(true, true, false, 3000);
            Assert.Equal(DocumentUserRoles.Translator, inTranslation);
            Assert.Equal(DocumentUserRoles.Reviewer1, inReview1);
            Assert.False(ServerProjectRoleHelper.IsProofreaderForConfirmation(inTranslation, true));
            Assert.True(ServerProjectRoleHelper.IsProofreaderForConfirmation(inReview1, false));
            Assert.Equal((ushort)DocumentUserRole.Manager, DocumentUserRoles.GetUserAssignmentRoleOrPM(false, false, false, 5000));
        }
    }
}
