using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.Common.ResFx;
using RentaZo.Project;
using Xunit;

namespace RentaZo.Tests
{
    // The wizard's "customize" page for projects: the scope lists the backupable projects with the saved choice preselected;
    // "back up all" selects every one on the page, and only leaving the page (UpdateItems) hands the choice to the scope.
    public class CustomizeProjectsViewModelTests
    {
        private class Projects : IProjectRegistry, ILightResourceRegistry
        {
            public ProjectAdminInfoBlock[] All;
            public IEnumerable<ProjectAdminInfoBlock> GetAllProjects() => All;
            public IEnumerable<ProjectAdminInfoBlock> GetAllBackupableProjects() => All;
            public ProjectInfo GetProjectRecord(ProjectAdminInfoBlock project) => new ProjectInfo();
            public void SaveProjectRecord(ProjectAdminInfoBlock project, ProjectInfo projectRecord) { }
            public void RegisterProject(ProjectAdminInfoBlock project) { }
            public void Reload() { }
            public IEnumerable<ResourceInfoWithType> GetAllLightResources() => new ResourceInfoWithType[0];
            public IEnumerable<ResourceInfoWithType> GetAllBackupableLightResources() => new ResourceInfoWithType[0];
            public IEnumerable<Guid> GetProjectLightResourceIds(string projectFolderPath) => new Guid[0];
            public void UnregisterLightResource(string resourceType, Guid resourceGuid) { }
            public void RegisterLightResource(ResourceInfo resourceInfo, string resourceType) { }
        }

        [Fact]
        public void The_page_selects_projects_and_hands_the_choice_to_the_scope()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            ProjectAdminInfoBlock project(string name) => new ProjectAdminInfoBlock { CoreInfo = new ProjectAdminInfoBlock.ProjectRegistryCoreInfo
                { ID = Guid.NewGuid(), Name = name, SourceLangCode = "eng", TargetLangCodes = new[] { "fre" } } };
            var registry = new Projects { All = new[] { project("B"), project("A") } };
            var asm = typeof(RentaZo.ClientBackup.Wizard.Settings.SettingsStore).Assembly;
            object call(object o, string name, params object[] args) =>
                o.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(o, args);
            object get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);
            var prefs = asm.GetType("RentaZo.ClientBackup.Configuration.BackupWizardPreferencesStore");
            prefs.GetMethod("Load", new Type[0]).Invoke(prefs.GetProperty("Instance").GetValue(null), null);
            object scope = System.Activator.CreateInstance(asm.GetType("RentaZo.ClientBackup.Wizard.Backup.BackupScopes.ProjectScope"), registry, registry,
                new BackupSettings { SelectedProjects = new HashSet<BackupItemId> { new BackupItemId(registry.All[1].CoreInfo.ID) } }, false);
            call(scope, "Initialize");
            object page = System.Activator.CreateInstance(asm.GetType("RentaZo.ClientBackup.Wizard.Backup.Customize.CustomizeProjectsViewModel"), scope);
            Assert.Equal(new[] { "A", "B" }, ((System.Collections.IEnumerable)get(page, "Items")).Cast<object>().Select(i => (string)get(i, "Name")));
            Assert.Null(get(page, "BackUpAll")); // only A was chosen before

            page.GetType().GetProperty("BackUpAll").SetValue(page, true);
            Assert.Equal(1, (int)get(scope, "SelectedItemsCount"));
            call(page, "UpdateItems");
            Assert.Equal(2, (int)get(scope, "SelectedItemsCount"));
        }
    }
}
