/*
 * Imports a returned image localization pack. It walks every zip entry, matches files to the
 * project's image documents by folder and file name, stores each match as that document's
 * localized image and records the image files it could not match. The constructor checks its
 * arguments, confirms the pack file exists and keeps only the image documents. DoJob runs
 * importLocalizationPack, which sets each matched document's status to Localized and finally
 * publishes the skipped image names as the job result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.Translation.Data;
using RentaZo.Translation;

namespace RentaZo.Project.ImportExport.ImageLocalizationPack
{
    /// <summary>
    /// Job result listing the file names of image entries in the pack that matched no document.
    /// </summary>
    [Serializable]
    [JobResultType]
    public class ImageLocaPackImportResult
    {
        public String[] SkippedImages;
    }

    public abstract class ImageLocalizationPackImportJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        #region Construction
        public ImageLocalizationPackImportJob(IEnumerable<DocumentInfo> projectDocuments, string importPath, string projectDir)
        {
            if (projectDocuments == null)
            {
                throw new ArgumentNullException(nameof(documents));
            }

            if (importPath == null)
            {
                throw new ArgumentNullException(nameof(importPath));
            }

            if (!File.Exists(importPath))
            {
                throw new FileNotFoundException("Image localization pack file not found.", importPath);
            }

            if (projectDir == null)
            {
                throw new ArgumentNullException(nameof(projectDir));
            }

            this.documents = projectDocuments.Where(doc => doc.IsImage).ToList();
            this.importPath = importPath;
            this.projectDir = projectDir;
            this.importedDocuments = new List<DocumentInfo>();
            this.skippedImages = new List<string>();

            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.ImportPack.Description");
        }

        protected readonly List<DocumentInfo> documents;
        protected readonly string importPath;
        protected readonly string projectDir;
        protected readonly List<DocumentInfo> importedDocuments;
        private readonly List<string> skippedImages;
        #endregion

        #region Public members
        public override void DoJob()
        {
            this.importLocalizationPack();
        }
        #endregion


        #region Protected members
        protected void importLocalizationPack()
        {
            this.JobInfo.LogInfoLocalized(ExceptionMessageSources.Other, "Project.ImageLocalization.JobInfo.ImportPack");
            using (ZipFile zipFile = new ZipFile(this.importPath))
            {
                var supportedImageExtensions = DocumentConverterFactory.SupportedExtensionsForEmbeddedImages;
                // Progress counts every entry, directories included, and advances before the
                // cancel check; cancelling returns without setting Result.
                this.jobInfo.MaxProgress = (int)zipFile.Count;
                this.JobInfo.CurrentProgress = 0;
                foreach (ZipEntry entry in zipFile)
                {
                    this.JobInfo.CurrentProgress++;
                    if (this.JobInfo.IsCancelled)
                    {
                        return;
                    }

                    if (entry.IsFile)
                    {
                        string fileName = Path.GetFileName(entry.Name);
                        string name = Path.GetFileNameWithoutExtension(entry.Name);
                        string dir = Path.GetDirectoryName(entry.Name);
                        // An entry such as de-DE/ followed by the group id and .png matches the
                        // document with that group id and target language. The group id string
                        // must be equal exactly, and the folder must be the entry's whole
                        // directory part. SingleOrDefault throws if two documents match.
                        DocumentInfo doc = this.documents.SingleOrDefault(d => d.StaticInfo.LangIndependentGroupId.ToString().Equals(name) && d.TargetLangCode == dir);
                        if (doc == null)
                        {
                            // Unmatched entries are reported only when their extension is
                            // supported for embedded images. Other files, such as instructions.txt
                            // or Images.xlsx, are passed over silently.
                            if (supportedImageExtensions.Any(ext => Path.GetExtension(fileName).Equals(ext, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                this.skippedImages.Add(Path.GetFileName(fileName));
                                this.JobInfo.LogWarningLocalized(ExceptionMessageSources.Other,
                                    "Project.ImageLocalization.JobInfo.ImportPack.FileSkipped", entry.Name);
                            }
                            continue;
                        }
                        this.JobInfo.LogInfo(doc.Name + " (" + doc.TargetLangCode + ")");
                        // The writer stores the localized image directly from the archive entry's
                        // stream into the document's storage.
                        ImageDocumentImageWriter writer = new ImageDocumentImageWriter(projectDir, doc, null);
                        using (var stream = zipFile.GetInputStream(entry))
                        {
                            writer.PutLocalizedImage(stream);
                        }
                        doc.ImageInfo.Status = ImageDocumentStatus.Localized;
                        this.importedDocuments.Add(doc);
                    }
                }
            }

            // A pack with no matching images still completes; only a warning is logged, and the
            // result is still set.
            if (!this.importedDocuments.Any())
            {
                this.JobInfo.LogWarningLocalized(ExceptionMessageSources.Other, "Project.ImageLocalization.JobInfo.NoLocalizedImages");
            }

            this.Result = new ImageLocaPackImportResult()
            {
                SkippedImages = this.skippedImages.ToArray(),
            };
        }
        #endregion
    }
}
