/*
 * Lets a component be closed through a single Close call.
 */
namespace RentaZo.Project.ServerProject.CMSGateway
{
    public interface IClosable
    {
        void Close();
    }
}
