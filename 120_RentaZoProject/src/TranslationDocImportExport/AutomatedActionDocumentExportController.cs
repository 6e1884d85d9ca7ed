using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Project.ImportExport.TableDocx;
using RentaZo.Common.Utils;
using RentaZo.DocConverterFramework.Sdk.Export;
using Bridarix.Utils;

namespace RentaZo.Project.TranslationDocImportExport
{
	internal class AutomatedActionDocumentExportController : LocalExportController
    {
        public AutomatedActionDocumentExportController(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] documents, ExportControllerOptions options)
            : base(projectDocument, documents, options)
        {
            EnableAutoOpenDocAfterExport = false;
            SkippedDocuments = new List<ClientAutomatedActionResult.FailedItemDescriptor>();
        }

        public List<ClientAutomatedActionResult.FailedItemDescriptor> SkippedDocuments { get; private set; }

        public void PrepareNormalExport()
        {
            exportMode = ExportModes.Normal;
            options.BilingOptions = null;

            flushOpenTranslDocChanges();
            base.prepareNormalExport();

            var problematicDocs = exportUnits.Where(doc => !doc.CanBeExported);
            if (problematicDocs.Count() > 0)
            {
                string problem = RentaZoResourceManager.Instance.GetString("AutomatedActionDocumentExportController.ProblemDescription.NoSkeleton");
                SkippedDocuments.AddRange(problematicDocs
                    .SelectMany(eu => eu.Content)
                    .Select(d => new ClientAutomatedActionResult.FailedItemDescriptor(d.DocumentInfo.Name, d.DocumentInfo.TargetLangCode, problem)));

                exportUnits.RemoveAll(eu => ! eu.CanBeExported);
            }            

            prepareUniqueDocumentNames();
            collectProblematicDocuments();

        }

