/*
 * Detects whether a .docx, .xlsx or .pptx package declares strict conformance, and converts
 * between strict and ECMA-376 (2006) form through the single-thread Aspose savers. The constructor
 * unzips the file into a per-instance temp folder and reads the conformance attribute on the main
 * part's root element. It then empties the folder again so it can take the converted copy.
 * ConvertAndSaveDocumentInEcmaFormat writes that copy to ConvertedFilePath, and Save records the
 * strict status in IsStrict.xml. Later, CheckIfItDocumentWasStrict reads that marker back, and
 * ConvertAndSaveDocumentAsStrict turns a temp file into strict output and deletes the temp file.
 */
using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    using RentaZo.Utils.Zip;
    using System.IO;
    using System.Xml;

    using Aspose.Slides.Export;
    using Aspose.Words.Saving;

    public class StrictFormatHelper
    {
        /// <summary>
        /// Source of both the extension that picks the format and the file name reused for
        /// ConvertedFilePath.
        /// </summary>
        private string originalFilePath;
        private const string IsStrictFileName = "IsStrict.xml";

        /// <summary>
        /// Set once by the constructor; every conversion and the marker file depend on it.
        /// </summary>
        public bool IsInStrictFormat { get; private set; }

        /// <summary>
        /// Same file name placed in this instance's temp folder, e.g. "C:\in\a.docx" gives
        /// "&lt;temp&gt;\a.docx"; only ConvertAndSaveDocumentInEcmaFormat writes a file here.
        /// </summary>
        public string ConvertedFilePath
        {
            get
            {
                return Path.Combine(this.tempFolderPath, this.originalFileName);
            }
        }

        /// <summary>
        /// Lower-cased so ".DOCX" matches; a path without an extension yields an empty string,
        /// which matches no format case.
        /// </summary>
        private string fileExtension
        {
            get
            {
                return (Path.GetExtension(this.originalFilePath) ?? string.Empty).ToLowerInvariant();
            }
        }

        private string originalFileName
        {
            get
            {
                return Path.GetFileName(this.originalFilePath);
            }
        }

        /// <summary>
        /// Obtained when the object is created; it first holds the extracted package and then the
        /// converted copy.
        /// </summary>
        private string tempFolderPath = Bridarix.Utils.TempPathHelper.GetTempFolder();

        public StrictFormatHelper(string filePath)
        {
            this.originalFilePath = filePath;
            this.IsInStrictFormat = this.isDocumentInStrictFormat();
        }

        /// <summary>
        /// The finalizer removes the temp folder, so the file at ConvertedFilePath lasts only while
        /// this helper stays reachable; callers needing it longer must copy it first.
        /// </summary>
        ~StrictFormatHelper()
        {
            if (Directory.Exists(this.tempFolderPath))
            {
                Bridarix.Utils.IOHelper.DeleteDirectoryRetry(this.tempFolderPath, true);
            }
        }

        public void Save(string skeletonStorageFolder)
        {
            // No marker is written for non-strict documents; CheckIfItDocumentWasStrict treats a
            // missing file as not strict.
            if (!this.IsInStrictFormat)
            {
                return;
            }
            using (XmlWriter xmlWriter = XmlWriter.Create(Path.Combine(skeletonStorageFolder, IsStrictFileName)))
            {
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("StrictFormatInformation");
                // bool.ToString gives "True", which is exactly what CheckIfItDocumentWasStrict
                // compares against.
                xmlWriter.WriteAttributeString("IsInStrictFormat", this.IsInStrictFormat.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
        }

        public void ConvertAndSaveDocumentInEcmaFormat()
        {
            if (this.IsInStrictFormat == false)
            {
                return;
            }

            // Extensions are compared in lower case, so ".DOCX" is detected and converted as well.
            switch (this.fileExtension)
            {
                case ".docx":
                    var saveOptionsDocx = new OoxmlSaveOptions();
                    // Word output is saved with ECMA-376 2006 compliance instead of strict.
                    saveOptionsDocx.Compliance = OoxmlCompliance.Ecma376_2006;
                    WordAsposeSingleThreadSaver.Save(this.originalFilePath, this.ConvertedFilePath, saveOptionsDocx);
                    break;
                case ".xlsx":
                    // The final flag is false here and true in saveDocumentAsStrict, the two
                    // directions of the same call.
                    CellsAsposeSingleThreadSaver.Save(this.originalFilePath, this.ConvertedFilePath, null, false);
                    break;
                case ".pptx":
                    var saveOptionsPptx = new PptxOptions();
                    saveOptionsPptx.Conformance = Conformance.Ecma376_2006;
                    SlidesAsposeSingleThreadSaver.Save(this.originalFilePath, this.ConvertedFilePath, SaveFormat.Pptx, saveOptionsPptx);
                    break;
            }
        }

        private bool isDocumentInStrictFormat()
        {
            // The folder is created before the extension check, so it exists even when the format
            // is unsupported and nothing is extracted.
            System.IO.Directory.CreateDirectory(this.tempFolderPath);
            if ((this.fileExtension != ".xlsx") && (this.fileExtension != ".pptx") && (this.fileExtension != ".docx"))
            {
                return false;
            }

            // A package that cannot be extracted is reported as not strict rather than throwing.
            if (ZipIOHelper.ExtractFile(this.originalFilePath, tempFolderPath) == false)
            {
                return false;
            }

            bool retVal;
            switch (this.fileExtension)
            {
                case ".docx":
                    // Each format keeps its conformance attribute on the root of its main part:
                    // word/document.xml, xl/workbook.xml or ppt/presentation.xml.
                    string documentXmlPath = Path.Combine(this.tempFolderPath, "word", "document.xml");
                    retVal = isTheGivenXmlFileStrict(documentXmlPath, "document");
                    break;
                case ".xlsx":
                    string workbookXmlPath = Path.Combine(this.tempFolderPath, "xl", "workbook.xml");
                    retVal = isTheGivenXmlFileStrict(workbookXmlPath, "workbook");
                    break;
                case ".pptx":
                    string presentationXmlPath = Path.Combine(this.tempFolderPath, "ppt", "presentation.xml");
                    retVal = isTheGivenXmlFileStrict(presentationXmlPath, "presentation");
                    break;
                default:
                    retVal = false;
                    break;
            }

            // Extracted parts are removed and the folder is recreated empty, ready to receive the
            // converted copy.
            Bridarix.Utils.IOHelper.DeleteDirectoryRetry(this.tempFolderPath, true);
            System.IO.Directory.CreateDirectory(this.tempFolderPath);
            return retVal;
        }

        /// <summary>
        /// Scans to the first element whose local name matches, ignoring any prefix, and returns
        /// true only if one of its attributes named conformance equals exactly "strict". For
        /// example, &lt;w:document w:conformance="strict"&gt; gives true, while a missing file, a
        /// missing attribute or "transitional" gives false.
        /// </summary>
        private bool isTheGivenXmlFileStrict(string xmlFilePath, string elementName)
        {
            if (File.Exists(xmlFilePath) == false)
            {
                return false;
            }

            using (XmlTextReader reader = new XmlTextReader(xmlFilePath))
            {
                // With no resolver, external resources referenced by the XML are not fetched while
                // reading.
                reader.XmlResolver = null;
                while (reader.EOF == false)
                {
                    reader.Read();
                    // we search for the given element name, on the related element, conformance attribute can be found with the value "strict" or "transitional".
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == elementName))
                    {
                        for (int i = 0; i < reader.AttributeCount; i++)
                        {
                            reader.MoveToAttribute(i);
                            if (reader.LocalName == "conformance" && reader.Value == "strict")
                            {
                                return true;
                            }
                        }

                        // Only the first matching element decides; later elements with the same
                        // name are never examined.
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the document was recorded as being in strict format during import.
        /// </summary>
        /// <param name="rentazo_transFolderName"></param>
        public static bool CheckIfItDocumentWasStrict(string rentazo_transFolderName)
        {
            // Looks for the marker file that Save writes into the skeleton storage folder.
            string filePath = Path.Combine(rentazo_transFolderName, IsStrictFileName);
            if (System.IO.File.Exists(filePath) == false)
            {
                return false;
            }
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                reader.Read();
                while (reader.EOF == false)
                {
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "StrictFormatInformation"))
                    {
                        if (reader.MoveToAttribute("IsInStrictFormat"))
                        {
                            // Only the exact text "True" counts, so any other value or a missing
                            // attribute falls through to false.
                            if (reader.Value == true.ToString())
                            {
                                return true;
                            }
                        }
                    }
                    reader.Read();
                }
            }
            return false;
        }

        /// <summary>
        /// The temp file keeps the target's extension, e.g. a target of "out.xlsx" gives a temp
        /// name ending in ".xlsx", so the archive can be handed on as that file type, for instance
        /// to ConvertAndSaveDocumentAsStrict.
        /// </summary>
        public static string CompressTempFolderToATempFileName(string tempFolderName, string targetPath)
        {
            string extension = Path.GetExtension(targetPath);
            string tempFile = Bridarix.Utils.TempPathHelper.GetTempFileNameC(extension);
            ZipIOHelper.CompressDirectory(tempFolderName, tempFile);
            return tempFile;
        }

        public static void ConvertAndSaveDocumentAsStrict(string tempFilePath, string targetPath)
        {
            // The target's extension, lower-cased, selects the saver; the temp input's own
            // extension is not consulted.
            string extension = (Path.GetExtension(targetPath) ?? string.Empty).ToLowerInvariant();
            try
            {
                saveDocumentAsStrict(tempFilePath, targetPath, extension);
            }
            finally
            {
                // The temp input is deleted whether or not the save succeeds.
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
            }
        }

        private static void saveDocumentAsStrict(string docPath, string targetPath, string fileExtension)
        {
            switch (fileExtension)
            {
                case ".docx":
                    OoxmlSaveOptions saveOptionsDocx = new OoxmlSaveOptions();
                    // Word output is saved with ISO 29500:2008 strict compliance.
                    saveOptionsDocx.Compliance = OoxmlCompliance.Iso29500_2008_Strict;
                    WordAsposeSingleThreadSaver.Save(docPath, targetPath, saveOptionsDocx);
                    break;
                case ".xlsx":
                    CellsAsposeSingleThreadSaver.Save(docPath, targetPath, null, true);
                    break;
                case ".pptx":
                    PptxOptions saveOptionsPptx = new PptxOptions();
                    saveOptionsPptx.Conformance = Conformance.Iso29500_2008_Strict;
                    SlidesAsposeSingleThreadSaver.Save(docPath, targetPath, SaveFormat.Pptx, saveOptionsPptx);
                    break;
                default:
                    // Other extensions are copied unchanged; File.Copy without overwrite throws if
                    // the target already exists.
                    File.Copy(docPath, targetPath);
                    break;
            }
        }
    }
}
