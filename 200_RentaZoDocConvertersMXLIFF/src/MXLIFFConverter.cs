/*
 * Plugs the MXLIFF format into the paragraph-based converter framework. ImportDocument checks that
 * the configuration is an MXLIFFConfiguration. It then either stores an empty input file as the
 * skeleton doc.mrd and returns no sections, or hands the work to MXLIFFImporter. ExportDocument
 * reads doc.mrd back from the skeleton directory: an empty skeleton is copied to the target as it
 * is, and otherwise MXLIFFExporter streams it into the target together with the translated
 * sections. If the export fails, the partly written target is deleted. Two examiner methods return
 * the import task unchanged as the only item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MXLIFF
{
	public class MXLIFFConverter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentConverter, IDocumentExaminer
    {
        /// <summary>
        /// These constants repeat values that the overrides below also return, so the two must be
        /// kept in step.
        /// </summary>
        public const bool IsBilingualConst = true;

        public const bool IsMultilingualConst = true;

        public const string ExtensionDescriptionConst = "MXLIFF Files (*.mxliff)";

        public override bool IsBilingual => true;

        public override bool IsMultilingual => true;

        public override string ExtensionDescriptionRaw => "MXLIFF Files (*.mxliff)";

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new MXLIFFConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is MXLIFFConfiguration;
        }

        public override string ToString()
        {
            return "MXLIFF Filter";
        }

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            pbio.ProgressListener.MaxProgress = 100;

            if (!this.IsMyConfiguration(documentConverterConfigurationBase))
            {
                throw new Exception("The given configuration is not this filter's configuration.");
            }

            pbio.ProgressListener.MaxProgress = 100;
            
            bool isEmpty = false;
            // The file is opened only for the emptiness check and is closed before it is copied or
            // parsed.
            using (var rawStream = FileSystem.File.OpenRead(pbio.FilePath))
            {
                isEmpty = XmlHelper.IsEmptyFile(rawStream);
            }
            
            if (isEmpty)
            {
                // An empty file becomes the skeleton itself, so ExportDocument can find the same
                // emptiness in doc.mrd and copy it straight to the target.
                FileSystem.File.Copy(pbio.FilePath, Path.Combine(pbio.SkeletonStorageDir, "doc.mrd"), overwrite: true);
                ParagraphBasedImportResult emptyXmlResult = new ParagraphBasedImportResult
                {
                    Sections = new List<TranslatableSection>(),
                    ConfigAfterImport = documentConverterConfigurationBase as MXLIFFConfiguration,                        
                    TagDefinition = TagDefinition.CreateEmpty()
                };
                
                return emptyXmlResult;
            }


            // The configuration type was checked above, so this cast cannot yield null.
            return MXLIFFImporter.GenerateResultFromContent(pbio, documentConverterConfigurationBase as MXLIFFConfiguration);
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            string originalPath = Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd");
            bool isEmpty = false;
            using (var rawStream = FileSystem.File.OpenRead(originalPath))
            {
                isEmpty = XmlHelper.IsEmptyFile(rawStream);
            }
            
            if (isEmpty)
            {
                FileSystem.File.Copy(originalPath, docExportInfo.TargetPath, overwrite: true);
                return;
            }
            
            string targetPath = docExportInfo.TargetPath;
            // errorThrown is set only by a failure inside the inner try, that is, while setting
            // progress or exporting. Only then does the outer catch delete the target, after the
            // inner using blocks have already closed it. Earlier failures, such as failing to
            // create the target, are rethrown without deleting anything.
            bool errorThrown = false;
            using (FileSystemStream inputStream = FileSystem.File.OpenRead(originalPath))
            using (XmlTextReader xmlIn = new XmlTextReader(inputStream))
            {
                // Read returns false when the skeleton has no node to read, which is reported as a
                // skeleton problem. The target writer then uses xmlIn.Encoding, so the output
                // keeps the skeleton's encoding.
                if (!xmlIn.Read())
                {
                    throw new Exception("Problem with the skeleton file");
                }

                try
                {
                    using (FileSystemStream outputStream = FileSystem.File.Create(targetPath))
                    using (XmlTextWriter xmlOut = new XmlTextWriter(outputStream, xmlIn.Encoding))
                    {
                        try
                        {
                            docExportInfo.ProgressListener.MaxProgress = sections.Count;

                            MXLIFFExporter.ExportDocument(xmlIn, xmlOut, sections, config as MXLIFFConfiguration);
                        }
                        catch
                        {
                            errorThrown = true;
                            throw;
                        }
                    }
                }
                catch
                {
                    if (errorThrown)
                    {
                        FileSystem.File.Delete(targetPath); 
                    }

                    throw;
                }
            }            
        }

        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask> { input };
        }

        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask> { input };
        }

        /// <summary>
        /// Always returns an empty list.
        /// </summary>
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }

        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            throw new NotSupportedException();
        }
    }
}
