using Aspose.Pdf;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// This static class helps to avoid multi thread issues that occur in case of Aspose PDF
    /// modifiers since Aspose is not multi thread safe.
    /// </summary>
    public static class PDFAsposeSingleThreadSaver
    {
        /// <summary>
        /// One lock shared by every caller in the process, so only one save runs at a time.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// This method makes Aspose PDF Save to a single thread and allows to save in which ever
        /// way a modifier has to save.
        /// </summary>
        /// <param name="inputFilePath">Input PDF file path.</param>
        /// <param name="outputFilePath">PDF file's path where the modifier wants to
        /// save it's output.</param>
        /// <param name="saveOptions">Save options.</param>
        public static void Save(string inputFilePath, string outputFilePath, SaveOptions saveOptions = null)
        {
            // Paths are resolved through the shared file-system abstraction, not directly on disk.
            IFileSystem fs = DocConverterFileSystem.Default;
            lock (syncRoot)
            {
                // The license check runs inside the lock, so it is also done by only one thread at
                // a time.
                AsposeLicenseInit.AssurePdfLicenseSet();

                using (var inputFile = fs.File.OpenRead(inputFilePath))
                {
                    using (Document doc = new Document(inputFile))
                    {
                        // The output is created, or truncated, only after the input has loaded as
                        // a Document. A load failure leaves the output untouched.
                        using (var outputFile = fs.File.Create(outputFilePath))
                        {
                            if (saveOptions == null)
                            {
                                doc.Save(outputFile);
                            }
                            else
                            {
                                doc.Save(outputFile, saveOptions);
                            }
                        }
                    }
                }
            }
        }
    }
}
