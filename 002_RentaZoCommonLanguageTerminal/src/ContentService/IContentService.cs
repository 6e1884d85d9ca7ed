/*
 * Content store contract: StoreContent returns a URI string that RetrieveContent and DeleteContent
 * accept later.
 */
using System.IO;

namespace RentaZo.Common.LanguageTerminal.ContentService
{
    public interface IContentService
    {
        void DeleteContent(string contentUri);

        Stream RetrieveContent(string contentUri);

        string StoreContent(Stream stream);

        string StoreContent(Stream stream, string filename, ChecksumWrapper checksum);
    }
}
