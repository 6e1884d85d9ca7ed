/*
 * Gives callers access to a component's parent form.
 */
namespace RentaZo.Project.ServerProject.CMSGateway
{
    public interface IHasParentForm
    {
        Bridarix.Utils.IParentForm GetParentForm();
    }
}
