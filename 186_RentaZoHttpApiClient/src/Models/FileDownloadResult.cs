/*
 * Carries a download's file name and its open body stream; whoever receives it disposes the
 * stream.
 */
using System.IO;

namespace RentaZo.HttpApiClient.Models
{
    public class FileDownloadResult
    {
        public string FileName { get; set; }

        public Stream FileStream { get; set; }
    }
}
