namespace RentaZo.Controls.ResFx
{
    /// <summary>
    /// Where a resource command is offered.
    /// </summary>
    public enum CommandVisibility
    {
        ResourceConsole,
        ProjectManager,
        NewProjectWizard
    }
}
