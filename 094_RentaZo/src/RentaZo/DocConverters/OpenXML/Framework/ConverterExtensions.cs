/*
 * Static helpers that OpenXML converters call while examining an input package. Both examine
 * methods return the same ImportTask in a one-item list after the embedded-object helper has
 * updated it: the first creates tasks for embedded objects, and the second filters them against
 * the import options. GetEmbeddedFilesRelativePathList reads the package as a zip stream and
 * collects the paths of entries that lie under the converter's embedded-object or embedded-image
 * folders.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using System.IO.Abstractions;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.XPath;
using System.Collections.Generic;
using IO = System.IO;

namespace RentaZo.DocConverters.OpenXML.Framework;

public static class ConverterExtensions
{
    /// <summary>
    /// The progress argument is not read here, and the returned list holds only the input task,
    /// which the helper call has already updated.
    /// </summary>
    public static List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, IDocumentExaminer converter)
    {
        EmbeddedObjectsHelper.CreateImportTasksForEmbeddedObjects(input, converter, false, null, false);
        return new List<ImportTask> { input };
    }

    public static List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress)
    {
        EmbeddedObjectsHelper.FilterEmbeddedObjectsAccordingToImportOptions(input);
        return new List<ImportTask> { input };
    }
    public static List<string> GetEmbeddedFilesRelativePathList(string originalPath, IOpenXMLConverter converter)
    {
        List<string> embeddedFilesRelativePathList = new List<string>();
        using(IO.Abstractions.FileSystemStream s = converter.FileSystem.File.OpenRead(originalPath))
        using(ZipInputStream stream = new ZipInputStream(s))
        {
            ZipEntry theEntry;
            try
            {
                while ((theEntry = stream.GetNextEntry()) != null)
                {
                    if (!theEntry.IsDirectory)
                    {
                        // Zip entry names use forward slashes, so they are rewritten with the
                        // platform separator before the prefix checks against the converter's
                        // relative paths.
                        string fileName = theEntry.Name.Replace("/", IO.Path.DirectorySeparatorChar.ToString());
                        if (fileName.StartsWith(converter.EmbeddedObjectsRelativePath) ||
                            fileName.StartsWith(converter.EmbeddedImagesRelativePath))
                        {
                            // PDF entries under those folders are left out of the list. The
                            // extension is lower-cased first, so a name ending in .PDF is skipped
                            // too.
                            if (IO.Path.GetExtension(fileName).ToLowerInvariant() !=  ".pdf") 
                                embeddedFilesRelativePathList.Add(fileName);
                        }
                    }
                }
            }
            catch (ZipException)
            {
                //It is because of incompatible Zip format. 
                //Return an empty list and let the converter convert alone and give 
                //an error message, because the converter know it will be a problem 
                //converting it.        
                return new List<string>();
            }
        }
        return embeddedFilesRelativePathList;
    }       
}
