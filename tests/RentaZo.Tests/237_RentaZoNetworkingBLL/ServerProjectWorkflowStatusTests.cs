using System;
using System.Runtime.Serialization;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Security;
using RentaZo.Security.Server;
using Xunit;

namespace RentaZo.Tests
{
    public class ServerProjectWorkflowStatusTests
    {
        private class NoRights : IAuthorizationPolicyOverride
        {
            public void AssertRight(Guid userGuid, Guid objectGuid, PCREnum pcr, int requestedPermission) => throw new UnauthorizedAccessException("no right");
            public bool HasRight(Guid userGuid, Guid objectGuid, PCREnum pcr, int requestedPermission) => false;
        }

        // A client's call on its session that sets one document's workflow status: a caller without the project's admin
        // right is refused before anything is changed, as with the call for a list of documents.
        [Fact]
        public void OneDocumentsWorkflowStatusIsChangedOnlyWithTheAdminRight() => ProgramStart.InNewProgram(() =>
        {
            SessionManager.Instance.SetSessionContext(SessionManager.Instance.CreateNonUserSession().SessionKey, true);
            // The call uses no state of the instance (the server's bootstrapper creates it with the database).
            var manager = (ServerProjectManager)FormatterServices.GetUninitializedObject(typeof(ServerProjectManager));
            using (new AuthorizationPolicyOverrideScope(new NoRights()))
            {
                var refused = Assert.Throws<UnauthorizedAccessException>(() => manager.ChangeWorkflowStatus(Guid.NewGuid(), Guid.NewGuid(), 0, 1));
                Assert.Equal("no right", refused.Message);
            }
        });
    }
}
