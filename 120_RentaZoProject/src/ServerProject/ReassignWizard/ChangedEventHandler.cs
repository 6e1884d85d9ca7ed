/*
 * A parameterless notification that something changed, carrying no details.
 */
namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public delegate void ChangedEventHandler();
}
