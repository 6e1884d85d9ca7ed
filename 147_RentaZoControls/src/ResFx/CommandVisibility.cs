namespace RentaZo.Controls.ResFx
{
    /// <summary>
    /// Where a resource command is offered.
    /// </summary>
    public enum CommandVisibility
    {
        ResourceConsole,
        ProjectManager,
        NewProjectWizard,
        // The names the other resource lists give the same places (never saved): 158's corpus list alone or in a project,
        // 134's Muse list with its commands on or off, and the project settings page and new-project wizard of this control.
        StandAlone = ResourceConsole, Enabled = ResourceConsole,
        ProjectSetting = ProjectManager, ProjectReferenceDocuments = ProjectManager, Disabled = ProjectManager,
        ResourceConsoleProject = NewProjectWizard
    }
}
