using Aspose.Cells;
using RentaZo.DocConverterFramework.Sdk;
using System.IO;

namespace RentaZo.DocConverters.XLSX
{
    public sealed class HtmlResourceStreamProvider : IStreamProvider
    {
        private readonly string _resourceFolder;

        public HtmlResourceStreamProvider(string resourceFolder)
        {
            this._resourceFolder = resourceFolder;
        }

        /// <summary>
        /// Each exported image is written under the resource folder, keeping only the file name of
        /// the path suggested by Aspose.Cells.
        /// </summary>
        public void InitStream(StreamProviderOptions options)
        {
            //get the name of the generated image file e.g. image (not the whole path where it is actually saved by Aspose.Cells, because this path is relative to the DC's sandbox which is different from the one that the out-of-process RentaZoSpreadsheetConverter
            //decided earlier). In cumulativeMode this file name is the only information we have, the HTML-identification mechanism cannot be applied (it would always return tables 1, 2, 3 regardless of when the information was generated, the StartTranslatedFile could
            //corrupt parsing (because it was called too soon) etc.
            var fileName = Path.GetFileName(options.DefaultPath);
            //...but we pass our own, "anchored" path:
            var anchoredPath = Path.Combine(this._resourceFolder, fileName);

            //create the directory if needed:
            DocConverterFileSystem.Default.Directory.CreateDirectory(Path.GetDirectoryName(anchoredPath));

            //use the 3rd party library's facility
            options.CustomPath = fileName;
            options.Stream = DocConverterFileSystem.Default.File.Create(anchoredPath);
        }

        public void CloseStream(StreamProviderOptions options)
        {
            // Disposes the stream opened in InitStream; this is a no-op if no stream was set.
            options.Stream?.Dispose();
        }

    }

}
