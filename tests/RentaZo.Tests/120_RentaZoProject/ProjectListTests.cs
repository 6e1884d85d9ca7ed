using System;
using System.IO;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Project;
using RentaZo.Project.ManageProjects;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectListTests
    {
        // The project list (My computer) opening or publishing a local project whose folder holds only the project file that
        // older versions wrote, named after the project: the file it hands on is that one.
        [Fact]
        public void ProjectList_ProjectWithOnlyTheOldProjectFile_GivesThatFile() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                RentaZoApp.Instance.ServerSelectorRibbon.ServerAddress = RentaZo.Common.Defines.MyComputerUrl;
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(dir);
                string oldFile = ProjectDocument.GetOldProjectFilePath(dir, "Old");
                File.WriteAllText(oldFile, "");
                var record = new ProjectDislayedRecord(new ProjectAdminInfoBlock
                {
                    ProjectFolderFullPath = dir,
                    CoreInfo = new ProjectAdminInfoBlock.ProjectRegistryCoreInfo { Name = "Old" }
                });
                using (var list = new ManageProjectsControl())
                    Assert.Equal(oldFile, (string)typeof(ManageProjectsControl).GetMethod("GetNameIfProjectExists", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(list, new object[] { record }));
                Directory.Delete(dir, true);
            }
        });
    }
}
