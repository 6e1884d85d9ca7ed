/*
 * Loads a presentation file with Aspose.Slides and saves it to another path in the requested
 * format. One static lock makes every call in the process run one after another, including the
 * licence check.
 */
using System.IO;
using Aspose.Slides;
using Aspose.Slides.Export;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class SlidesAsposeSingleThreadSaver
    {
        private static readonly object syncRoot = new object();

        public static void Save(string inputFilePath, string outputFilePath, SaveFormat saveFormat, SaveOptions saveOptions = null)
        {
            var fileSystem = DocConverterFileSystem.Default;
            lock (syncRoot)
            {
                AsposeLicenseInit.AssureSlidesLicenseSet();
                Presentation presentation;
                using (var inputStream = fileSystem.File.OpenRead(inputFilePath))
                {
                    // The input stream is closed as soon as the constructor returns. The
                    // presentation itself is disposed only after the output file is written.
                    presentation = new Presentation(inputStream);
                }

                using (presentation)
                {
                    using (var outputStream = fileSystem.File.Create(outputFilePath))
                    {
                        // Null options select the overload without options instead of passing null
                        // through.
                        if (saveOptions == null)
                            presentation.Save(outputStream, saveFormat);
                        else
                            presentation.Save(outputStream, saveFormat, saveOptions);
                    }
                }
            }
        }
    }
}
