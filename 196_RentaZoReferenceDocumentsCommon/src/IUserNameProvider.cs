/*
 * Supplies a user name through a single read-only property.
 */
namespace RentaZo.ReferenceDocuments.Common
{
    public interface IUserNameProvider
    {
        string UserName { get; }
    }
}
