using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.IDML
{
    /// <summary>
    /// The IDML (InDesign Markup Language) filter, written from its callers (120 and 177 name it; its configuration, its
    /// settings UI and the package steps of IdmlInformationContainer): the import unpacks the package into the working
    /// folder, reads it (IdmlInformationContainer, the master pages and layers as the settings say), writes the
    /// paragraphs to import as XML that the XML filter imports, and saves the container; the export has the XML filter
    /// write the translated paragraphs, puts them back into a copy of the unpacked package and packs it.
    /// </summary>
    public class IdmlConverter : CharacterBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "InDesign Markup Language Files (*.idml)";
        private const string XmlFilterConfigResource = "RentaZo.DocConverters.IDML.xmlfilterconfig.xml";
        // Under the unpacked package: the container's clean-up after the export removes this folder.
        private const string ImportableXml = "XmlImport/importable.xml";
        private const string TranslatedXml = "XmlImport/translated.xml";

        private IdmlConverterConfiguration config = new IdmlConverterConfiguration();
        private readonly XMLConverter xmlConverter = new XMLConverter();

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        private string ExtractedDirectory => Path.Combine(this.workingDirectory, this.workingFileName + "_idml");

        private string ContainerPath => Path.Combine(this.workingDirectory, this.workingFileName + ".idmlinfo");

        // The hidden texts and story files the export needs (InfoNeededForExport keeps them in a folder of its own).
        private string ExportInfoDirectory => Path.Combine(this.workingDirectory, this.workingFileName + "_idmlexport");

        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            Progress = 0;
            MaxProgress = 0;
            if (FileSystem.Directory.Exists(this.ExtractedDirectory))
                IOHelper.DeleteDirectoryRetry(this.ExtractedDirectory, true);
            FileSystem.Directory.CreateDirectory(this.ExtractedDirectory);
            FileSystem.Directory.CreateDirectory(this.ExportInfoDirectory);
            if (!IdmlCommon.ExtractFile(filePath, this.ExtractedDirectory))
                throw new IOException("The file cannot be opened: " + filePath);

            // The lists of invisible master pages and layers kept in step with the document, their visibility as the
            // settings say; the configuration is not to be changed after the import.
            this.config.SourceFileName = filePath;
            this.config.ResetInformationContainer(this.ExtractedDirectory, null);
            this.config.finalizeVisibilities();
            this.config.Used = true;
            IdmlInformationContainer container = this.config.InformationContainter;
            container.DeterminePageItemVisibilities(this.config.ImportInvisibleObjectsOnImportedPages);
            container.NormalizeTrackChanges();
            var infoNeededForExport = new InfoNeededForExport();
            container.ProcessStoriesForImport(infoNeededForExport);
            container.CreateImportableXml(ImportableXml);
            infoNeededForExport.ExportInfoAsXml(this.ExportInfoDirectory);
            container.SerialzeToPath(this.ContainerPath);

            this.SetUpXmlConverter();
            this.xmlConverter.OpenDocument(Path.Combine(this.ExtractedDirectory, ImportableXml), importTask);
            this.MaxProgress = this.xmlConverter.MaxProgress;
            ProgressN = 0;
        }

        // The XML filter with the paragraphs' tags (the embedded XML filter settings), UTF-8 output.
        private void SetUpXmlConverter()
        {
            this.xmlConverter.WorkingDirectory = this.workingDirectory;
            this.xmlConverter.WorkingFileName = this.workingFileName;
            this.xmlConverter.FileType = XmlType.idml;
            this.xmlConverter.SetProgressListener(this.ProgressListener);
            if (this.config == null)
                this.config = new IdmlConverterConfiguration();
            XmlFilterConfiguration_v2 xmlClientConfig = new XmlFilterConfiguration_v2();
            using (Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(XmlFilterConfigResource))
                xmlClientConfig.LoadDataContent(resStream);
            this.config.CopyData(xmlClientConfig);
            this.config.OutputEncodingKey = Encoding.UTF8.CodePage;
            this.xmlConverter.Configuration = this.config;
        }

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status,
            string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
        {
            this.SetUpXmlConverter();
            string package;
            // The export changes the unpacked package: a copy of it, so that the document exports again.
            using (TempPathHelper.GetTempFolderForScope(out package))
            {
                CopyDirectory(this.ExtractedDirectory, package);
                this.xmlConverter.ExportDocument(segmentedText, status, Path.Combine(package, TranslatedXml), documentExportInfo, rows);

                IdmlInformationContainer container = IdmlInformationContainer.DeserializeFromPath(this.ContainerPath, null);
                container.ExtractedDirectory = package;
                container.configuration = this.config;
                container.ReadExportedXml(TranslatedXml);
                InfoNeededForExport infoNeededForExport = InfoNeededForExport.GetInfoNeededForExport(this.ExportInfoDirectory) ?? new InfoNeededForExport();
                container.ProcessStoriesForExport(null, infoNeededForExport, documentExportInfo?.ExportExtraInfo?.FontSubstitutionData,
                    documentExportInfo?.LanguagePair?.Target?.LangCode);
                container.ProcessDesignmapForExport();
                container.ClearExtractedFolderAfterExport();
                IdmlCommon.CompressDirectory(package, targetPath);
            }
        }

        private void CopyDirectory(string source, string destination)
        {
            FileSystem.Directory.CreateDirectory(destination);
            foreach (string file in FileSystem.Directory.GetFiles(source))
                FileSystem.File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
            foreach (string directory in FileSystem.Directory.GetDirectories(source))
                this.CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)));
        }

        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            return this.xmlConverter.FillTag(tagToBeFilled);
        }

        public override char GetNextChar()
        {
            ProgressN = this.xmlConverter.ProgressN;
            return this.xmlConverter.GetNextChar();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is IdmlConverterConfiguration;
        }

        public override void ImportFinished()
        {
            this.xmlConverter.ImportFinished();
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            return this.xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }

        public override string ToString()
        {
            return "Idml Converter";
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            get { return this.config; }
            set { this.config = value as IdmlConverterConfiguration; }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new IdmlConverterConfiguration();
        }

        public override void CleanupAfterException()
        {
            this.xmlConverter.CleanupAfterException();
            foreach (string directory in new[] { this.ExtractedDirectory, this.ExportInfoDirectory })
            {
                try
                {
                    if (FileSystem.Directory.Exists(directory))
                        IOHelper.DeleteDirectoryRetry(directory, true);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
