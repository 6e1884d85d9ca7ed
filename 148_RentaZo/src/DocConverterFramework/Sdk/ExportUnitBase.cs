using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk.Export;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// A document or unification unit that is to be exported
    /// </summary>
    public abstract class ExportUnitBase : IExportPathProvider, IDisposable
    {
        /// <summary>
        /// Documents in insertion order; the first one supplies DocumentName and the DocumentInfo
        /// seen through IExportPathProvider.
        /// </summary>
        protected readonly List<Document> content = new List<Document>();
        protected readonly List<PostProcessAction> postProcessActions = new List<PostProcessAction>();

        protected string targetFilePath;

        public IEnumerable<Document> Content { get { return content; } }
        public virtual string TargetFilePath
        {
            get { return targetFilePath; }
            set { targetFilePath = value; }
        }

        public IEnumerable<PostProcessAction> PostProcessActions { get { return postProcessActions; } }

        public IFileSystem FileSystem { get; set; } = DocConverterFileSystem.Default;


        /// <summary>
        /// A null postProcessActions leaves the list empty, so HasPostProcessStep is false and no
        /// script runs.
        /// </summary>
        protected ExportUnitBase (string targetPath, IEnumerable<PostProcessAction> postProcessActions)
        {
            targetFilePath = targetPath;

            if (postProcessActions != null)
                this.postProcessActions.AddRange(postProcessActions);
        }

        /// <summary>
        /// Name of the first document in the unit
        /// </summary>
        public string DocumentName
        {
            get
            {
                // Reading the name before any document is added throws instead of returning null.
                if (content.Count == 0)
                    throw new Exception("No documents added to the unit yet.");

                return content[0].DocumentName;
            }
        }

        public IEnumerable<string> TargetLangs
        {
            get
            {
                foreach (Document doc in content)
                    yield return doc.LangCode;
            }
        }

        public virtual bool CanBeExported
        {
            get
            {
                // True for an empty unit, since All over no elements is true; likewise for
                // HasSkeletonFilesPhysically.
                return content.All(doc => doc.DocumentInfo.HasSkeleton);
            }
        }

        public virtual bool HasSkeletonFilesPhysically
        {
            get
            {
                // Views skip the on-disk check; every other document's static info must implement
                // IDocInfoSkeletonFlagAccessor or the cast throws.
                return content.All(doc => doc.DocumentInfo.IsView || ((IDocInfoSkeletonFlagAccessor)doc.DocumentInfo.StaticInfo).SkeletonFilesExistAndAreAvailableInProject);
            }
        }

        /// <summary>
        /// One progress step per document; units with extra work override this.
        /// </summary>
        public virtual int ProgressCost
        {
            get { return content.Count; }
        }

        public virtual IEnumerable<Document> ContentInDesiredOrderOfExport()
        {
            return Content;
        }

        /// <summary>
        /// Returns true if the target file cannot be created independently
        /// from other units, i.e. needs the other ones to exist or combines
        /// from multiple files to create the final target file.
        /// </summary>
        public virtual bool HasFinalizationStep
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if the target file should be run by a custom post process script.
        /// </summary>
        public virtual bool HasPostProcessStep
        {
            get { return postProcessActions.Any(); }
        }

        /// <summary>
        /// Lets callers decide whether FinalizeExport must be called at all.
        /// </summary>
        public bool HasFinalizationOrPostProcess { get { return HasFinalizationStep || HasPostProcessStep; } }

        /// <summary>
        /// Runs finalization steps to create the target file
        /// </summary>
        public virtual void FinalizeExport(IProgressContext jobInfo, IImportExportCustomActionExecService postProcessExecuter)
        {
            // A derived unit that reports a finalization step must override this method, or it
            // throws. Post-processing runs only in the else branch.
            if (HasFinalizationStep)
                throw new NotSupportedException("should implement in derived class");
            else if (HasPostProcessStep)
                runPostProcess(jobInfo, postProcessExecuter);
        }

        /// <summary>
        /// Actions run in list order and the first failing script throws, so later actions never
        /// run.
        /// </summary>
        protected virtual void runPostProcess(IProgressContext jobInfo, IImportExportCustomActionExecService postProcessExecuter)
        {
            jobInfo.LogInfoLocalized(ExceptionMessageSources.RentaZo, "TranslationDocExporter.ExecutingCustomCode");

            foreach (var pa in postProcessActions)
            {
                // A disallowed action is skipped with a warning rather than failing the export.
                if (postProcessExecuter.CustomCodeExecutionIsAllowed(pa.ActionId))
                {
                    // The pattern is matched against the first document's ExportPath, not
                    // TargetFilePath; for a multilingual unit that is the document's own original
                    // export path.
                    if (pa.IsFileMatch(((IExportPathProvider)this).DocumentInfo.ExportPath))
                    {
                        var result = postProcessExecuter.Execute(pa.ActionId, TargetFilePath, TargetLangs);
                        // Timeout is checked before missing output; a timeout is reported without
                        // an exit code.
                        if (!result.Success)
                        {
                            if (result.TimedOut)
                                throw new CustomCodeExecutionFailedException(pa.ScriptName, true, false, null);
                            else if (result.MissingOutput)
                                throw new CustomCodeExecutionFailedException(pa.ScriptName, false, true, result.ExitCode);
                            else
                                throw new CustomCodeExecutionFailedException(pa.ScriptName, false, false, result.ExitCode);
                        }
                    }
                }
                else
                    jobInfo.LogWarningLocalized(ExceptionMessageSources.RentaZo, "Project.Export.CustomCodeExecutionSkipped.Message", pa.ScriptName);
            }
        }

        /// <summary>
        /// Deletes each document's intermediate export file; SimpleExportUnit overrides this
        /// because its document's file is the final target.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (Document doc in Content)
                doc.DeleteExportFile();
        }


        /// <summary>
        /// Throws InvalidOperationException through First when the unit has no documents.
        /// </summary>
        DocumentInfo IExportPathProvider.DocumentInfo { get { return content.First().DocumentInfo; } }
        /// <summary>
        /// Both paths map to TargetFilePath, so setting either goes through the virtual setter and
        /// its overrides.
        /// </summary>
        string IExportPathProvider.ExportPath { get { return TargetFilePath; } set { TargetFilePath = value; } }
        string IExportPathProvider.ExportPathForChecks { get { return TargetFilePath; } set { TargetFilePath = value; } }


        public class Document
        {
            public readonly DocumentInfo DocumentInfo;
            public readonly string SkeletonStorageDir;
            public string ExportPath { get; set; }

            /// <summary>
            /// This member is set after the source analyzer has run, and
            /// is meant to be used by the file BO 
            /// </summary>
            public bool PathDifferenceWarning { get; internal set; }

            public string DocumentName { get { return DocumentInfo.Name; } }
            public string LangCode { get { return DocumentInfo.TargetLangCode; } }
            public Guid DocId { get { return DocumentInfo.DocumentGuid; } }

            public Document(DocumentInfo docInfo, string skeletonDir)
            {
                this.DocumentInfo = docInfo;
                this.SkeletonStorageDir = skeletonDir;
            }

            public void DeleteExportFile()
            {
                // Always uses the default file system, not the owning unit's FileSystem property.
                var fs = DocConverterFileSystem.Default;
                // A null path or an already missing file is ignored, so calling this twice is
                // harmless.
                if (ExportPath != null && fs.File.Exists(ExportPath))
                    IOHelper.DeleteFileRetry(ExportPath);
            }
        }

        /// <summary>
        /// Defines a custom post process action that has some files to operate on.
        /// </summary>
        public class PostProcessAction
        {
            /// <summary>
            /// * wildcard pattern describing the files to operate on. Separate multiple patterns with ';'. Empty or null means all files.
            /// </summary>
            public readonly string MatchedFiles;
            /// <summary>
            /// Id of the action defined in the database. For ease of use, no link managing is performed, so if the custom action is deleted,
            /// the matched files still remains in existence and the result may be erroneous.
            /// </summary>
            public readonly Guid ActionId;
            /// <summary>
            /// Name of the script the action executes.
            /// </summary>
            public readonly string ScriptName;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="matchedFiles">Wildcard pattern describing the files to operate on. Separate multiple patterns with ';'. Empty or null means all files.</param>
            /// <param name="actionId">Id of the action defined in the database. For ease of use, no link managing is performed, so if the custom action is deleted,
            ///                        the matched files still remains in existence and the result may be erroneous.</param>
            /// <param name="scriptName">Name of the script the action executes.</param>
            public PostProcessAction(string matchedFiles, Guid actionId, string scriptName)
            {
                MatchedFiles = matchedFiles;
                ActionId = actionId;
                ScriptName = scriptName;
            }

            /// <summary>
            /// Returns whether this action should run on a file with the given path, according to the pattern of files
            /// this one affects.
            /// </summary>
            /// <param name="targetFile">Target file of the export, to be checked for being matched by the pattern.</param>
            /// <returns>True if the file path complies.</returns>
            public bool IsFileMatch(string targetFile)
            {
                // Per the field comment, a null or empty pattern means all files.
                return WildcardHelper.StringMatchesWildcardPattern(targetFile, MatchedFiles);
            }
        }
    }
}
