using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Security;
using Xunit;

namespace RentaZo.Tests
{
    public class ServerProjectFileTests
    {
        private static IPrincipal userInRole(Role role) => new GenericPrincipal(new GenericIdentity("user"), new[] { RoleHelper.RoleToString(role) });

        // Moving the server's project folders (copying their files, deleting a cancelled copy) is the system administrator's
        // task: a project manager's call is refused and leaves the files as they are.
        [Fact]
        public void ProjectFolderFilesAreCopiedAndDeletedOnlyForTheAdministrator()
        {
            string root = Path.Combine(Path.GetTempPath(), "rz-projectfiles-" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(root, "Manual");
            string copy = Path.Combine(root, "Moved", "Manual.mbd");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "Manual.mbd"), "document");
            // The manager's file calls use no state of the instance (the server's bootstrapper creates it with the database).
            var manager = (ServerProjectManager)FormatterServices.GetUninitializedObject(typeof(ServerProjectManager));
            IPrincipal caller = Thread.CurrentPrincipal;
            try
            {
                Thread.CurrentPrincipal = userInRole(Role.ProjectManager);
                Assert.Throws<UnauthorizedAccessException>(() => manager.CopyServerProjectFile(source, copy, "Manual.mbd"));
                Assert.Throws<UnauthorizedAccessException>(() => manager.DeleteFilesInServerProjectFolder(source));
                Assert.False(File.Exists(copy));
                Assert.True(File.Exists(Path.Combine(source, "Manual.mbd")));

                Thread.CurrentPrincipal = userInRole(Role.Admin);
                Assert.True(manager.CopyServerProjectFile(source, copy, "Manual.mbd"));
                manager.DeleteFilesInServerProjectFolder(source);
                Assert.Equal("document", File.ReadAllText(copy));
                Assert.Empty(Directory.GetFileSystemEntries(source));
            }
            finally
            {
                Thread.CurrentPrincipal = caller;
                Directory.Delete(root, true);
            }
        }
    }
}
