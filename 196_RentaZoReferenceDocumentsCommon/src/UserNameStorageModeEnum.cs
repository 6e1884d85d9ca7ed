/*
 * Which user name is stored: the acting user's, the document's, or another.
 */
namespace RentaZo.ReferenceDocuments.Common
{
    public enum UserNameStorageModeEnum
    {
        ActualUser,
        UserFromDocument,
        Other
    }
}