        public void PrepareMQXLIFFBilingualExport(MQXLIFFExportSettings settings, IPlaceholderResolver placeholderResolver)
        {
            exportMode = ExportModes.Bilingual;
            options.BilingOptions = new BilingualExportOption
            {
                ExportMode = BilingualExportModes.XLIFF,
                Xliff = new BilingualXliffExportOptions
                {
                    IncludeSkeleton = settings.IncludeSkeletonAndPreview,
                    IncludePreview = settings.IncludeSkeletonAndPreview,
                    Compressed = settings.ExportAsCompressed,
                    ExportMajorVersionHistory = settings.IncludeMajorVersionHistory,
                    ExportMinorVersionHistory = true
                }
            };

            flushOpenTranslDocChanges();
            base.prepareBilingualExport();
            string targetDirectory = settings.RelativePath ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), placeholderResolver.GetReplacedString(settings.TargetFolderPath)) : settings.TargetFolderPath;
            prepareTargetFilePathForBilinguals(targetDirectory, settings.RecreateFolderStructure);
            collectProblematicDocuments();
        }

        public void PrepareTwoColumnRTFExport(TwoColumnRTFExportSettings settings, IPlaceholderResolver placeholderResolver)
        {
            exportMode = ExportModes.TwoColumnRTF;
            options.BilingOptions = new BilingualExportOption
            {
                ExportMode = BilingualExportModes.TwoColumnRTF,
                TwoColumnRtf = new TwoColumnRTFExportOptions
                {
                    ExportAllDocToSingleRTF = settings.ExportAllDocToSingleRTF,
                    ExportComment = settings.ExportComment,
                    ExportITagsFullText = settings.ExportITagsFullText,
                    ExportLockedSegments = settings.ExportLockedSegments,
                    ExportSegStatus = settings.ExportSegStatus,
                    ExportTwoTargetColumn = settings.ExportTwoTargetColumn,
                    FormatTagsWithStyle = settings.FormatTagsWithStyle,
                    SecondTargetColumnEmpty = settings.SecondTargetColumnEmpty
                }
            };

            flushOpenTranslDocChanges();
            base.prepareBilingualExport();
            string targetDirectory = settings.RelativePath ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), placeholderResolver.GetReplacedString(settings.TargetFolderPath)) : settings.TargetFolderPath;
            prepareTargetFilePathForBilinguals(targetDirectory, settings.RecreateFolderStructure);
            collectProblematicDocuments();
        }

        public void PrepareTableDocxExport(TableDocxExportSettings settings, IPlaceholderResolver placeholderResolver)
        {
            exportMode = ExportModes.TableDocx;
            options.BilingOptions = new BilingualExportOption
            {
                ExportMode = BilingualExportModes.TableDocx,
                TableDocx = new TableDocxExportOptions
                {
                    ExportAllDocToSingleDocx = settings.ExportAllDocToSingleDocx,
                    ExportComment = settings.ExportComment,
                    ExportITagsFullText = settings.ExportITagsFullText,
                    ExportLockedSegments = settings.ExportLockedSegments,
                    ExportSegStatus = settings.ExportSegStatus,
                    ExportTwoTargetColumn = settings.ExportTwoTargetColumn,
                    FormatTagsWithStyle = settings.FormatTagsWithStyle,
                    SecondTargetColumnEmpty = settings.SecondTargetColumnEmpty
                }
            };

            flushOpenTranslDocChanges();
            base.prepareBilingualExport();
            string targetDirectory = settings.RelativePath ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), placeholderResolver.GetReplacedString(settings.TargetFolderPath)) : settings.TargetFolderPath;
            prepareTargetFilePathForBilinguals(targetDirectory, settings.RecreateFolderStructure);
            collectProblematicDocuments();
        }

        public void PrepareMQXLIFFBilingualExportForCustomCodeExecution(string targetFolderPath)
        {
            exportMode = ExportModes.Bilingual;
            options.BilingOptions = new BilingualExportOption
            {
                ExportMode = BilingualExportModes.XLIFF,
                Xliff = new BilingualXliffExportOptions
                {
                    IncludeSkeleton = false,
                    IncludePreview = false,
                    Compressed = false,
                    ExportMajorVersionHistory = false,
                    ExportMinorVersionHistory = false
                }
            };

            flushOpenTranslDocChanges();
            base.prepareBilingualExport();
            prepareTargetFilePathForBilinguals(targetFolderPath, false);
            collectProblematicDocuments();
        }

        private void prepareTargetFilePathForBilinguals(string targetDirectory, bool recreateFolderStructure)
        {
            HashSet<string> generatedFileNames = new HashSet<string>();

            string commonOriginalFilePath = null;
            if (recreateFolderStructure)
            {
                commonOriginalFilePath = Bridarix.Utils.Utils.PathHelper.GetLongestCommonDirectory(exportUnits.Cast<IExportPathProvider>().Select(u => u.DocumentInfo.StaticInfo.OriginalFile).ToArray());
            }

            foreach (IExportPathProvider exportUnit in exportUnits)
            {
                string fileBaseName = exportUnit.DocumentInfo.Name + "_" + exportUnit.DocumentInfo.TargetLangCode;
                string extension = "." + getTargetFileExtension(exportMode, exportUnit.DocumentInfo);
                string fileDirectory;
                if (!recreateFolderStructure)
                {
                    fileDirectory = targetDirectory;
                }
                else if (commonOriginalFilePath == exportUnit.DocumentInfo.StaticInfo.OriginalFile)
                {
                    fileDirectory = targetDirectory;
                }
                else if(!string.IsNullOrEmpty(commonOriginalFilePath))
                {
                    fileDirectory = System.IO.Path.Combine(targetDirectory, System.IO.Path.GetDirectoryName(exportUnit.DocumentInfo.StaticInfo.OriginalFile.Substring(commonOriginalFilePath.Length + 1)));
                }
                else
                {
                    fileDirectory = System.IO.Path.Combine(targetDirectory, System.IO.Path.GetDirectoryName(exportUnit.DocumentInfo.StaticInfo.OriginalFile.Substring(exportUnit.DocumentInfo.StaticInfo.OriginalFile.IndexOf(System.IO.Path.VolumeSeparatorChar) + 2)));
                }

                int i = 0;
                do
                {
                    exportUnit.ExportPath = System.IO.Path.Combine(fileDirectory, fileBaseName + (i == 0 ? "" : i.ToString()) + extension);
                    ++i;
                }
                while (!generatedFileNames.Add(exportUnit.ExportPath) || System.IO.File.Exists(exportUnit.ExportPath));
            }
        }

        private void prepareUniqueDocumentNames()
        {
            HashSet<string> generatedFileNames = new HashSet<string>();

            foreach (IExportPathProvider exportUnit in exportUnits)
            {
                var directory = System.IO.Path.GetDirectoryName(exportUnit.ExportPath);
                var baseFileName = System.IO.Path.GetFileNameWithoutExtension(exportUnit.ExportPath);
                var extension = System.IO.Path.GetExtension(exportUnit.ExportPath);

                int i = 0;
                do
                {
                    exportUnit.ExportPath = System.IO.Path.Combine(directory, baseFileName + (i == 0 ? "" : i.ToString()) + extension);
                    ++i;
                } while (System.IO.File.Exists(exportUnit.ExportPath) || !generatedFileNames.Add(exportUnit.ExportPath));

                generatedFileNames.Add(exportUnit.ExportPath);
            }
        }

        private void collectProblematicDocuments()
        {
            List<ImportedFileForExportPathCheck> filePathCheckItems = new List<ImportedFileForExportPathCheck>();

            foreach (IExportPathProvider exportUnit in exportUnits)
                filePathCheckItems.Add(new ImportedFileForExportPathCheck(exportUnit, false));

            var checkResults = ImportedFileForExportPathCheck.CheckFiles(filePathCheckItems, ExportPathProblems.InvalidPath | ExportPathProblems.RelativePath | ExportPathProblems.Clash | ExportPathProblems.Exists, false);

            string fileExistsProblem = RentaZoResourceManager.Instance.GetString("AutomatedActionDocumentExportController.ProblemDescription.FileAlreadyExists");
            string invalidPathProblem = RentaZoResourceManager.Instance.GetString("AutomatedActionDocumentExportController.ProblemDescription.InvalidExportPath");
            string relativePathProblem = RentaZoResourceManager.Instance.GetString("AutomatedActionDocumentExportController.ProblemDescription.RelativeExportPath");

            foreach (var checkResult in checkResults)
            {
                if ((checkResult.Problem & (ExportPathProblems.InvalidPath | ExportPathProblems.Clash)) == (ExportPathProblems.InvalidPath | ExportPathProblems.Clash))
                    SkippedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(checkResult.DocInfo.DocumentInfo.Name, checkResult.DocInfo.DocumentInfo.TargetLangCode, fileExistsProblem));
                else if ((checkResult.Problem & ExportPathProblems.InvalidPath) == ExportPathProblems.InvalidPath)
                    SkippedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(checkResult.DocInfo.DocumentInfo.Name, checkResult.DocInfo.DocumentInfo.TargetLangCode, invalidPathProblem));
                else
                    SkippedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(checkResult.DocInfo.DocumentInfo.Name, checkResult.DocInfo.DocumentInfo.TargetLangCode, relativePathProblem));

                exportUnits.Remove((ExportUnitBase)checkResult.DocInfo);
            }   
        }
    }
}
