/*
 * Chooses the content store: SOAP web service (0) or local file system (1).
 */
namespace RentaZo.Common.LanguageTerminal.ContentService
{
    public enum ContentServiceType
    {
        WebService = 0,
        FileSystem = 1,
    }
}
