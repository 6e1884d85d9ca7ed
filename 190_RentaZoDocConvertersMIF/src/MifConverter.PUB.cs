/*
 * Imports a MIF document by reading its first tag to pick a version, then passing it through a
 * chain of stream transforms on temporary files until an XML file remains, which an embedded
 * XMLConverter segments using a filter configuration loaded from an embedded resource. Export runs
 * the reverse chain: the XMLConverter writes translated XML, and the MED record saved during
 * import supplies the font catalogs and MED text that MIFCreator needs to rebuild the MIF file.
 * The instance keeps the configuration, the XML path and the working directory and file name
 * shared by both directions. OpenDocument must run before the character and tag calls, and
 * ImportFinished saves StructureCatalog.bin, which export reloads when the configuration's catalog
 * is empty.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.MIF
{
    ///<summary>
    ///Converts MIF (Maker Interchange Format) files into different versions, and back.
    ///</summary>
    public class MifConverter : CharacterBasedConverterBase
    {
        /// <summary>
        /// Result of GetFileVersion; NotSupported and Book are outcomes rather than versions, and
        /// OpenDocument handles each of them separately. Framemaker7_5 has the same underlying
        /// value as v7, so the two compare equal.
        /// </summary>
        public enum MifVersion
        {
            /// <summary>
            /// The numeric order of these members does not follow version order (v11 comes after
            /// Book), so ordering comparisons on this enum would not rank versions.
            /// </summary>
            v7, v8, v9, v10, NotSupported, Book, v11, v12, v2015,
            // The name TagModifier tests for MIF 7 (FrameRoman "\x" codes).
            Framemaker7_5 = v7
        }

        /// <summary>
        /// Returned unchanged by ExtensionDescriptionRaw.
        /// </summary>
        public const string ExtensionDescriptionConst = "MIF Files (*.mif)";
        /// <summary>
        /// The Configuration setter can make this null when given another configuration type, which
        /// is why ExportDocument checks it before use.
        /// </summary>
        private MifConverterConfiguration config = new MifConverterConfiguration();
        /// <summary>
        /// Set by OpenDocument and used only by CleanupAfterException to name the .med file it
        /// deletes.
        /// </summary>
        string origFilePath;
        /// <summary>
        /// Full path of the intermediate XML that ConvertMif writes and the XML converter then
        /// opens.
        /// </summary>
        string translatedXml;
        /// <summary>
        /// Created once in the constructor; segment reading, tag filling and part replacement are
        /// all delegated to it.
        /// </summary>
        XMLConverter xmlConverter;

        public override string ExtensionDescriptionRaw
        {
            get
            {
                return ExtensionDescriptionConst;
            }
        }

        public MifConverter()
            : base()
        {
            xmlConverter = new XMLConverter();
        }

        /// <summary>
        /// Reads characters up to the first '&gt;' (excluded) or end of file and matches version
        /// prefixes after removing "&lt;MIFFile" and trimming. For example "&lt;MIFFile 2015&gt;"
        /// gives "2015" and v2015, while "&lt;MIFFile 13.0&gt;" leaves "13.0" in vernum and returns
        /// NotSupported. An empty file, or any first tag other than &lt;Book or &lt;MIFFile,
        /// returns NotSupported with vernum unchanged.
        /// </summary>
        MifVersion GetFileVersion(string filename, ref string vernum)
        {
            StreamReader sr = new StreamReader(FileSystem.File.OpenRead(filename));
            int curRead = sr.Read();
            string firstTag = "";
            while (curRead != -1 && (char)curRead != '>')
            {
                firstTag += ((char)curRead).ToString();
                curRead = sr.Read();
            }
            sr.Close();
            if (firstTag.IndexOf("<Book") == 0)
                return MifVersion.Book;
            if (firstTag.IndexOf("<MIFFile") != 0)
                return MifVersion.NotSupported;
            firstTag = firstTag.Replace("<MIFFile", "");
            firstTag = firstTag.Trim();
            // Matching is by prefix, so "7.00" and "7.0" both give v7.
            if (firstTag.IndexOf("7.0") == 0)
                return MifVersion.v7;
            if (firstTag.IndexOf("8.0") == 0)
                return MifVersion.v8;
            if (firstTag.IndexOf("9.0") == 0)
                return MifVersion.v9;
            if (firstTag.IndexOf("10.0") == 0)
                return MifVersion.v10;
            if (firstTag.IndexOf("11.0") == 0)
                return MifVersion.v11;
            if (firstTag.IndexOf("12.0") == 0)
                return MifVersion.v12;
            if (firstTag.IndexOf("2015") == 0)
                return MifVersion.v2015;
            else
            {
                vernum = firstTag;
                return MifVersion.NotSupported;
            }
        }

        /// <summary>
        /// see overall description at the base method
        /// </summary>
        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            try
            {
                string vernum = "";
                MifVersion fileVersion = GetFileVersion(filePath, ref vernum);
                // Import continues after the NotSupported and v7 messages; only a book file stops
                // it, by throwing. Other versions take no case here.
                switch (fileVersion)
                {
                    case MifVersion.NotSupported:
                        string message = RentaZoResourceManager.Instance.GetString("MifConverter.NotSupportedVersion");
                        // Placeholder {0} receives vernum, which stays empty when the first tag
                        // was not <MIFFile.
                        message = string.Format(message, vernum, "7.00, 8.00, 9.00, 10.0, 11.0, 12.0");
                        AddMessageToProgressDlg(message, false);
                        break;
                    case MifVersion.v7:
                        message = RentaZoResourceManager.Instance.GetString("MifConverter.WePreferV8");
                        AddMessageToProgressDlg(message, true);
                        break;
                    case MifVersion.Book:
                        message = RentaZoResourceManager.Instance.GetString("MifConverter.BooksAreNotImportable");
                        throw new Exception(message);
                }
                Progress = 0;
                MaxProgress = 0;

                origFilePath = filePath;

                // The directory must exist before ConvertMif writes the XML and .med files into
                // it.
                if (!FileSystem.DirectoryInfo.New(base.workingDirectory).Exists)
                {
                    FileSystem.DirectoryInfo.New(base.workingDirectory).Create();
                }
                // With working file name "doc" this gives "doc.xml" in the working directory, and
                // ConvertMif derives "doc.med" from the same name, which is the file
                // ExportDocument later reads.
                translatedXml = base.workingDirectory + Path.DirectorySeparatorChar.ToString()
                    + workingFileName + ".xml";
                ConvertMif(filePath, translatedXml, fileVersion);

                xmlConverter.WorkingDirectory = base.workingDirectory;
                xmlConverter.WorkingFileName = base.workingFileName;
                xmlConverter.FileType = XmlType.mif;

                xmlConverter.SetProgressListener(base.ProgressListener);
                // The filter configuration is reloaded from the embedded resource on every open
                // and copied into config, and output is set to the UTF-16 code page of
                // Encoding.Unicode.
                XmlFilterConfiguration_v2 xmlClientConfig = new XmlFilterConfiguration_v2();
                using (Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.MIF.xmlfilterconfig.xml"))
                {
                    xmlClientConfig.LoadDataContent(resStream);
                }
                this.config.CopyData(xmlClientConfig);
                this.config.OutputEncodingKey = Encoding.Unicode.CodePage;

                // Each of the three page kinds is excluded from translation when its import option
                // is off, and is kept as a block tag rather than inline.
                XmlTag_v2 tag = this.config.GetTag("BodyPage");
                tag.NonTranslated = !this.config.ImportBody;
                tag.Inline = false;

                tag = this.config.GetTag("ReferencePage");
                tag.NonTranslated = !this.config.ImportReference;
                tag.Inline = false;

                tag = this.config.GetTag("MasterPage");
                tag.NonTranslated = !this.config.ImportMaster;
                tag.Inline = false;

                // Index marker text is offered for translation only when ImportIndexMarkers is
                // set.
                tag = this.config.GetTag("Marker");
                var attr = tag.GetAttribute("IText");
                attr.Translatable = this.config.ImportIndexMarkers ? AttributeTranslatabilityType.yes : AttributeTranslatabilityType.no;

                // The configuration must be assigned before the inner OpenDocument parses the XML.
                xmlConverter.Configuration = this.config;
                xmlConverter.OpenDocument(translatedXml, importTask);

                // The progress range is known only after the inner converter has opened the XML.
                base.MaxProgress = xmlConverter.MaxProgress;

                ProgressN = 0;
            }
            catch (CorruptedMifException)
            {
                // Only CorruptedMifException is turned into a localized message; every other
                // exception, including the book-file one, propagates unchanged.
                throw new Exception(RentaZoResourceManager.Instance.GetString("MifConverter.CorruptedFile"));
            }
        }

        /// <summary>
        /// see overall description at the base method
        /// </summary>
        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status,
                                            string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
        {
            // Repeats the inner converter setup from OpenDocument so export works with this
            // instance's own configuration, though it still needs the .med file left by an earlier
            // import.
            xmlConverter.WorkingDirectory = base.workingDirectory;
            xmlConverter.WorkingFileName = base.workingFileName;
            xmlConverter.FileType = XmlType.mif;

            xmlConverter.SetProgressListener(base.ProgressListener);
            XmlFilterConfiguration_v2 xmlClientConfig = new XmlFilterConfiguration_v2();
            using (Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.MIF.xmlfilterconfig.xml"))
            {
                xmlClientConfig.LoadDataContent(resStream);
            }

            // config is null here when Configuration was assigned something other than a
            // MifConverterConfiguration.
            if (this.config == null)
            {
                this.config = new MifConverterConfiguration();
            }

            this.config.CopyData(xmlClientConfig);
            this.config.OutputEncodingKey = Encoding.Unicode.CodePage;

            xmlConverter.Configuration = this.config;

            string medPath;
            // Three scoped temporary paths are reused in turn as inputs and outputs of the reverse
            // pipeline below.
            using (TempPathHelper.GetTempFileForScope(out medPath))
            {
                string tempFile;
                using (TempPathHelper.GetTempFileForScope(out tempFile))
                {
                    string secondTempFile;
                    using (TempPathHelper.GetTempFileForScope(out secondTempFile))
                    {
                        // The inner converter writes the translated XML into secondTempFile, which
                        // feeds every later step.
                        xmlConverter.ExportDocument(segmentedText, status, secondTempFile, documentExportInfo, rows);

                        // Reads back the MED record that ConvertMif serialized during import,
                        // providing the two font catalogs and the original MED text.
                        MED med = (MED)SerializationHelper.DeserializeBinary(typeof(MED), base.workingDirectory + Path.DirectorySeparatorChar.ToString()
                            + workingFileName + ".med");
                        FormatCatalog fontCatalog = med.FontCatalog;
                        FormatCatalog pgfFontCatalog = med.PgfFontCatalog;

                        // An empty catalog is refilled from StructureCatalog.bin, the file
                        // ImportFinished writes.
                        if (this.config.StructureCatalog.Count == 0)
                        {
                            this.config.UpdateStructureCatalog(Path.Combine(this.workingDirectory, "StructureCatalog.bin"));
                        }

                        // Only the path is passed, so this step rewrites secondTempFile in place.
                        StructPrefixRemover.RemoveStructPrefix(secondTempFile);

                        // Each transform does its work in its constructor. The data flows
                        // secondTempFile to medPath (TagReverser), medPath to tempFile
                        // (DePaginator), then tempFile to medPath (DeLinearizer). tempFile can be
                        // overwritten with the MED text only after DeLinearizer has consumed it.
                        using (StreamReader sr = new StreamReader(FileSystem.File.OpenRead(secondTempFile)))
                            using (StreamWriter sw = new StreamWriter(FileSystem.File.Create(medPath)))
                                new TagReverser(sr, sw, fontCatalog, pgfFontCatalog, config.StructureCatalog);
                        using (StreamReader sr = new StreamReader(FileSystem.File.OpenRead(medPath)))
                            using (StreamWriter sw = new StreamWriter(FileSystem.File.Create(tempFile)))
                                new DePaginator(sr, sw);
                        using (StreamReader sr = new StreamReader(FileSystem.File.OpenRead(tempFile)))
                            using (StreamWriter sw = new StreamWriter(FileSystem.File.Create(medPath)))
                                new DeLinearizer(sr, sw);

                        using (StreamWriter sw = new StreamWriter(FileSystem.File.Create(tempFile)))
                            sw.Write(med.Med);

                        // MIFCreator combines the reversed content in medPath with the MED text in
                        // tempFile to write the target file.
                        using (StreamReader medSr = new StreamReader(FileSystem.File.OpenRead(medPath)))
                            using (StreamReader tempSr = new StreamReader(FileSystem.File.OpenRead(tempFile)))
                                new MIFCreator(medSr, tempSr, targetPath);

                    }
                }
            }
        }

        /// <summary>
        /// see overall description at the base method
        /// </summary>
        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            // Delegates to the inner converter, which holds the parsed document.
            return xmlConverter.FillTag(tagToBeFilled);
        }

        /// <summary>
        /// see overall description at the base method
        /// </summary>
        public override char GetNextChar()
        {
            // Progress is copied before reading, so it reflects the position reached by the
            // previous character.
            ProgressN = xmlConverter.ProgressN;
            return xmlConverter.GetNextChar();
        }

        /// <summary>
        /// see overall description at the base method
        /// </summary>
        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is MifConverterConfiguration;
        }

        /// <summary>
        /// see overall description at the base method
        /// </summary>
        public override void ImportFinished()
        {
            // The inner converter finishes first, then the structure catalog is saved for export,
            // then the intermediate XML is deleted. A failed delete is ignored and leaves the file
            // behind, and the .med file is kept for export.
            xmlConverter.ImportFinished();
            SerializationHelper.SerializeBinary(this.config.StructureCatalog, Path.Combine(this.workingDirectory, "StructureCatalog.bin"));
            try
            {
                IOHelper.DeleteFileRetry(base.workingDirectory + Path.DirectorySeparatorChar.ToString()
                    + workingFileName + ".xml");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///  see overall description at the base method
        /// </summary>
        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            // Delegates to the inner converter, which tracks the current segment.
            return xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }

        /// <summary>
        /// converts a MIF file into an XML file
        /// </summary>
        /// <param name="origFileName">The source MIF file</param>
        /// <param name="destFileName">The output XML file</param>
        /// <param name="ver">The version of the source MIF file</param>
        void ConvertMif(string origFileName, string destFileName, MifVersion ver)
        {
            // Pipeline: MEDCreator splits the source into tempFile1 and the MED text, which is
            // written to tempFile. Linearizer turns tempFile1 into medPath, Paginator combines
            // medPath with the MED text into tempFile1, and TagModifier turns tempFile1 into
            // medPath. TextRectIDReplacer then writes the final XML, with a font catalog built
            // from the MED output and another from the linearized output.
            string origFile = origFileName;
            string medPath;
            using (TempPathHelper.GetTempFileForScope(out medPath))
            {
                string tempFile;
                using (TempPathHelper.GetTempFileForScope(out tempFile))
                {
                    string tempFile1;
                    using (TempPathHelper.GetTempFileForScope(out tempFile1))
                    {
                        // This instance is replaced by MEDCreator's out parameter.
                        StringBuilder medOut = new StringBuilder();
                        using (FileSystemStream fileStream = FileSystem.File.Create(tempFile1))
                            using (StreamWriter sw = new StreamWriter(fileStream))
                                new MEDCreator(origFileName, sw, out medOut);

                        using (FileSystemStream xx = FileSystem.File.Create(tempFile))
                            using (StreamWriter swx = new StreamWriter(xx))
                                swx.Write(medOut.ToString());

                        FormatCatalog fontCatalogM = new FormatCatalog();
                        using (FileSystemStream fontInputFile = FileSystem.File.OpenRead(tempFile))
                            using (StreamReader sr = new StreamReader(fontInputFile))
                                fontCatalogM.fillFormatCatalogFromMed(sr);

                        using (StreamReader linSr = new StreamReader(FileSystem.File.OpenRead(tempFile1)))
                            using (FileSystemStream fs = FileSystem.File.Create(medPath))
                                using (StreamWriter sw = new StreamWriter(fs))
                                    new Linearizer(linSr, sw);

                        FormatCatalog fontCatalogX = new FormatCatalog();
                        using (FileSystemStream fgh = FileSystem.File.OpenRead(medPath))
                            using (StreamReader sr = new StreamReader(fgh))
                                fontCatalogX.fillFormatCatalogFromXml(sr);

                        List<string> warningMessages;
                        // The outer using closes and flushes swx before TagModifier reopens
                        // tempFile1; without it TagModifier could read incomplete output.
                        using (StreamWriter swx = new StreamWriter(FileSystem.File.Create(tempFile1)))
                        {
                            using (FileSystemStream fillStream = FileSystem.File.OpenRead(medPath))
                                using (StreamReader sr = new StreamReader(fillStream))
                                    using (FileSystemStream org = FileSystem.File.OpenRead(tempFile))
                                        using (StreamReader medIn = new StreamReader(org))
                                            new Paginator(sr, swx, medIn, this.progressListener);
                        }

                        // TagModifier adds to this list, and each entry is shown as a progress
                        // message once it has run.
                        warningMessages = new List<string>();
                        using (FileSystemStream curStrem = FileSystem.File.Create(medPath))
                            using (StreamWriter sw = new StreamWriter(curStrem))
                                using (FileSystemStream tempt = FileSystem.File.OpenRead(tempFile1))
                                    using (StreamReader sr = new StreamReader(tempt))
                                        new TagModifier(sr, sw, fontCatalogM, fontCatalogX, config.BreakBeforeHardReturn, ver,
                                                        this.config.ForcedHyphenImportOption, config.StructureCatalog, warningMessages);

                        foreach (string warningMessage in warningMessages)
                        {
                            AddMessageToProgressDlg(warningMessage, true);
                        }

                        using (FileSystemStream fs = FileSystem.File.OpenRead(medPath))
                            using (StreamReader sr = new StreamReader(fs))
                                using (FileSystemStream fileStream = FileSystem.File.Create(destFileName))
                                    new TextRectIDReplacer(sr, fileStream);
                        // Saves the MED text and both catalogs so that export can rebuild the MIF
                        // without the source file.
                        MED med = new MED(medOut.ToString(), fontCatalogM, fontCatalogX);
                        // The name comes from destFileName, so "doc.xml" yields "doc.med" in the
                        // working directory.
                        SerializationHelper.SerializeBinary(med, base.workingDirectory + Path.DirectorySeparatorChar.ToString()
                            + Path.GetFileNameWithoutExtension(destFileName) + ".med");
                    }
                }
            }
        }
        public override string ToString()
        {
            return "MIF Converter";
        }

        /// <summary>
        /// The configuration of type MifConverterConfiguration which defines a variety of settings for the MIF converter.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return this.config;
            }
            set
            {
                // The "as" cast stores null for any other configuration type instead of throwing.
                this.config = (value as MifConverterConfiguration);
            }
        }

        /// <summary>
        /// Returns the default configuration for this converter
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            // Each call returns a new configuration with default settings.
            return new MifConverterConfiguration();
        }

        /// <summary>
        /// Lets the inner converter clean up, then deletes the .med file named after the source
        /// file and the intermediate XML. A failure deleting the XML is ignored, while a failure
        /// deleting the .med file propagates.
        /// </summary>
        public override void CleanupAfterException()
        {
            if (xmlConverter != null)
            {
                xmlConverter.CleanupAfterException();
            }

            // If OpenDocument never set origFilePath, GetFileNameWithoutExtension returns null and
            // the path becomes just ".med" in the working directory.
            var fileInfo = FileSystem.FileInfo.New(this.workingDirectory + Path.DirectorySeparatorChar.ToString()
                + Path.GetFileNameWithoutExtension(origFilePath) + ".med");
            if (fileInfo.Exists)
            {
                IOHelper.DeleteFileRetry(fileInfo.FullName);
            }
            try
            {
                IOHelper.DeleteFileRetry(base.workingDirectory + Path.DirectorySeparatorChar.ToString() + workingFileName + ".xml");
            }
            catch (Exception)
            {
            }
        }
    }
}
