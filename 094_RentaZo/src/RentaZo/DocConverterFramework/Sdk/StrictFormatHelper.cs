using System.IO.Abstractions;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using IO = System.IO;
using RentaZo.Utils.Zip;
using Aspose.Slides;
using Aspose.Slides.Export;
using Aspose.Words;
using Aspose.Words.Saving;
using Bridarix.Utils;
using SaveOptions = Aspose.Words.Saving.SaveOptions;
using SaveOptions1 = Aspose.Slides.Export.SaveOptions;
using SaveOptions2 = Aspose.Cells.SaveOptions;
using SaveFormat = Aspose.Slides.Export.SaveFormat;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Detects ISO strict OpenXML documents and writes transitional (ECMA-376) copies of them into
    /// a private temp folder. It also records strict status so that exported files can be saved
    /// back as strict. The temp folder is removed only by the finalizer.
    /// </summary>
    public class StrictFormatHelper
    {
        private readonly IFileSystem fileSystem;
        private string originalFilePath;
        private const string IsStrictFileName = "IsStrict.xml";
        public bool IsInStrictFormat { get; private set; }

        private string fileExtension
        {
            get
            {
                return (IO.Path.GetExtension(originalFilePath) ?? string.Empty).ToLowerInvariant();
            }
        }

        private string originalFileName
        {
            get
            {
                return IO.Path.GetFileName(originalFilePath);
            }
        }
        /// <summary>
        /// The converted copy keeps the original file name but lives in this instance's temp
        /// folder.
        /// </summary>
        public string ConvertedFilePath
        {
            get
            {
                return IO.Path.Combine(tempFolderPath, originalFileName);
            }
        }
        private string tempFolderPath = TempPathHelper.GetTempFolder();

        public StrictFormatHelper(string filePath)
        {
            fileSystem = DocConverterFileSystem.Default;
            originalFilePath = filePath;
            // Detection runs in the constructor, which extracts the whole package into the temp
            // folder.
            IsInStrictFormat = isDocumentInStrictFormat();
        }

        /// <summary>
        /// Cleanup is best effort. Finalizers must not throw, so every failure is swallowed.
        /// </summary>
        ~StrictFormatHelper()
        {
            try
            {
                if (fileSystem.Directory.Exists(tempFolderPath))
                    IOHelper.DeleteDirectoryRetry(tempFolderPath, true);
            }
            catch
            {
                //No report is needed.
            }
        }

        /// <summary>
        /// Writes a marker file only for strict documents. For a transitional document no file is
        /// written, and CheckIfItDocumentWasStrict will read that as false.
        /// </summary>
        public void Save(string skeletonStorageFolder)
        {
            if (!IsInStrictFormat)
                return;

            using (var fstream = fileSystem.File.Create(IO.Path.Combine(skeletonStorageFolder, IsStrictFileName)))
            using (var xmlWriter = XmlWriter.Create(fstream))
            {
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("StrictFormatInformation");
                xmlWriter.WriteAttributeString("IsInStrictFormat", IsInStrictFormat.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
        }

        /// <summary>
        /// Does nothing for non-strict input or for unknown extensions. In those cases
        /// ConvertedFilePath does not exist afterwards.
        /// </summary>
        public void ConvertAndSaveDocumentInEcmaFormat()
        {
            if (!IsInStrictFormat)
                return;
            switch (fileExtension)
            {
                case ".docx":
                    OoxmlSaveOptions saveOptions = new OoxmlSaveOptions();
                    saveOptions.Compliance = OoxmlCompliance.Ecma376_2006;
                    WordAsposeSingleThreadSaver.Save(originalFilePath, ConvertedFilePath, saveOptions);
                    break;
                case ".xlsx":
                    // The false flag is taken to request the transitional form, because
                    // saveDocumentAsStrict passes true for the strict form.
                    CellsAsposeSingleThreadSaver.Save(originalFilePath, ConvertedFilePath, null, false);
                    break;
                case ".pptx":
                    PptxOptions saveOptions1 = new PptxOptions();
                    saveOptions1.Conformance = Conformance.Ecma376_2006;
                    SlidesAsposeSingleThreadSaver.Save(originalFilePath, ConvertedFilePath, SaveFormat.Pptx, saveOptions1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Search for 'Strict' within zip.
        /// If there is the word 'conformance="strict"' next to the open ended element (child element will come with basic xml declaration), the file is definitely strict.
        /// </summary>
        /// <returns>Returns true if the document conforms to ISO strict Open XML File format or false, if the document is of Ecma 376 transitional type.</returns>
        private bool isDocumentInStrictFormat()
        {
            // The folder is created before the extension check, so the finalizer has something to
            // delete even when detection returns early.
            fileSystem.Directory.CreateDirectory(tempFolderPath);
            if (fileExtension != ".xlsx" && fileExtension != ".pptx" && fileExtension != ".docx")
                return false;
            // A package that cannot be extracted is treated as not strict.
            if (!ZipIOHelper.ExtractFile(originalFilePath, tempFolderPath))
                return false;

            bool result;

            string documentContent;
            switch (fileExtension)
            {
                case ".docx":
                    documentContent = IO.Path.Combine(tempFolderPath, "word", "document.xml");
                    result = isTheGivenXmlFileStrict(documentContent, "document");
                    break;
                case ".xlsx":
                    documentContent = IO.Path.Combine(tempFolderPath, "xl", "workbook.xml");
                    result = isTheGivenXmlFileStrict(documentContent, "workbook");
                    break;
                case ".pptx":
                    documentContent = IO.Path.Combine(tempFolderPath, "ppt", "presentation.xml");
                    result = isTheGivenXmlFileStrict(documentContent, "presentation");
                    break;
                default:
                    result = false;
                    break;
            }
            IOHelper.DeleteDirectoryRetry(tempFolderPath, true);
            fileSystem.Directory.CreateDirectory(tempFolderPath);
            return result;
        }

        /// <summary>
        /// Checks only the first element with the given local name. A strict conformance value on
        /// any of its attributes means strict, and any other value means transitional. A missing
        /// part or a missing element also means not strict. DTDs are ignored and no resolver is
        /// set, so external entities are not fetched.
        /// </summary>
        private bool isTheGivenXmlFileStrict(string xmlFilePath, string elementName)
        {
            if (!fileSystem.File.Exists(xmlFilePath))
                return false;

            using (IO.Abstractions.FileSystemStream stream = fileSystem.File.OpenRead(xmlFilePath))
            using (XmlReader xmlReader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })
            {
                while (!xmlReader.EOF)
                {
                    // Read is called before the node is inspected, so the node read at the end of
                    // the document is still tested once before EOF stops the loop.
                    xmlReader.Read();
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == elementName)
                    {
                        for (int i = 0; i < xmlReader.AttributeCount; i++)
                        {
                            xmlReader.MoveToAttribute(i);
                            if (xmlReader.LocalName == "conformance" && xmlReader.Value == "strict")
                                return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Check if it is strict bilingual document (saving info is obtained from IsStrict.xml).
        /// It is not likely to happen but not completely impossible that strict document will
        /// be saved as normal office file, but with the same name as strict document (rentazo_trans is supposed to be the folder where all configuration files are residing)
        /// bilingual document think that it is strict document. In order to prevent, there is this field and our converters enable this option,
        /// only this option is set.
        /// </summary>
        /// <param name="rentazo_transFolderName">Confguration files full print</param>
        /// <returns>If the saved document was in strict format</returns>
        public static bool CheckIfItDocumentWasStrict(string rentazo_transFolderName)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            string isStrictFilePath = IO.Path.Combine(rentazo_transFolderName, IsStrictFileName);
            if (!fileSystem.File.Exists(isStrictFilePath))
                return false;

            using (IO.Stream stream = fileSystem.File.OpenRead(isStrictFilePath))
            using (XmlReader xmlReader = XmlReader.Create(stream))
            {
                // This first Read moves onto the first node. The loop then tests every node before
                // it advances.
                xmlReader.Read();
                while (!xmlReader.EOF)
                {
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "StrictFormatInformation")
                    {
                        if (xmlReader.MoveToAttribute("IsInStrictFormat") && xmlReader.Value == "True")
                        {
                            return true;
                        }
                    }
                    xmlReader.Read();
                }
            }
            return false;
        }


        /// <summary>
        /// Compresses a temporary folder to a temporary file name.
        /// Temp folder contains converted file, configuration files should be resided at the same folder.
        /// Use this method for converted files only!
        /// </summary>
        /// <param name="tempFolderName">Temporary processing folder</param>
        /// <param name="targetPath">Final target path. Used to obtain the file extension to correctly determine the temporary file name.</param>
        /// <returns>The temporary file path, that contains the compressed folder.</returns>
        public static string CompressTempFolderToATempFileName(string tempFolderName, string targetPath)
        {
            string fileExt = IO.Path.GetExtension(targetPath);
            string tempFileName = TempPathHelper.GetTempFileNameC(fileExt);
            ZipIOHelper.CompressDirectory(tempFolderName, tempFileName);
            return tempFileName;
        }

        /// <summary>
        /// This method converts and saves the temporary path to a target path according to its extension.
        /// Since a converted (exported) document can be strict document, we need to save it as strict.
        /// </summary>
        /// <param name="tempFilePath">The converted file path</param>
        /// <param name="targetPath">Final target path, used to get the file extension to determine the strict conversion type.</param>
        public static void ConvertAndSaveDocumentAsStrict(string tempFilePath,
            string targetPath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            string fileExtension = (IO.Path.GetExtension(targetPath) ?? string.Empty).ToLowerInvariant();
            try
            {
                saveDocumentAsStrict(tempFilePath, targetPath, fileExtension, fileSystem);
            }
            finally
            {
                if (fileSystem.File.Exists(tempFilePath))
                    fileSystem.File.Delete(tempFilePath);
            }
        }

		private static void saveDocumentAsStrict(string docPath,
            string targetPath, 
            string fileExtension, 
            IFileSystem fileSystem)
        {
            switch (fileExtension)
            {
                case ".docx":
                    OoxmlSaveOptions saveOptions = new OoxmlSaveOptions();
                    saveOptions.Compliance = OoxmlCompliance.Iso29500_2008_Strict;
                    WordAsposeSingleThreadSaver.Save(docPath, targetPath, saveOptions);
                    break;
                case ".xlsx":
                    CellsAsposeSingleThreadSaver.Save(docPath, targetPath, null, true);
                    break;
                case ".pptx":
                    PptxOptions saveOptions1 = new PptxOptions();
                    saveOptions1.Conformance = Conformance.Iso29500_2008_Strict;
                    SlidesAsposeSingleThreadSaver.Save(docPath, targetPath, SaveFormat.Pptx, saveOptions1);
                    break;
                default:
                    fileSystem.File.Copy(docPath, targetPath);
                    break;
            }
        }
    }
}
