using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.SqlTypes;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Common;
using CpPathHelper = RentaZo.CoreStructures.CpPathHelper;
using Bridarix.Utils;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// This class contains the importing results of a conversion of one document.
	/// </summary>
	public class ImportTask : IDisposable
	{
        /// <summary>
        /// Excluded from serialization; each constructor sets it, falling back to the shared
        /// default when no file system is passed.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public IFileSystem FileSystem { get; set; } = DocConverterFileSystem.Default;

        /// <summary>
        /// Options for import into this task (like target language, related AdditionalImportFiles, relative file path, etc.).
		/// This field cannot be NULL.
        /// </summary>
        public readonly ImportOptions ImportOptions;

		/// <summary>
		/// Contains all text rows of the document (source/target, part of same document sourcepath).
		/// Should not be NULL.
		/// </summary>
		public ImportResult Content
		{
			// Throws once the task is disposed or its data released, so the cleared result cannot
			// be read by mistake.
			get
			{
				if (disposed)
					throw new ObjectDisposedException("ImportTask");

				return this.importResult;
			}
		}
		readonly ImportResult importResult = new ImportResult();

		/// <summary>
		/// The path of the folder where filter should save external files.
		/// This field cannot be NULL.
		/// </summary>
		public readonly string StorageFolder;

		/// <summary>
		/// The path of the folder where filter should save preview external files.
		/// This field cannot be NULL.
		/// </summary>
		public readonly string PreviewStorageFolder;

		/// <summary>
		/// Filters have a need to use access to files and folders (temporary) for import, extraction and cleanup.
		/// In order to encapsulate this need and prevent violation of thread-unsafe operations (creation and removal of
		/// folders and files) the above mentioned operations have been coupled to one specific read only property of the
		/// importinfo class, the temporary working folder path. If the folder is needed, simply access this property and
		/// all concurrency issues will be fixed backstage.
		/// </summary>
		public string TempWorkingDirFolder
		{
			// The working folder is created lazily on first access; the constructor only computes
			// its path, so tasks that never need it leave nothing on disk.
			get
			{
				if (!tempWorkingDirInitialized)
				{
					// CreateDirectory does nothing if the folder already exists, so a second
					// creation after a flag reset does no harm.
					FileSystem.Directory.CreateDirectory(tempWorkingDir);
					tempWorkingDirInitialized = true;
				}
				return tempWorkingDir;
			}
		}
		private bool tempWorkingDirInitialized = false;
		private string tempWorkingDir;

		/// <summary> 
		/// The status of the import.
		/// NotStarted and Successful are the only valid values.
		/// </summary> 
		public ImportTask.ImportStatus Status
		{
			get { return this.status; }
			set
			{
				if (disposed)
					throw new ObjectDisposedException("ImportTask");

				// Skeleton and preview flags are captured only when the status turns Successful,
				// from whatever files exist at that moment; files written later are not reflected.
				if (value == ImportStatus.Successful)
				{
					this.HasSkeleton = FileSystem.Directory.Exists(StorageFolder) && FileSystem.Directory.GetFiles(StorageFolder).Length > 0;
					// Preview files are counted recursively, while skeleton files are counted only
					// at the top level of StorageFolder.
					this.HasPreview = FileSystem.Directory.Exists(PreviewStorageFolder) &&
						FileSystem.Directory.GetFiles(PreviewStorageFolder, "*", System.IO.SearchOption.AllDirectories).Length > 0;
				}
				this.status = value;
			}
		}
		private ImportTask.ImportStatus status;

		public CommonStorage CommonStorageFolder
		{
			get { return commonStorageFolder; }
			// Accepts one storage per task: repeating the same instance is a no-op, null releases
			// it, and replacing a non-null storage with another throws.
			set
			{
				if (commonStorageFolder == value)
					return;

				if (commonStorageFolder != null && value != null)
					throw new Exception("Common storage set more than once.");

				commonStorageFolder = value;
				if (value != null)
				{
					// The storage takes over this task's file system and gains a reference, so
					// shared storage outlives any single task that still uses it.
					value.FileSystem = FileSystem;
					value.IncRefCount();
					if (!value.Created)
						value.CreateFolder();
				}
			}
		}
		private CommonStorage commonStorageFolder = null;

		public Exception ImportError = null;

		public enum KnownIssues
		{
			None,
			DocumentGuidClashError,

			// document fails because of an issue related to how languages are matched between source and translation file
			// in bilingual imports and multilingual imports
			LangMismatchError,

			// imports succeeds with a warning user has to must pay attention to, and maybe take similar actions
			// as in case of LangMismatchError
			LangMismatchWarning,
			OnlyLocalImportAllowedError,
			ConfigChangedForRemoteImportWarning,
			OnlyUpdateAllowedError,
			ConfigAutopickIsAmbiguousWarning,
			MinRequiredContentNotMetError,
			MinRecommendedContentNotMetWarning,
			DocumentIsPackageWarning, // Package document imported as a normal one with a warning.
			ServerDoesNotSupportDocFormatError,
			// the project's import examiner (214): skipped duplicates and non-updates, an XLIFF moved to the project's single target language
			DuplicateFile,
			DidNotSkipByDefault,
			DocumentWasTransferredToThisSingleLanguageProject,
			// 158's reference-document import examiner (ImportExaminer)
			MultilingualDisabled
		}

		public ImportTask.KnownIssues KnownProblem = ImportTask.KnownIssues.None;

		public string KnownProblemLangMismatchDocSourceLang;
		public string KnownProblemLangMismatchDocTargetLang;

		public RentaZo.Common.ImportReport Report { get; set; }

		public string DetectedSourceLanguage { get; set; }

		public string[] DetectedTargetLanguages { get; set; }

		public Guid? PackageId { get; set; }

		/// <summary>
		/// Importinfo's constructor, which sets some common parameters to the result of the import.
		/// </summary>

		public ImportTask(string sourceLangCode, ImportOptions importOptions, params object[] aspectsOptions)
			: this(sourceLangCode, importOptions, false, aspectsOptions)
		{ }

		public ImportTask(string sourceLangCode, ImportOptions importOptions, bool isEmbeddedObject, params object[] aspectsOptions)
			: this(sourceLangCode, importOptions, isEmbeddedObject, null, aspectsOptions)
		{ }

		/// <summary>
		/// All three storage paths share one new GUID, so the stored, preview and working folders
		/// of one task can be matched by name.
		/// </summary>
		public ImportTask(string sourceLangCode, ImportOptions importOptions, bool isEmbeddedObject, IFileSystem fileSystem, params object[] aspectsOptions)
		{
			this.FileSystem = fileSystem ?? DocConverterFileSystem.Default;
            this.ImportOptions = importOptions;
			this.SourceLangCode = sourceLangCode;

			this.LangIndependentGroupId = Guid.NewGuid();
			this.IsLocalProjectTranslationDocImport = false;

			this.IsEmbeddedObjectsImportTask = isEmbeddedObject;

			// storage folder of working dir
			string tmpPath = Bridarix.Utils.TempPathHelper.GetTempPathC();
			Guid rnd = Guid.NewGuid();
			string strStor = Path.Combine(tmpPath, "istor" + rnd.ToString());
			string strPrev = Path.Combine(tmpPath, "iprev" + rnd.ToString());
			this.StorageFolder = strStor;
			// Storage and preview folders are created eagerly because the Status setter and
			// cleanup check their existence.
			FileSystem.Directory.CreateDirectory(StorageFolder);
            this.PreviewStorageFolder = strPrev;
			FileSystem.Directory.CreateDirectory(PreviewStorageFolder);

			this.tempWorkingDir = Path.Combine(tmpPath, "iwrk" + rnd.ToString());

			// initial issues
			this.Status = ImportStatus.NotStarted;

			if (aspectsOptions != null)
			{
				// Throws if aspects are given with a null importOptions, since SetAspect is called
				// on it.
				foreach (object obj in aspectsOptions)
					importOptions.SetAspect(obj);
			}

			// document level comments
			this.DocumentLevelComments = new List<Comment>();
		}

        /// <summary>
        /// Each folder is deleted only if it exists, so cleanup can run repeatedly after Reset or
        /// Dispose.
        /// </summary>
        private void cleanUp(bool resetCommonStorage = true)
        {
            if (FileSystem.Directory.Exists(StorageFolder))
            {
                IOHelper.DeleteDirectoryRetry(this.StorageFolder, true);
            }
            if (FileSystem.Directory.Exists(this.PreviewStorageFolder))
            {
                IOHelper.DeleteDirectoryRetry(this.PreviewStorageFolder, true);
            }
            if (FileSystem.Directory.Exists(this.tempWorkingDir))
            {
                // Reading TempWorkingDirFolder here is safe for creation because the folder is
                // already known to exist.
                IOHelper.DeleteDirectoryRetry(this.TempWorkingDirFolder, true);
                this.tempWorkingDirInitialized = false;
            }
            if (resetCommonStorage && CommonStorageFolder != null)
            {
                // CleanUp runs before the property is set to null, and the null assignment goes
                // through the setter without raising a double-set error.
                CommonStorageFolder.CleanUp();
                CommonStorageFolder = null;
            }
        }

        /// <summary>
		/// Unfortunately, in order to keep the ImportTask.Dispose() calls from filters that
		/// are in the process of transforming translations from earlier versions of rentaZo,
		/// the parser owning and disposing this task cannot call Dispose. Dispose would
		/// clear out the <see cref="Content"/> collection. If some filter call Dispose after the
		/// parse is completed, the collection would be already gone.
		/// </summary>
		/// <param name="resetCommonStorage">If true, CommonStorageFolder is deleted and new one will be created on next use.
		///			Can be set to false if it is removed already.</param>
		public void Reset(bool resetCommonStorage = true)
		{
			// Content is cleared before cleanup, and the task stays usable afterwards, unlike
			// Dispose.
			this.Content.Clear();
			this.Status = ImportStatus.NotStarted;
			this.cleanUp(resetCommonStorage);
		}

		/// <summary>
		/// This method copies the storage files (original plain or cp) from one Importinfo object to another.
		/// folders.
		/// </summary>
		/// <param name="copyFrom">The source of the copied folders.</param>
		public void CopyStorageFiles(ImportTask copyFrom)
		{
			if (disposed)
				throw new ObjectDisposedException("ImportTask");

			IOHelper.CopyContentOfFolder(copyFrom.StorageFolder, this.StorageFolder, false);
			IOHelper.CopyContentOfFolder(copyFrom.PreviewStorageFolder, this.PreviewStorageFolder, false);
        }

		public enum PreviewCreationStatus
		{
			Successful = 0,
			Failed
		}

		/// <summary>
		/// Status of preview generation.
		/// </summary>
		public PreviewCreationStatus PreviewStatus
		{
			get { return this.previewStatus; }
			set
			{
				if (disposed)
					throw new ObjectDisposedException("ImportTask");

				// Failure is sticky: once Failed, only Failed may be assigned again, so a later
				// step cannot hide an earlier preview failure.
				if (this.previewStatus == PreviewCreationStatus.Failed && value != PreviewCreationStatus.Failed)
					throw new Exception("Preview already failed.");

				this.previewStatus = value;
			}
		}
		PreviewCreationStatus previewStatus = PreviewCreationStatus.Successful;

		public Guid? MultiDocGroupId { get; set; }

		public Guid LangIndependentGroupId { get; set; }

		public string SourceLangCode { get; set; }

		public bool IsLocalProjectTranslationDocImport { get; set; }

		/// <summary> 
		/// A handle which protects paths of imported embedded object
		/// from concurrent deletions.
		/// </summary> 
		public IDisposable EmbeddedObjectPathGuard = null;

		/// <summary>
		/// Makes a copy of the import task, but only for parsing it once again.
		/// </summary>
		/// <returns></returns>
		public ImportTask CloneForTaskReproduction()
		{
			if (disposed)
				throw new ObjectDisposedException("ImportTask");

			// The clone gets new folders and a cloned ImportOptions; rows, status and storage
			// files are not copied.
			ImportTask ret = new ImportTask(SourceLangCode, ImportOptions.Clone())
			{
				FileSystem = FileSystem
			};

			if (FileSystem.Directory.Exists(tempWorkingDir) && FileSystem.Directory.GetFiles(tempWorkingDir).Length > 0)
			{
				IOHelper.CopyContentOfFolder(tempWorkingDir, ret.TempWorkingDirFolder, false);
				// If the original file lived inside the old working folder, its path is rebased to
				// the clone's folder, because the old folder is deleted with this task.
				if (ImportOptions.OriginalPath.StartsWith(tempWorkingDir))
				{
                    ret.ImportOptions.ResetOriginalFilePath(
                        ImportOptions.OriginalPath.Replace(tempWorkingDir, ret.tempWorkingDir),
                        ImportOptions.RelativePath
                    );
				}
			}

			ret.IsLocalProjectTranslationDocImport = IsLocalProjectTranslationDocImport;

			return ret;
		}

		/// <summary>
		/// Should be called after filter has finished importing. It saves import options in the original
		/// to original.json. Later those options can be used to identify the importer and its options
		/// to use (MA-8282).
		/// If the original is a CP path the method writes a json alongside the CP stream, so the json can
		/// be used by RentaZo/MemoQDBEditor when importing it.
		/// </summary>
		public void SaveImportMetaData()
		{
			ImportOptions.SaveImportMetaData(this.StorageFolder, null);
		}

		/// <summary>
		/// Should be called from the MDC Framework when a document translation import is cancelled
		/// due to the filter not meeting the minimum version requirement. As the original was written in StorageFolder already
		/// by the filter, one cannot be sure that changing a filter version restriction will trigger a re-import.
		/// </summary>
		public void OverwriteVersionRestrictionsInMetaData()
		{
			// No metadata means no file was written to update, so there is nothing to overwrite.
			if (ImportOptions.ImportMetaData == null)
				return;

			ImportMetaData.OverwriteVersionRestrictionsInFile(StorageFolder, Content.FilterLevelVersionRequirements, Content.ImportFrameworkLevelVersionRequirements);
		}

		/// <summary> 
		/// The value of ImportOptions.OriginalPath or SourceFilePathOverrideAspect.ImportPath
		/// without its version part.
		/// </summary> 
		public string OriginalPathWithoutVersion
		{
			get
			{
				string path = ImportOptions.OriginalPath;
				SourceFilePathOverrideAspect pathOverride = ImportOptions.GetAspect<SourceFilePathOverrideAspect>();
				// The override path, when present, takes precedence over OriginalPath before the
				// version is stripped.
				if (pathOverride != null)
					path = pathOverride.ImportPath;
				return CpPathHelper.GetImportPathWithoutVersion(path);
			}
		}

		public string FilterName { get; set; }

		public bool NoSplitJoinForWholeDocument { get; set; } = false;

		public TagDefinition TagDefinition { get; set; } = null;

		private RentaZo.CoreStructures.LQAModel lqaModel = RentaZo.CoreStructures.LQAModel.GetDefaultEmptyModel();
		public RentaZo.CoreStructures.LQAModel DocumentLQAModel
		{
			get { return lqaModel; }
			set
			{
				// Null is ignored, so DocumentLQAModel is never null and falls back to the empty
				// default model.
				if (value != null)
					lqaModel = value;
			}
		}

		public ExternalPreviewInfo ExternalPreviewInfo { get; set; } = null;

		/// <summary>
		/// Marks the task disposed without deleting folders; Dispose calls cleanUp first and then
		/// this.
		/// </summary>
		public void ReleaseData()
		{
			this.Content.Clear();
			this.TagDefinition = null;
			this.ImportOptions.Dispose();

			// set self as invalid object
			disposed = true;
		}

		public readonly bool IsEmbeddedObjectsImportTask;

		public ImportTask[] EmbeddedObjects = new ImportTask[] { };

		public List<Comment> DocumentLevelComments;

		int nextRowToTransform = 0;
		TranslatableAttributeDataContainer transattdata = new TranslatableAttributeDataContainer();

		#region Inline Attributes

		public void TransformInlineTagTranslatableArributes()
		{
			if (disposed)
				throw new ObjectDisposedException("ImportTask");

			// The upper bound is fixed before the loop, so attribute rows appended during this
			// pass are not themselves scanned; the final assignment skips them on the next call
			// too.
			int lastRow = (Content.Rows.Count - 1);
			while (nextRowToTransform <= lastRow)
			{
				// collect translatable attributes
				foreach (RentaZo.CoreStructures.InlineTag inlineTag in Content.Rows[nextRowToTransform].TranslationRow.Source.FinalITags)
				{
					if (inlineTag.Attributes != null)
					{
						foreach (RentaZo.CoreStructures.AttrValPair p in inlineTag.Attributes)
						{
							if (transattdata.IsAttributeTranslatable(p))
							{
								RentaZo.CoreStructures.TranslationRowImpl attTransRow =
									ImportTask.CreateAttributeContainingRow(p.ValueString, Content.Rows[nextRowToTransform].TranslationRow.Meta,
										Content.Rows[nextRowToTransform].TranslationRow.Decoration);

								// Empty or whitespace-only values produce no row, but the
								// attribute is still reported with a null row id.
								if (attTransRow == null)
									transattdata.HandleAttributeTranslation(
										nextRowToTransform, p, null);
								else
								{
									transattdata.HandleAttributeTranslation(
										nextRowToTransform, p, attTransRow.RowID);
									Content.Add(attTransRow);
								}
							}
						}
					}
				}

				// transform changed rows
				ReflectInlineTagChangesOnRows();

				nextRowToTransform++;
			}

			nextRowToTransform = Content.Rows.Count;
		}

		void ReflectInlineTagChangesOnRows()
		{
			// Assumes GetChangedRow removes the row from the pending set; otherwise this loop
			// would not end.
			while (transattdata.HasChanges)
			{
				int idx = transattdata.FirstChangedRowIdx;
				RentaZo.CoreStructures.TranslationRowImpl newRow =
					transattdata.GetChangedRow(Content.Rows[idx].TranslationRow);
				Content.Rows[idx].TranslationRow = newRow;
			}
		}

		private static RentaZo.CoreStructures.TranslationRowImpl CreateAttributeContainingRow(string attval,
			RentaZo.CoreStructures.RowMeta containingRowMeta, RentaZo.CoreStructures.RowDecoration containingRowDecoration)
		{
			if (attval == null)
				return null;

			// Line breaks and tabs become spaces before trimming, so "\r\n  Title\t" yields
			// leading "   ", value "Title" and trailing " ".
			attval = attval.Replace(Environment.NewLine, " ");
			attval = attval.Replace('\r', ' ');
			attval = attval.Replace('\n', ' ');
			attval = attval.Replace('\t', ' ');

			StringBuilder prewhitesp = new StringBuilder();
			StringBuilder postwhitesp = new StringBuilder();

			// Surrounding whitespace is moved into the row's leading and trailing whitespace, so
			// only the inner text is translated.
			while (attval.Length > 0 && CharType.IsWhiteSpace(attval[0]))
			{
				prewhitesp.Append(attval[0]);
				attval = attval.Remove(0, 1);
			}

			while (attval.Length > 0 && CharType.IsWhiteSpace(attval[attval.Length - 1]))
			{
				postwhitesp.Insert(0, attval[attval.Length - 1]);
				attval = attval.Remove(attval.Length - 1, 1);
			}

			if (string.IsNullOrEmpty(attval))
				return null;

			SegmentBuilder prewhitespsb = new SegmentBuilder();
			prewhitespsb.AppendString(prewhitesp.ToString());

			SegmentBuilder postwhitespsb = new SegmentBuilder();
			postwhitespsb.AppendString(postwhitesp.ToString());

			SegmentBuilder valuesb = new SegmentBuilder();
			valuesb.AppendString(attval);

			// The new row gets its own id but inherits the context and structural position of the
			// row holding the tag.
			RentaZo.CoreStructures.RowMeta rowmeta = new RentaZo.CoreStructures.RowMeta(
				Guid.NewGuid(), containingRowMeta.ContextId,
				containingRowMeta.StructuralPosition, prewhitespsb.ToSegment().FinalText,
				postwhitespsb.ToSegment().FinalText, -1, -1);

			RentaZo.CoreStructures.RowDecorationImpl rowdecoration = new RentaZo.CoreStructures.RowDecorationImpl();

			// TranslationRowImpl ctor clones the rowdecoration. replaces commend ids.
			foreach (RentaZo.CoreStructures.Comment c in containingRowDecoration.Comments)
				rowdecoration.AddComment(c.WithNewId(false));

			// It is only a column value. Do not open the column value editor in rentaZo when double clicking the row.
			rowdecoration.AddNoSplitJoinReason(new RentaZo.CoreStructures.NoSplitJoinReason(
				"DocConverterFramework.TranslatableAttributeSplitJoin",
				RentaZo.CoreStructures.NoSplitJoinReason.Kind.SplitJoin));

			// The target starts empty; only the trimmed attribute value becomes the source.
			RentaZo.CoreStructures.TranslationRowImpl toadd = new RentaZo.CoreStructures.TranslationRowImpl(
				valuesb.ToSegment(), RentaZo.CoreStructures.Segment.Empty, rowmeta, rowdecoration);

			return toadd;
		}

		public void AddTranslatableAttibute(RentaZo.CoreStructures.AttrValPair attrValPair)
		{
			transattdata.AddTranslatableAttibute(attrValPair);
		}

		#endregion

		#region IDisposable members

		public void Dispose()
		{
			// Repeated Dispose calls return here, so folders and embedded tasks are released only
			// once.
			if (disposed) return;

			cleanUp(true);
			ReleaseData();

			if (EmbeddedObjects != null)
			{
				foreach (ImportTask subTask in EmbeddedObjects)
				{
					// Embedded tasks are disposed together with their parent, so they must not be
					// shared with another live task.
					subTask.Dispose();
				}
			}

			if (EmbeddedObjectPathGuard != null)
				EmbeddedObjectPathGuard.Dispose();
		}

		#endregion

		public void AddRow(RentaZo.CoreStructures.TranslationRowImpl row)
		{
			if (disposed)
				throw new ObjectDisposedException("ImportTask");

			Content.Add(row);
		}

        public bool HasSkeleton { get; private set; }

        public bool HasPreview { get; private set; }

        public enum ImportStatus
        {
            NotStarted,
            Successful,
            Error,
            Cancelled,
            SkipThis, // the project's import examiner (214) skips the task
            Succeeded = Successful, // 214's Transit reference material import
        }

		#region disposable stuff

		/// <summary>
		/// Flaging if this object has already been disposed.
		/// </summary>
		private bool disposed = false;

		#endregion

        public void CopyResults(ImportTask oneLinkTask)
        {
            if (disposed)
                throw new ObjectDisposedException("ImportTask");

            // Storage files are copied first, and then the content with version migration;
            // comments are shared by reference, not copied.
            CopyStorageFiles(oneLinkTask);

            this.Content.CopyDataWithVersionMigration(oneLinkTask.Content);
            // Assigning Status recomputes HasSkeleton and HasPreview from this task's folders,
            // which now hold the copied files.
            this.Status = oneLinkTask.Status;
            this.TagDefinition = oneLinkTask.TagDefinition;
            this.ExternalPreviewInfo = oneLinkTask.ExternalPreviewInfo;
            this.DocumentLQAModel = oneLinkTask.DocumentLQAModel;

            this.FilterName = oneLinkTask.FilterName;

            this.ImportError = oneLinkTask.ImportError;

            this.DocumentLevelComments = oneLinkTask.DocumentLevelComments;
        }
    }
}
